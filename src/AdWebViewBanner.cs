/*
 * Creates a banner web view positioned from a base sprite found by name, with size and placement
 * chosen in the inspector. WebViewBannerDisp must run first. It measures the base sprite's
 * untrimmed size scaled by the stored WebDpiRatio, loads the footer page with the device name, and
 * sets margins according to size and position. VisibilityOn and VisibilityOff then act on the view
 * it created, which stays hidden unless automaticDisplay is set.
 */
using UnityEngine;
using System.Diagnostics;
using System.Xml.XPath;
using System.Text;

public class AdWebViewBanner : MonoBehaviour {



    /// <summary>
    /// Only selects which branch WebViewBannerDisp takes; neither value sets a pixel size by
    /// itself.
    /// </summary>
    private enum BannerSize
    {
        // 320x50のバナー
        SIZE_320x50,

        // 300x250のバナー
        SIZE_300x250
    }

    // インスペクタで表示するタブ
    [SerializeField]
    BannerSize bannersize;

    private enum DisplayPosition
    {
        // 上中央
        Top_Center,

        // 下中央
        Bottom_Center,

        //カスタマイズ
        Custom,
    }

    // インスペクタで表示するタブ
    [SerializeField]
    DisplayPosition displayposition;

    /// <summary>
    /// When false, a caller must call VisibilityOn before the banner is seen.
    /// </summary>
    public bool automaticDisplay = false;

    string UrlAdWebViewBanner;
    WebViewObject webViewObjectBanner;

    int BannerSize_Y;
    int BannerSize_x;

    int left;
    int top;
    int right;
    int bottom;

    GameObject AdWebViewBannerBase;


	// Use this for initialization
	void Awake () {

	}


	// Use this for initialization
	void Start () {


	}

    public void WebViewBannerDisp(string TargetBannerBaseName)
    {
        float IconRatio = PlayerPrefs.GetFloat("DpiRatio");
        float WebDpiRatio = PlayerPrefs.GetFloat("WebDpiRatio");

        string DeviceName = PlayerPrefs.GetString("Device");

        // A missing base only writes a log, and the field keeps whatever it held before.
        if (GameObject.Find(TargetBannerBaseName) != null)
        {
            AdWebViewBannerBase = GameObject.Find(TargetBannerBaseName);
        }
        else
        {
            UnityEngine.Debug.Log("AdWebViewBanner" +TargetBannerBaseName + " == NotFound");
        }

        


        // Top margin that leaves a band as tall as the scaled sprite at the bottom. For example,
        // 1280 - 50 * 2 = 1180.
        top = (int)(Screen.height - (AdWebViewBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.y)*WebDpiRatio);

        // Left margin that centres the scaled width. For example, (720 - 320 * 2) / 2 = 40.
        left = (int)((Screen.width - (AdWebViewBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.x)*WebDpiRatio) * 0.5f);

        UrlAdWebViewBanner = "http://ads.example/redroom/footer.php?aid=YOUR_APP_ID&os=android&device=" + DeviceName;

        webViewObjectBanner = (new GameObject("webViewObjectBanner")).AddComponent<WebViewObject>();
        webViewObjectBanner.Init(
            (msg) =>
            {
                UnityEngine.Debug.Log(string.Format("CallFromJS[{0}]", msg));
            });

        webViewObjectBanner.LoadURLWithData(UrlAdWebViewBanner);


        // Both sizes share the Top_Center and Bottom_Center arithmetic; only Custom differs
        // between them, in how left is found.
        switch (bannersize)
        {

            //320x50
            case BannerSize.SIZE_320x50:

                switch (displayposition)
                {

                    //CENTER TOP
                    case DisplayPosition.Top_Center:
                        // Moves the band to the top: the bottom-anchored top margin becomes the
                        // bottom margin. For example, top 1180 becomes bottom 1180 with top 0.
                        bottom = top;
                        top = 0;
                        // Right equals left, so the band stays horizontally centred.
                        right = left;
                        webViewObjectBanner.SetMargins(left, top, right, bottom);
                        break;

                    //CENTER Bottom
                    case DisplayPosition.Bottom_Center:
                        right = left;
                        // bottom is not assigned here; it keeps its earlier value, which is 0 on a
                        // first call.
                        webViewObjectBanner.SetMargins(left, top, right, bottom);


                        break;

                    //Custom
                    case DisplayPosition.Custom:

                         // Custom puts the view's top-left at the base's screen top-left and makes
                         // it half the scaled sprite size. For example, left 100 with width 320
                         // and ratio 2 gives a 320-pixel view, and right is 720 - (100 + 320) =
                         // 300.
                         left = (int)Camera.main.WorldToScreenPoint(new Vector3(AdWebViewBannerBase.renderer.bounds.min.x, 0, 0)).x;

                        top = (int)(Screen.height - Camera.main.WorldToScreenPoint(new Vector3(0, AdWebViewBannerBase.renderer.bounds.max.y, 0)).y);

                        right = Screen.width - (left + (int)(AdWebViewBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.x*0.5*WebDpiRatio));

                        bottom = Screen.height - (top + (int)(AdWebViewBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.y*0.5*WebDpiRatio));

                        webViewObjectBanner.SetMargins(left, top, right, bottom);

                        break;


                    default:
                        break;
                
                }

                break;

            //300*250
            case BannerSize.SIZE_300x250:

                switch (displayposition)
                {
                    case DisplayPosition.Top_Center:
                        bottom = top;
                        top = 0;
                        right = left;
                        webViewObjectBanner.SetMargins(left, top, right, bottom);
                        break;

                    case DisplayPosition.Bottom_Center:
                        right = left;
                        webViewObjectBanner.SetMargins(left, top, right, bottom);
                        break;

                    case DisplayPosition.Custom:
                        // Here left comes from screen width times DpiRatio minus 300, not from the
                        // base's position. For example, 720 * 0.5 - 300 = 60.
                        left = (int)(Screen.width*IconRatio - 300);

                        top = (int)(Screen.height - Camera.main.WorldToScreenPoint(new Vector3(0, AdWebViewBannerBase.renderer.bounds.max.y, 0)).y);

                        right = Screen.width - (left + (int)(AdWebViewBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.x*0.5*WebDpiRatio));

                        bottom = Screen.height - (top + (int)(AdWebViewBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.y*0.5*WebDpiRatio));


                        webViewObjectBanner.SetMargins(left, top, right, bottom);
                        break;


                    default:
                        break;

                
                }

                break;
            
            default:
                break;
        }

        if (automaticDisplay) { webViewObjectBanner.SetVisibility(true); }

    }

    public void VisibilityOn()
    {
        // webViewObjectBanner is only set inside WebViewBannerDisp, so that must have run first.
        webViewObjectBanner.SetVisibility(true);
    }
    public void VisibilityOff()
    {
        webViewObjectBanner.SetVisibility(false);
    }
}
