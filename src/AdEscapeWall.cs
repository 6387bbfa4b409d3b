/*
 * Shows a web page inside the on-screen frame of the webbase sprite. escape_wall_on starts a
 * coroutine that, after a short wait, replaces any earlier web view with a new one, loads a fixed
 * address and fits it to the sprite. VisibilityOff hides the last view made, so escape_wall_on
 * must have run first.
 */
using UnityEngine;
using System.Collections;

public class AdEscapeWall : MonoBehaviour {

	//ANDROID
	public string UrlMenu;
	private WebViewObject webViewObjectMenu;
	//END

	public Vector3 BasePos;
	public Vector3 BtnPos;
	private BoxCollider boxCollider;
	
	public tk2dSprite webbase;

	public void escape_wall_on(){
		StartCoroutine ("escape_wall_disp");
	}

	IEnumerator escape_wall_disp(){

		yield return new WaitForSeconds(0.001f);

		UrlMenu = "http://escape-ads.example/ap_bana/escape_wall_and.php?os=1&aid=10105";

		// Each call creates a new webViewObjectMenu object and destroys the one made before.
		if(webViewObjectMenu != null){ Destroy(webViewObjectMenu.gameObject); }
		webViewObjectMenu = (new GameObject("webViewObjectMenu")).AddComponent<WebViewObject>();
		webViewObjectMenu.Init(
			cb: (msg) => {
				Debug.Log(string.Format("CallFromJS[{0}]", msg));
			});

		webViewObjectMenu.LoadURLWithData(UrlMenu);
		webViewObjectMenu.SetVisibility(true);
		// Margins count inward from each screen edge. Top is screen height minus the sprite's top
		// edge, because screen y grows upward. For example, on a 1080-wide screen with the right
		// edge at 900, the right margin is 180.
		webViewObjectMenu.SetMargins(
			(int)Camera.main.WorldToScreenPoint(new Vector3(webbase.renderer.bounds.min.x, 0, 0)).x, 
			Screen.height - (int)Camera.main.WorldToScreenPoint(new Vector3(0, webbase.renderer.bounds.max.y, 0)).y, 
			Screen.width - (int)Camera.main.WorldToScreenPoint(new Vector3(webbase.renderer.bounds.max.x, 0, 0)).x, 
			(int)Camera.main.WorldToScreenPoint(new Vector3(0, webbase.renderer.bounds.min.y, 0)).y
			);
	}
	public void VisibilityOff()
	{
		webViewObjectMenu.SetVisibility(false);
	}
}
