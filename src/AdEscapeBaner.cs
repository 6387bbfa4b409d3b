/*
 * Opens a full-width banner web view when adEnable is 1 and keeps it so it can be shown or hidden
 * later. Start measures this sprite's untrimmed size, scaled by the stored WebDpiRatio, before the
 * view is created.
 */
using UnityEngine;
using System.Diagnostics;
using System.Xml.XPath;

public class AdEscapeBaner : MonoBehaviour {

    string UrlEscapeBanner;
    WebViewObject webViewObjectEscapeBaner;

    int BannerSize_x;
    int BannerSize_Y;

    // Use this for initialization
	void Start () {

        // Horizontal margin that would centre the scaled width. For example, screen 720, width 320
        // and ratio 1.5 give (720 - 480) / 2 = 120.
        BannerSize_x = (int)((Screen.width - (GetComponent<tk2dSprite>().GetUntrimmedBounds().size.x) * PlayerPrefs.GetFloat("WebDpiRatio")) * 0.5f);
        // Passed as the bottom margin, so the view fills a top band as tall as the scaled sprite.
        // For example, 1280 - 50 * 1.5 = 1205 leaves a 75-pixel band.
        BannerSize_Y = (int)(Screen.height - (GetComponent<tk2dSprite>().GetUntrimmedBounds().size.y) * PlayerPrefs.GetFloat("WebDpiRatio"));

        // With ads off no web view exists, so VisibilityOn/Off do nothing.
        if (PlayerPrefs.GetInt("adEnable") == 1) {
                EscapeBanerDisp();
        }

	}

    void EscapeBanerDisp()
    {

        UrlEscapeBanner = "http://ads.example/ap_bana/escape_bana_a.php?&aid=YOUR_APP_ID";

        webViewObjectEscapeBaner = (new GameObject("webViewObjectEscapeBaner")).AddComponent<WebViewObject>();
        webViewObjectEscapeBaner.Init((msg) => {
        UnityEngine.Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });

        webViewObjectEscapeBaner.LoadURLWithData(UrlEscapeBanner);
        // Margin order is left, top, right, bottom, so only the bottom is inset.
        webViewObjectEscapeBaner.SetMargins(0, 0, 0, BannerSize_Y);
        webViewObjectEscapeBaner.SetVisibility(true);

    }

    void VisibilityOn()
    {
        if (webViewObjectEscapeBaner != null) { webViewObjectEscapeBaner.SetVisibility(true); }
    }

    void VisibilityOff()
    {
        if (webViewObjectEscapeBaner != null) { webViewObjectEscapeBaner.SetVisibility(false); }
    }


}
