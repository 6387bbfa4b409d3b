/*
 * Shows a stage hint page in a web view and moves this object between two positions as the view
 * opens and closes. HintShow saves the current position and the world point of the screen's
 * top-right corner. HintView then posts a counter request, replaces any earlier view with one for
 * the given stage, and leaves a top gap equal to the Btnbg sprite's height. The visibility methods
 * move this object, toggle the view and, when adEnable is 1, swap the AdManager icon; they need
 * HintView to have run.
 */
using UnityEngine;
using System.Collections;

public class AdWebViewMenu : MonoBehaviour {

	private AdManager AM;

	//ANDROID
	private string UrlMenu;
	private WebViewObject webViewObjectMenu;
	//END

	private Vector3 BasePos;
	private Vector3 BtnPos;

	private tk2dSprite Btnbg;

	// Use this for initialization
	void Start () {
		AM = GameObject.Find ("Ad").GetComponent<AdManager> ();
	}
	
	public void HintShow(int StNo){
		BasePos = this.transform.position;
		BtnPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0));
		StartCoroutine ("HintView",StNo);
	}

	public IEnumerator HintView(int StageNo){

		tk2dSprite Btnbg = GameObject.Find("Btnbg").GetComponent<tk2dSprite>();

		StartCoroutine(logToServer());

		// ANDROID
		UrlMenu = "http://escape-ads.example/redroom/hint_android.php?os=1&aid=10105&stage="+ StageNo;
		
		// A web view made by an earlier call is destroyed, so only one hint page stays.
		if(webViewObjectMenu != null){ Destroy(webViewObjectMenu.gameObject); }
		webViewObjectMenu =
			(new GameObject("webViewObjectMenu")).AddComponent<WebViewObject>();
		webViewObjectMenu.Init(
			cb: (msg) => {
				Debug.Log(string.Format("CallFromJS[{0}]", msg));
			});
		webViewObjectMenu.LoadURLWithData(UrlMenu);
		webViewObjectMenu.SetMargins(0,(int)Btnbg.GetUntrimmedBounds().size.y,0,0);

		yield return 0;
	}

	public void SetVisibilityOn()
	{
		if(PlayerPrefs.GetInt("adEnable") == 1){
			AM.IconHide();
		}

		this.transform.position = new Vector3(BtnPos.x,BtnPos.y,this.transform.position.z);
		webViewObjectMenu.SetVisibility(true);
	}

	public void SetVisibilityOff()
	{
		this.transform.position = new Vector3(BasePos.x,BasePos.y,this.transform.position.z);
		webViewObjectMenu.SetVisibility(false);

		if(PlayerPrefs.GetInt("adEnable") == 1){
			AM.IconShow();
		}
	}

	private IEnumerator logToServer()
	{

		WWWForm form = new WWWForm();
		
		form.AddField( "myHash", PlayerPrefs.GetInt("myHash") );
		form.AddField( "os", PlayerPrefs.GetInt("os") );
		
		// Posts the stored myHash and os preferences as form fields. The response is waited for
		// but never read.
		WWW www = new WWW("http://escape-ads.example/redroom/hint_update.php", form);
		yield return www;
	}
}
