/*
 * Stretches this sprite along the bottom of the screen and, when both adEnable and webviewModeRate
 * are 1, opens a footer web view over the sprite's screen rectangle. Awake picks a scene tag from
 * the level name. Start moves and scales the sprite and then calls WebDispStart, which puts that
 * tag in the request. The order matters: the web view margins are read from the renderer bounds
 * after scaling.
 */
using UnityEngine;
using System.Diagnostics;
using System.Xml.XPath;

public class AdBottomWebView : MonoBehaviour {


    /// <summary>
    /// Any inspector value is replaced when WebDispStart builds the request, so afterwards it holds
    /// the last URL used.
    /// </summary>
    public string UrlFooter;
    private WebViewObject webViewObject;
    private tk2dSprite sprite;
    float magnification ;
    string seanname;

	// Use this for initialization
	void Awake () {

        seanname = string.Empty;
        // Only Title and Collection send their own name; every other scene is reported as play.
        if (Application.loadedLevelName ==  "Title" || Application.loadedLevelName ==  "Collection") { seanname = Application.loadedLevelName; }
        else { seanname = "play"; }

	}

    void Start () {

        // With ads off, the sprite keeps its size and no web view is made, so VisibilityOff/On
        // do nothing.
        if (PlayerPrefs.GetInt("adEnable")== 1) { 

        UnityEngine.Debug.Log("renderer.bounds.max.y" + renderer.bounds.max.y);

        float pos_z = transform.position.z;
        // Screen point (width/2, 0) is the bottom centre of the screen. The sprite keeps its own
        // z, so its draw depth is unchanged.
        Vector3 ButtomCenterMargin = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, 0));
        transform.position = new Vector3(ButtomCenterMargin.x, ButtomCenterMargin.y, pos_z);


        // Screen width in pixels divided by the sprite's world width. For example, 640 over a
        // sprite 2 units wide gives 320, and scale.x is multiplied by that.
        float magnification = Screen.width / (renderer.bounds.max.x - renderer.bounds.min.x); 	 
        UnityEngine.Debug.Log("Screen.width" + Screen.width);
        UnityEngine.Debug.Log("renderer.bounds.max.x;" +　(renderer.bounds.max.x - renderer.bounds.min.x));
        
        // Height is multiplied by a fixed 1.65 whatever the screen size; z stays as it was.
        GetComponent<tk2dSprite>().scale = new Vector3(GetComponent<tk2dSprite>().scale.x * magnification, GetComponent<tk2dSprite>().scale.y * 1.65f, GetComponent<tk2dSprite>().scale.z);
            
        WebDispStart();
        }

	}

    private void WebDispStart()
    {

        UnityEngine.Debug.Log("WebDispStart");

        // The web view is only made when webviewModeRate is 1; the visibility methods check that
        // it was made, so they never touch a missing object.
        if (PlayerPrefs.GetInt ("webviewModeRate") == 1) {

            UnityEngine.Debug.Log("webviewModeRate" + PlayerPrefs.GetInt("webviewModeRate"));

        UrlFooter = "http://ads.example/girlschool/footer.php?os=1&aid=YOUR_APP_ID&seanname=" + seanname;

        webViewObject = (new GameObject("webViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init((msg) =>
        {
            UnityEngine.Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });

        webViewObject.LoadURLWithData(UrlFooter);

        webViewObject.SetVisibility(true);

        // Margins are pixel distances from each screen edge to the sprite: left is min x, top is
        // screen height minus max y, right is screen width minus max x, and bottom is min y, since
        // screen y grows upward. On a 480x800 screen with the sprite at x 0..480 and y 0..100,
        // this gives 0, 700, 0, 0.
        webViewObject.SetMargins((int)Camera.main.WorldToScreenPoint(new Vector3(renderer.bounds.min.x, 0, 0)).x,
                                Screen.height - ((int)Camera.main.WorldToScreenPoint(new Vector3(0, renderer.bounds.max.y, 0)).y),
                                Screen.width - (int)Camera.main.WorldToScreenPoint(new Vector3(renderer.bounds.max.x, 0, 0)).x,
                                (int)Camera.main.WorldToScreenPoint(new Vector3(0, renderer.bounds.min.y, 0)).y);
        }
    }

    void VisibilityOff()
    {
        if (webViewObject != null) { webViewObject.SetVisibility(false); }
    }

    void VisibilityOn()
    {
        if (webViewObject != null) { webViewObject.SetVisibility(true); }
    }


}
