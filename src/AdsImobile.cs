/*
 * Sets up one ad spot of the ads plugin on Awake. It names this object as the receiver of plugin
 * callbacks, then registers and starts the spot with the inspector ids. Disp shows the spot, and
 * the event methods take plugin messages and do nothing.
 */
using UnityEngine;

public class AdsImobile : MonoBehaviour {

	private string gameobjectName;	// IMobileSdkAdsUnityPluginで使用します。メソッドの呼び出し先です。
	public string publisherId;
	public string mediaid;
	public string spotid;
	private bool ShowFlg = false;

	void Awake ()
	{
		gameobjectName = gameObject.name;

		IMobileSdkAdsUnityPlugin.addObserver (gameobjectName);

		IMobileSdkAdsUnityPlugin.register (publisherId, mediaid, spotid);
		IMobileSdkAdsUnityPlugin.start (spotid);

	}
	// Use this for initialization
	void Start () {
	}
	public void Disp()
	{
		IMobileSdkAdsUnityPlugin.show (spotid);
	}
	void imobileSdkAdsDidReadyWithValue (string value)
	{
	}

	void imobileSdkAdsSpotDidFailWithValue (string value)
	{
	}

	void imobileSdkAdsSpotIsNotReady (string value)
	{
	}

	void imobileSdkAdsSpotDidClick (string value)
	{
	}

	void imobileSdkAdsSpotDidClose (string value)
	{
	}
}
