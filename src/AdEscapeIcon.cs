/*
 * Places one icon web view over the EscapeIconBase object when that object exists and
 * escapeiconmode is 1; otherwise this component's own object is deactivated. The view is created
 * under a fixed GameObject name. That name is what prevents a second copy and what iconDestory
 * looks up to remove it. The view stays hidden unless automaticDisplay is set, so callers show it
 * with VisibilityOn.
 */
using UnityEngine;
using System.Xml.XPath;

public class AdEscapeIcon : MonoBehaviour {

    public bool automaticDisplay = false;
    
    string UrlEscapeIcon;
    WebViewObject EscapeIcon;
    GameObject Adobject;


    // Use this for initialization
	void Start () {

        if (GameObject.Find("EscapeIconBase") != null && PlayerPrefs.GetInt("escapeiconmode") == 1)
        {
            EscapeIconDisp();
        }
        else { gameObject.SetActive(false); }
	}

    /// <summary>
    /// Ad表示
    /// </summary>
    public void EscapeIconDisp()
    {

        Adobject = GameObject.Find("EscapeIconBase");

        // Icon width in screen pixels times the stored DpiRatio, sent as iconsize. For example, 96
        // pixels at 0.5 sends 48.
        int iconSize = (int)((Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.max.x, 0, 0)).x - Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.min.x, 0, 0)).x) * PlayerPrefs.GetFloat("DpiRatio"));

        // Because the check is by name, only one icon view exists at a time, and a call that finds
        // one already made leaves this instance's EscapeIcon unchanged.
        if (GameObject.Find("EscapeIconwebviewobject") == null)
        {

            UrlEscapeIcon = "http://ads.example/ap_bana/escape_icon_a.php?aid=YOUR_APP_ID" + "&iconsize=" + iconSize;

            EscapeIcon = (new GameObject("EscapeIconwebviewobject")).AddComponent<WebViewObject>();
            EscapeIcon.Init(
                (msg) => { });

            EscapeIcon.LoadURL(UrlEscapeIcon);
            EscapeIcon.SetMargins((int)Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.min.x, 0, 0)).x,
                    Screen.height - ((int)Camera.main.WorldToScreenPoint(new Vector3(0, Adobject.renderer.bounds.max.y, 0)).y),
                    Screen.width - (int)Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.max.x, 0, 0)).x,
                    (int)Camera.main.WorldToScreenPoint(new Vector3(0, Adobject.renderer.bounds.min.y, 0)).y);

            if (automaticDisplay) { EscapeIcon.SetVisibility(true); }
        }
    }
    /// <summary>
    /// 視界を消す
    /// </summary>
    public void VisibilityOff()
    {
        // EscapeIcon is only set once EscapeIconDisp has created the view, so this must run after
        // it.
        EscapeIcon.SetVisibility(false);
    }
    /// <summary>
    /// 視界を出す
    /// </summary>
    public void VisibilityOn()
    {
        EscapeIcon.SetVisibility(true);
    }

    //object壊す
    public void iconDestory()
    {
        // Finds the view by name, so it removes it whichever instance created it; the EscapeIcon
        // field keeps its reference.
        Destroy(GameObject.Find("EscapeIconwebviewobject"));
    }
}
