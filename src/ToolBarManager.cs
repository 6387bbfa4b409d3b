/*
 * Positions the toolbars in Awake relative to the main camera's screen edges: the banner base goes
 * at bottom centre, the bottom toolbar sits above the banner when ads are enabled, and the top
 * toolbar goes at the top edge.
 */
using UnityEngine;

public class ToolBarManager : MonoBehaviour {

	GameObject FooterBannerBase;
	GameObject BottomToolbar;
	GameObject TopToolBar;

	int BannerSize_x;
	int BannerSize_Y;
	
	// Use this for initialization
	void Awake () {
		BottomToolbar = GameObject.Find("BottomToolbar");
		TopToolBar = GameObject.Find("TopToolbar");
		FooterBannerBase = GameObject.Find("FooterBannerBase");

		Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, 0f, 0f));
		FooterBannerBase.transform.position = new Vector3( temp.x, temp.y ,FooterBannerBase.transform.position.z);
	
		Vector3 Position;
		if(PlayerPrefs.GetInt("adEnable")==0)
        {
        	Position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f,0,0));
        }
        else
        {
			// The offset is the banner sprite's height multiplied by WebDpiRatio and used as a
			// screen-pixel height; with adEnable 0, the toolbar sits at the screen bottom.
			Position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f,FooterBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.y * PlayerPrefs.GetFloat("WebDpiRatio"),0));
       
        }

		// ToolPos is added in world units after the conversion, and only the y coordinate changes.
		BottomToolbar.transform.position = new Vector3( BottomToolbar.transform.position.x, Position.y+PlayerPrefs.GetInt("ToolPos"),BottomToolbar.transform.position.z);

		Vector3 Top = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height, 0f));
		// The top toolbar is optional and is skipped when the scene has none.
		if (TopToolBar != null)
		{
			TopToolBar.transform.position = new Vector3(0, Top.y, TopToolBar.transform.position.z);
		}

	
	}
		
}
