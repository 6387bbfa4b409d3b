/*
 * On start, spawns a GameObject with an ANDROIDPushNotificationObject component and initializes it
 * through InitGCM with an app id, sender ID and API key.
 */
using UnityEngine;

public class ANDPushNotification : MonoBehaviour {

	void Start () {
		Debug.Log ("Start ANDPushNotification");
		ANDROIDPushNotificationObject	AndPushNotification = new GameObject ("ANDROIDPushNotificationObject").AddComponent<ANDROIDPushNotificationObject>();
		AndPushNotification.InitGCM ("jp.dorlero.redroom", "YOUR_GCM_SENDER_ID", "YOUR_GCM_API_KEY");
	}
}
