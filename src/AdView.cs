/*
 * Shows a full ad web view over this object's rendered area as soon as it starts, and closes it
 * when the object is tapped. The collider is switched on two seconds after the view appears, so a
 * tap before then cannot close it. Closing hides the view, plays the button sound and moves
 * AdWindowBg out of the way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using System.Xml.XPath;
using System.Text;

public class AdView : MonoBehaviour {

    string UrlAdview;
    private WebViewObject webViewObjectAdView;
    public GameObject AdWindowBg;

    private InstallCheckPlugin ic;

    void Start()
    {
        AdViewDisp();
    }

    //===============
    void AdViewDisp()
    {

        StartCoroutine(AdWindowColider());

        // The stored version string is appended as the last query value.
        UrlAdview = "http://ads.example/redroom/adview.php?os=android&aid=YOUR_APP_ID&version=" + PlayerPrefs.GetString("version");

        webViewObjectAdView = (new GameObject("webViewObjectAdView")).AddComponent<WebViewObject>();
        webViewObjectAdView.Init((msg) => {
        UnityEngine.Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });

        webViewObjectAdView.LoadURLWithData(UrlAdview);
        webViewObjectAdView.SetVisibility(true);

        // Margins are pixel distances from each screen edge to this object's bounds; top is screen
        // height minus max y, and bottom is min y.
        webViewObjectAdView.SetMargins((int)Camera.main.WorldToScreenPoint(new Vector3(renderer.bounds.min.x, 0, 0)).x,
                        Screen.height - ((int)Camera.main.WorldToScreenPoint(new Vector3(0, renderer.bounds.max.y, 0)).y),
                        Screen.width - (int)Camera.main.WorldToScreenPoint(new Vector3(renderer.bounds.max.x, 0, 0)).x,
                        (int)Camera.main.WorldToScreenPoint(new Vector3(0, renderer.bounds.min.y, 0)).y);

    }

    void OnMouseDown()
    {

        Singleton<SoundManager>.Instance.PlaySE("Btn");

        webViewObjectAdView.SetVisibility(false);
        // The background is hidden by moving it to a fixed distant position, not by deactivating
        // it.
        AdWindowBg.transform.position = new Vector3(1500,480,-300);

    }

    public IEnumerator AdWindowColider() {
        // OnMouseDown needs an enabled collider, so taps do nothing until this line runs.
        yield return new WaitForSeconds(2.0f);
        collider.enabled = true;
    }

}
