/*
 * Drives the menus and scene changes of the title, stage-select, ending and stage scenes. Awake
 * and Start find scene objects by name, depending on which scene is loaded. Update raycasts each
 * left click and dispatches on the name of the object hit; the handlers then play a sound, move
 * popups, open external URLs or load scenes. The transitions share the Screenchenge flag, so only
 * the first tap starts a scene change, and several of them fade FadeAnime in with GoAlpha255
 * before loading. Stage scenes also show a rate panel built from saved data and fade it out with
 * GoAlpha0.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	[SerializeField]
	private GameObject TweetPopUp;
	[SerializeField]
	private Vector3 TweetPos;
	[SerializeField]
	private GameObject TweetCloseBtn;
	private AdManager AM;
	private NendAdBanner NBB;
	[SerializeField]
	private GameObject JointObj;
	[SerializeField]
	private GameObject JointActObj;
	[SerializeField]
	private tk2dSprite FadeAnime;
	private int ClearStage;
	private int NowStage;
	/// <summary>
	/// Once set by a transition coroutine, every later transition request in this instance exits at
	/// its first check.
	/// </summary>
	private bool Screenchenge = false;
	private string email;
	private string subject;
	private string StorURL;
	[SerializeField]
	private GameObject ReviewPopUpObj;
	[SerializeField]
	private Vector3 ReviewPos;
	[SerializeField]
	private GameObject TopCover;
	[SerializeField]
	private Vector3 TopCoverPos;
	[SerializeField]
	private GameObject HelpPopUp;
	[SerializeField]
	private Vector3 HelpPopUpPos;
	[SerializeField]
	private GameObject HelpCloseBtn;
	[SerializeField]
	private Vector3 HelpCloseBtnPos;
	[SerializeField]
	private GameObject MenuCloseBtn;
	[SerializeField]
	private Vector3 MenuCloseBtnPos;
	private AdWebViewMenu HintObj;
    private GameObject Rate;
    /// <summary>
    /// The two-digit stage number shown on the rate panel.
    /// </summary>
    private tk2dSprite[] RateStNum = new tk2dSprite[2];
    /// <summary>
    /// Four digit sprites: two for the whole percent and two for the hundredths below it.
    /// </summary>
    private tk2dSprite[] RateN = new tk2dSprite[4];
    private tk2dSprite RateFrame;
    private tk2dSprite RateStage;
    /// <summary>
    /// Shows the same two whole-percent digits as RateN[0] and RateN[1], without the "r" sprite
    /// prefix.
    /// </summary>
    private tk2dSprite[] ClearedNum = new tk2dSprite[2];
    private tk2dSprite RPeriod;
    private tk2dSprite RPersent;

    private string ApplicationName;

	/// <summary>
	/// Set only by HelpPopUpDispFirst, so that closing that first help popup also asks BtnManager
	/// to show the menu again.
	/// </summary>
	private bool FirstHelp;

    void Awake()
	{
        // The first two characters of the scene name pick the mode; stage scenes start with "st",
        // while for example "Title" gives "Ti".
        ApplicationName = Application.loadedLevelName.Substring(0, 2);
        if (ApplicationName == "st")
		{
			JointActObj = GameObject.Find("JointAct");
			JointObj = GameObject.Find("Joint");
			//脱出ゲーム専用--ここから--//
			NBB=GameObject.Find("AdNendBigBanner").GetComponent<NendAdBanner>();
			//脱出ゲーム専用--ここまで--//

			HelpCloseBtn = GameObject.Find ("HelpCloseBtn");
			// Saved so HelpPopUpUnDisp can put the close button back after HelpPopUpDisp has moved
			// it.
			HelpCloseBtnPos = HelpCloseBtn.transform.position;

			MenuCloseBtn = GameObject.Find ("MenuCloseBtn");
		}
	}
	// Use this for initialization
	void Start()
	{
		email = "support@redroom-games.example";
		subject = "REDROOM：不具合報告";
		// An empty string is returned if no review URL was saved, and Review then opens that
		// value.
		StorURL = PlayerPrefs.GetString("reviewurl");
		switch(Application.loadedLevelName)
		{
		case "Title":
			break;
		case "StageSelect":
			AM = GameObject.Find ("Ad").GetComponent<AdManager>();
			// Shadow k-1 covers stage k, so with 3 stages the array holds st1_shadow, st2_shadow
			// and st3_shadow.
			GameObject[] Cover = new GameObject[Constans.APPLI.MaxStageNum];
			int clear = 0;
			for(int i = 0; i < Cover.Length; i++)
			{
				Cover[i] = GameObject.Find ("st" + (i + 1) + "_shadow");
			}
			// Clearing stage i+1 uncovers stage i+2, so the first shadow is never touched here;
			// with 3 stages, clearing stages 1 and 2 hides shadows 2 and 3.
			for(int i = 0; i < Cover.Length - 1; i++)
			{
				string Save = PlayerPrefs.GetString("ClearStage" + (i + 1), string.Empty);
				if(Save == "Clear")
				{
					Cover[i + 1].SetActive(false);
					clear++;
				}
			}
			// clear counts the cleared stages among the first Length-1, so this condition holds
			// only when all of them are cleared, and the last shadow is then hidden.
			if(clear >= Cover.Length - 1)
			{
				Cover[Cover.Length - 1].SetActive(false);
			}
			break;
		case "TrueEnd":
			ReviewPopUpObj = GameObject.Find ("ReviewPopUp");
			ReviewPos = ReviewPopUpObj.transform.localPosition;
			break;
		default:
			// Stage scenes are named "st" plus a number, so "st12" gives 12; a name whose tail is
			// not numeric would throw here.
			NowStage = int.Parse(Application.loadedLevelName.Substring(2));
			FadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();
            Rate = GameObject.Find("Rate");
            RateFrame = GameObject.Find("RateFrame").GetComponent<tk2dSprite>();
            RateStage = GameObject.Find("RateStage").GetComponent<tk2dSprite>();
            RPeriod = GameObject.Find("RPeriod").GetComponent<tk2dSprite>();
            RPersent = GameObject.Find("RPersent").GetComponent<tk2dSprite>();

            // RateN has four entries and the other two arrays have two, so those two are filled
            // only for indices 0 and 1.
            for (int i = 0; i < RateN.Length; i++)
            {
                if (i < 2)
                {
                    RateStNum[i] = GameObject.Find("RateStNum" + i).GetComponent<tk2dSprite>();
                    ClearedNum[i] = GameObject.Find("ClearedNum" + i).GetComponent<tk2dSprite>();
                }
                RateN[i] = GameObject.Find("RateN" + i).GetComponent<tk2dSprite>();
            }

            StartCoroutine(RateAnimation());

			AM = GameObject.Find ("Ad").GetComponent<AdManager>();
			HelpPopUp = GameObject.Find("HelpPopUp");
			HelpPopUpPos = HelpPopUp.transform.localPosition;
			HintObj = GameObject.Find("BtnHintClose").GetComponent<AdWebViewMenu>();
			HintObj.HintShow(NowStage);
			// EscapeURL encodes spaces as "+", and they are turned into "%20" here; the mailto
			// link built in Report uses this subject.
			subject = WWW.EscapeURL(subject).Replace("+", "%20");
			subject += "ver" + Constans.APPLI.VERSION;
			break;
		}
	}

    private IEnumerator RateAnimation()
    {
        // Stage 7 is shown as "0" and "7", and stage 12 as "1" and "2"; stages above 99 keep only
        // their last two digits.
        if (NowStage < 10)
        {
            RateStNum[0].SetSprite("0");
            RateStNum[1].SetSprite(NowStage.ToString());
        }
        else
        {
            RateStNum[0].SetSprite(((NowStage / 10) % 10).ToString());
            RateStNum[1].SetSprite(((NowStage / 1) % 10).ToString());
        }

        // A saved rate of 0.4567 becomes 45.67 and then 45, so the whole-percent digits are 4 and
        // 5.
        float RateFloat = PlayerPrefs.GetFloat("StRate" + NowStage);
        RateFloat *= 100;
        int RateNum = (int)RateFloat;
        RateN[0].SetSprite("r" + ((RateNum / 10) % 10));
        RateN[1].SetSprite("r" + ((RateNum / 1) % 10));
        ClearedNum[0].SetSprite(((RateNum / 10) % 10).ToString());
        ClearedNum[1].SetSprite(((RateNum / 1) % 10).ToString());

        // Scaling by 100 again gives 4567, and its last two digits, 6 and 7, are the hundredths
        // shown after the period sprite.
        RateFloat *= 100;
        RateNum = (int)RateFloat;
        RateN[2].SetSprite("r" + ((RateNum / 10) % 10));
        RateN[3].SetSprite("r" + ((RateNum / 1) % 10));


        yield return new WaitForSeconds(0.5f);
        // Slides the panel to the same on-screen spot the help popup uses, 0.8 seconds after the
        // 0.5 second delay.
        Go.to(Rate.transform, 0.8f, new GoTweenConfig ().localPosition ( new Vector3 (320f, 480f, -120f),false).onComplete (c => {
        }));

        yield return new WaitForSeconds(3f);
        StartCoroutine(GoAlpha0(RateFrame, 1.2f, delegate() {
        }));
        StartCoroutine(GoAlpha0(RateStage, 1.2f, delegate() {
        }));
        StartCoroutine(GoAlpha0(RPeriod, 1.2f, delegate() {
        }));
        StartCoroutine(GoAlpha0(RPersent, 1.2f, delegate() {
        }));

        for (int i = 0; i < RateN.Length; i++)
        {
            if (i < RateStNum.Length)
            {
                StartCoroutine(GoAlpha0(RateStNum[i], 1.2f, delegate() {
                }));
            }
            StartCoroutine(GoAlpha0(RateN[i], 1.1f, delegate() {
            }));
        }
        // The panel and the fade sprite are turned off only after this longest fade ends; stages
        // 1, 5 and 9 also tell GameManager that the rate display is gone.
        StartCoroutine(GoAlpha0(FadeAnime, 1.6f, delegate() {
            FadeAnime.gameObject.SetActive(false);
            Rate.SetActive(false);
            if (NowStage == 1 || NowStage == 5 || NowStage == 9)
            {
                GameObject.Find("GameManager").SendMessage("RateUnDisp");
            }
        }));
    }

	//ステージ選択、タイトルシーンへ移動
	private IEnumerator Select_Secene(string stno){
		if(Screenchenge){
			yield break;
		}
		if(ApplicationName == "st")
		{
			// Only stage scenes have AM set in Start's default branch, and in StageSelect AM is
			// set as well.
			AM.SceanMove();
		}
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		Screenchenge = true;
		yield return new WaitForSeconds(0.3f);
		// The 0.3 second wait lets the button sound start before the scene is replaced.
		Application.LoadLevel(stno);
	}
	
	//ステージ選択画面へ遷移して、エフェクト
	private IEnumerator Select_Secene_game(){
		if(Screenchenge){
			yield break;
		}

		//ここからリデザイン用
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		// Each joint object is handled only when active; the ad calls run only along with
		// JointObj.
		if(JointObj.activeSelf)
		{
			JointObj.SetActive(false);
			AM.SceanMove();
			NBB.Hide();
		}
		if(JointActObj.activeSelf)
		{
			JointActObj.SendMessage("VisibilityOff");
			JointActObj.SetActive(false);
		}
		//ここまで
		Screenchenge = true;
		StartCoroutine(GoAlpha255(FadeAnime, 1f, delegate() {
			Application.LoadLevel("StageSelect");
		}));
	}
	
	//リトライ
	private IEnumerator Retry_Secene(){
		
		if(Screenchenge){
			yield break;
		}

		//ここからリデザイン用
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		if(JointObj.activeSelf)
		{
			JointObj.SetActive(false);
			AM.SceanMove();
			NBB.Hide();
		}
		if(JointActObj.activeSelf)
		{
			JointActObj.SendMessage("VisibilityOff");
			JointActObj.SetActive(false);
		}
		//ここまで

		Screenchenge = true;
		StartCoroutine(GoAlpha255(FadeAnime, 1f, delegate() {
			Application.LoadLevel(Application.loadedLevel);
		}));
	}
	
	//ネクストした時に効果音
	private IEnumerator Next_Secene(){
		if(Screenchenge){
			yield break;
		}
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		Screenchenge = true;
		//ここからリデザイン用
		if(JointObj.activeSelf)
		{
			JointObj.SetActive(false);
			AM.SceanMove();
			NBB.Hide();
			// In this method the next scene loads only inside one of these two branches, once its
			// fade ends; LoadLevel uses the build index of the current scene plus one.
			StartCoroutine(GoAlpha255(FadeAnime, 1f, delegate() {
				Application.LoadLevel(Application.loadedLevel + 1);
			}));
		}
		if(JointActObj.activeSelf)
		{
			JointActObj.SendMessage("VisibilityOff");
			JointActObj.SetActive(false);
			StartCoroutine(GoAlpha255(FadeAnime, 1f, delegate() {
				Application.LoadLevel(Application.loadedLevel + 1);
			}));
		}
		//ここまで
	}// end of next
	
	// Update is called once per frame
	void Update()
	{
		// Clicks reach a handler only when the main camera's ray hits a collider, and the branch
		// is picked by the object's name.
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				string name = hit.transform.name;
				if(name == "btn_start")
				{
					StartCoroutine(Select_Secene("st1"));
				}else if(name == "btn_select")
				{
					StartCoroutine(Select_Secene("StageSelect"));//ステージ選択
				}
				else if(name == "btn_home")
				{
					StartCoroutine(Select_Secene("Title"));
				}else if(name == "Select_Btn")
				{
					StartCoroutine(Select_Secene_game());
				}else if(name == "btn_twitter")
				{
					StartCoroutine(Tweet());
				}else if(name == "btn_help")
				{
					Singleton<SoundManager>.Instance.PlaySE("Btn");
					HelpPopUpDisp();
				}else if(name == "HelpCloseBtn")
				{	
					StartCoroutine(HelpPopUpUnDisp());
				}else if(name == "btn_hint")
				{
					HintView(true);
				}else if(name == "BtnHintClose"){
					HintView(false);
				}else if(name == "btn_next"){
					StartCoroutine(Next_Secene());
				}else if(name == "btn_retry"){
					StartCoroutine(Retry_Secene());
				}else if(name == "btn_line"){
					StartCoroutine(Line());
				}else if(name == "Report"){
					StartCoroutine(Report());
				}else if(name == "Review"){
					StartCoroutine(Review());
				}else if(name == "ReviewClose"){
					ReviewClose();
				}
				
			}
		}
	}

	private void HintView(bool IconView)
	{
		Singleton<SoundManager>.Instance.PlaySE("Btn");
        // Showing the hint hides the ad icon, and hiding the hint brings the icon back.
        if (IconView)
        {
            AM.IconHide();
            HintObj.SetVisibilityOn();
        }
        else
        {
            AM.IconShow();
            HintObj.SetVisibilityOff();
        }
	}

    IEnumerator Line()
    {
		Singleton<SoundManager>.Instance.PlaySE("Btn");
        yield return new WaitForSeconds(0.3f);
        // The message is URL-escaped whole before it goes into the share link, so the stored URL
        // inside it is escaped too.
        string msg = "『脱出ゲーム REDROOM』アプリ！！→" + PlayerPrefs.GetString("lineurl",string.Empty);

        string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(msg);

        Application.OpenURL(url);
    }

	void PopUpClose()
	{
		// Re-enables the collider that TweetClose disabled and returns the popup to its saved
		// position before hiding it.
		TweetCloseBtn.collider.enabled = true;
		TweetPopUp.transform.localPosition = TweetPos;
		TweetPopUp.SetActive(false);
	}

	private IEnumerator Tweet()
	{
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		string getMessageUrl = "http://messages.example/redroom/twitter/str_a.php";


		WWWForm form = new WWWForm();
		// The server's response text is used unchanged as the tweet body, escaped only when it
		// goes into the intent URL.
		form.AddField( "com", 1 );
		form.AddField( "point", PlayerPrefs.GetInt("MyScore") );
		
		WWW www = new WWW( getMessageUrl, form );
		yield return www;

        Debug.Log(www.text);

        string format = "https://twitter.com/intent/tweet?&text={0}";
        string url = string.Format(format, WWW.EscapeURL(www.text));
		
		Application.OpenURL(url);
	}

	void TweetClose(){
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		TweetCloseBtn.collider.enabled = false;
		// The close collider stays off for the 0.27 second delay, so the popup cannot receive a
		// second close click while it waits.
		Invoke("PopUpClose",0.27f);
	}
	
	void HelpPopUpDispFirst(){
		HelpPopUp.transform.localPosition = new Vector3(320f, 480f, -120f);
		MenuCloseBtnPos = MenuCloseBtn.transform.position;
		// Unlike HelpPopUpDisp, the first-time popup moves the close button 334 units to the right
		// of the menu close button and also hides BtnMenu.
		MenuCloseBtnPos.x += 334;
		MenuCloseBtnPos.z = -125f;
		HelpCloseBtn.transform.position = MenuCloseBtnPos;
		
		MenuCloseBtn.SetActive(false);
		GameObject.Find("BtnMenu").SetActive(false);
		FirstHelp = true;
	}
	
	void HelpPopUpDisp(){
		HelpPopUp.transform.localPosition = new Vector3(320f, 480f, -120f);
		MenuCloseBtnPos = MenuCloseBtn.transform.position;
		MenuCloseBtnPos.z = -125f;
		HelpCloseBtn.transform.position = MenuCloseBtnPos;
		
		MenuCloseBtn.SetActive(false);
	}
	IEnumerator HelpPopUpUnDisp(){
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		HelpPopUp.transform.localPosition = HelpPopUpPos;
		HelpCloseBtn.transform.position = HelpCloseBtnPos;
		// The menu close button comes back only after this short wait, not in the same frame as
		// the click.
		yield return new WaitForSeconds(0.001f);
		MenuCloseBtn.SetActive(true);
		if(FirstHelp)
		{
			GameObject.Find("BtnManager").SendMessage("BtnMenuDisp");
			FirstHelp=false;
		}
	}

	void ReviewPopUp(){
		// Review saves "Fin", after which the popup is no longer moved into view; it keeps its
		// original z.
		if(PlayerPrefs.GetString("ReviewFin" , string.Empty) == string.Empty)
		{
			ReviewPopUpObj.transform.localPosition = new Vector3(320f, 480f, ReviewPos.z);
		}
	}

	IEnumerator Report(){
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		yield return new WaitForSeconds(0.3f);
		Application.OpenURL("mailto:" + email + "?subject=" + subject);
	}

	IEnumerator Review(){
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		yield return new WaitForSeconds(0.3f);
		// The flag is saved before the store page opens, so it is set even if the URL is empty.
		PlayerPrefs.SetString("ReviewFin","Fin");
		Application.OpenURL(StorURL);
	}

	void ReviewClose(){
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		ReviewPopUpObj.transform.localPosition = ReviewPos;
		if(Application.loadedLevelName == "TrueEnd")
		{
			// In the ending scene, closing the review popup also returns the player to the title.
			StartCoroutine(Select_Secene("Title"));
		}
	}


	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
	{
		float aTime = 0;
		while (aTime < sec)
		{
			// Halving deltaTime makes a fade last about twice sec in real seconds, so sec 1 takes
			// about 2 seconds.
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r,
			                         sprite.color.g,
			                         sprite.color.b, aTime / sec);
			yield return 0;
		}
		if (cb != null)
		{
			cb();
		}
		yield return 0;
	}

	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		float aTime = 0;
		while (aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r,
			                         sprite.color.g,
			                         sprite.color.b, sec - aTime);
			yield return 0;
		}
		if (cb != null)
		{
			cb();
		}
		yield return 0;
	}
}
