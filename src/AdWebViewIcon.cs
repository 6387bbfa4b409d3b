/*
 * Places a web view over the scene object AdiconBase2 to show an icon page. WebIconDisp measures
 * that object's width in screen pixels, scales it by the DpiRatio preference and sends it with the
 * Device preference as query values. It creates the view only when no object named
 * webViewObjectIcon exists yet. The other methods show, hide or destroy that view, and the show
 * and hide calls need WebIconDisp to have created one here.
 */
using UnityEngine;

public class AdWebViewIcon : MonoBehaviour {

	public string UrlIcon;
	private WebViewObject webViewObjectIcon;
	private GameObject Adobject;

	public void WebIconDisp () {

		Adobject = GameObject.Find("AdiconBase2");

		// Width in pixels times the ratio: edges at 100 and 300 with DpiRatio 1.5 give an icon
		// size of 300, and an unset DpiRatio reads as 0.
		int tex_size = (int)(( 
		                      Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.max.x,0,0)).x - 
		                      Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.min.x,0,0)).x
		                      ) * PlayerPrefs.GetFloat("DpiRatio") );//DPI比率

		if(GameObject.Find("webViewObjectIcon") == null){
		
			UrlIcon = "http://escape-ads.example/redroom/icon.php?bkcolor=000000&os=1&aid=10059&device="+ PlayerPrefs.GetString("Device") +"&iconsize="+tex_size;
			
			webViewObjectIcon =
				(new GameObject("webViewObjectIcon")).AddComponent<WebViewObject>();
			webViewObjectIcon.Init(
				cb: (msg) => {
				});

			webViewObjectIcon.LoadURL (UrlIcon);
			webViewObjectIcon.SetMargins (
				(int)Camera.main.WorldToScreenPoint(
					new Vector3(
						Adobject.renderer.bounds.min.x,
						0,
						0
						)
					).x, 
				Screen.height - (int)Camera.main.WorldToScreenPoint(
					new Vector3(
						0,
						Adobject.renderer.bounds.max.y,
						0
						)
					).y, 
				Screen.width - (int)Camera.main.WorldToScreenPoint(
					new Vector3(
						Adobject.renderer.bounds.max.x,
						0,
						0
						)
					).x, 
				(int)Camera.main.WorldToScreenPoint(
					new Vector3(
						0,
						Adobject.renderer.bounds.min.y,
						0
						)
					).y
				);
			
			webViewObjectIcon.SetVisibility (true);
		}
	}
	public void VisibilityOff()
	{
		webViewObjectIcon.SetVisibility (false);
	}
	public void VisibilityOn()
	{
		webViewObjectIcon.SetVisibility (true);
	}
	
	public void iconDestory(){
		Destroy(GameObject.Find("webViewObjectIcon"));
	}
}
