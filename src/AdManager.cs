/*
 * Central switch for the game's ads. It finds ad components by object name, picks the icon and
 * footer banner from PlayerPrefs, and hides or restores them around pop-ups and screen changes.
 * Awake gathers references and, outside Title and StageSelect, runs IconController and then
 * BannerController; Start hides MoreApp when ads are off. A finished tap on the MoreApp collider
 * opens one of four offer walls chosen by WallMode, and resuming the app may show an interstitial
 * chosen by onPauseAdmode. Every show and hide branches on BannerMode, so it must not change
 * between a hide and its matching show.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Xml.XPath;
using System.Text;

public class AdManager : MonoBehaviour {

    AndroidJavaClass plugin;
    bool BB;

    //object
    GameObject TargetIconBase;

    GameObject UpScreenCloseBtn;

    /// AD Object
    //webview
    AdWebViewIcon adwebviewicon;

    //nend

    NendAdIcon nendadicon;
    /// <summary>
    /// Toggled by IconHide, IconShow and BigBannerShow. Its object is destroyed when IconController
    /// takes mode 1 on a Mobile device.
    /// </summary>
    NendAdIcon nendadicon2;

    NendAdBanner nendadbanner;
    /// <summary>
    /// Only assigned in scenes whose names begin with st; BigBannerShow calls it.
    /// </summary>
    NendAdBanner nendadbigbanner;

    //Imobile
    AdImobileIcon adimobileicon;
    ImobileSdkAdPlugin imobileadbanner;

    //webview
    AdWebViewBanner AdWebViewBanner;

    AdsImobile imobilewall;

    AdEscapeIcon escapeicon;
    

    void Awake(){

        // Every IconController branch except mode 0 writes a tag on this object, so those modes
        // need it in the scene.
        if (GameObject.Find("AdiconBase2")) { TargetIconBase = GameObject.Find("AdiconBase2"); }

        //iMobile
        if (GameObject.Find("AdImobileIcon")) { adimobileicon = GameObject.Find("AdImobileIcon").GetComponent<AdImobileIcon>(); }

        //webview
        if (GameObject.Find("AdWebViewIcon")) { adwebviewicon = GameObject.Find("AdWebViewIcon").GetComponent<AdWebViewIcon>(); }

        //nend
        if (GameObject.Find("AdNendIcon")) { nendadicon = GameObject.Find("AdNendIcon").GetComponent<NendAdIcon>(); }
        if (GameObject.Find("AdNendIcon2")) { nendadicon2 = GameObject.Find("AdNendIcon2").GetComponent<NendAdIcon>(); }

        if (GameObject.Find("NendAdBanner")) { nendadbanner = GameObject.Find("NendAdBanner").GetComponent<NendAdBanner>(); }

        //iMobile
        if (GameObject.Find("AdImobileBanner")) { imobileadbanner = GameObject.Find("AdImobileBanner").GetComponent<ImobileSdkAdPlugin>(); }

        //WebView
        if (GameObject.Find("AdWebViewBanner")) { AdWebViewBanner = GameObject.Find("AdWebViewBanner").GetComponent<AdWebViewBanner>(); }

        // A scene whose name starts with st must contain AdNendBigBanner, because unlike the
        // lookups above this one is not checked first.
        if (Application.loadedLevelName.Substring(0, 2) == "st") {

          nendadbigbanner=  GameObject.Find("AdNendBigBanner").GetComponent<NendAdBanner>();
            
        }


        //wall
        if (GameObject.Find("AdsImobile")) { imobilewall = GameObject.Find("AdsImobile").GetComponent<AdsImobile>(); }
        

        //BannerController
        if (Application.loadedLevelName == "Title" || Application.loadedLevelName == "StageSelect") { }
        else
        {
            //AdIcon
            IconController();

            //バナー表示/非表示
            BannerController();
            
        }

    }

	// Use this for initialization
	void Start () {
        
        // Find does not return inactive objects, and an inactive collider cannot be hit, so once
        // this runs Update can no longer reach MoreApp.
        if (PlayerPrefs.GetInt("adEnable") == 0) { if (GameObject.Find("MoreApp")) { GameObject.Find("MoreApp").SetActive(false); } }

        plugin = new AndroidJavaClass("com.app.supp.ixdara.AdcropsCustomizeDemoActivity");

	}
	
	void Update () {


        // Only the first touch is checked, and only when it ends, so each tap casts one ray.
        if (Input.touchCount != 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                //tapされた位置からRayを飛ばす
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;

                // Dispatch goes by the name of the nearest hit object, so renaming MoreApp in the
                // scene stops the button from working.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    //Collider名から判定 
                    switch (hit.transform.name)
                    {
                        //MoreApp
                        case "MoreApp":
                            UnityEngine.Debug.Log("MoreApp == ON");
                            MoreApp();
                            break;

                        default:
                            break;
                    }


                }
            }
        }

	}

    /// <summary>
    /// Unity calls this on both pause and resume. Only a resume (Pause false) with adEnable at 1
    /// shows anything.
    /// </summary>
    void OnApplicationPause(bool Pause)
    {

        if (PlayerPrefs.GetInt("adEnable") == 1) { 

                if (!Pause)
                {
                    // With good, a static Java method is called with the current Unity activity.
                    // With imobile, Disp is sent to AdsImobile if that object exists. Any other
                    // value shows nothing.
                    switch (PlayerPrefs.GetString("onPauseAdmode"))
                    {
                        case "good":
                            AndroidJavaClass goodad = new AndroidJavaClass("jp.actkey.goodad.goodadunity");
                            AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                            goodad.CallStatic("goodadon", activity);
                            break;

                        case "imobile":
                            if (GameObject.Find("AdsImobile")) { GameObject.Find("AdsImobile").SendMessage("Disp"); }
                            break;

                        default:
                            break;

                    }
                }
            }
    }

    public void MoreApp()
    {

        // WallMode 0 to 3 chooses the wall; other values do nothing. Mode 1 needs an AdsImobile
        // object, because here it is not checked before use.
        switch (PlayerPrefs.GetInt("WallMode"))
        {
            case 0:

                AndroidJavaClass jc = new AndroidJavaClass("com.app.supp.ixdara.AdcropsCustomizeDemoActivity");
                jc.CallStatic("adcrops");

                break;

            case 1:

                GameObject.Find("AdsImobile").SendMessage("Disp");

                break;

            case 2:

                // Modes 2 and 3 pass the activity read from UnityPlayer.currentActivity to a
                // static Java method.
                AndroidJavaClass gamefeat = new AndroidJavaClass("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
                AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                gamefeat.CallStatic("show", activity);
                
                break;

            case 3:

                AndroidJavaClass amoad = new AndroidJavaClass("com.amoad.amoadsdk.unity.WallPlugin");
                AndroidJavaClass unityClass2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity2 = unityClass2.GetStatic<AndroidJavaObject>("currentActivity");
                amoad.CallStatic("showWall", activity2);

                break;
        }






    }


    void IconController()
    {

        // Devices other than Mobile keep ModeSelect at 0, so no icon change is made for them.
        int ModeSelect = 0;

        if (PlayerPrefs.GetString("Device") == "Mobile")
        {
            ModeSelect = PlayerPrefs.GetInt("IconAdMode");
        }


        // Mode 0 leaves the scene's icons as placed; unknown values only tag the base as AdIcon2.
        switch (ModeSelect)
        {
            case 0:

                break;


            case 1:

                if (PlayerPrefs.GetString("Device") == "Mobile")
                {
                    // The second icon is removed and the base is tagged so the iMobile icon takes
                    // that slot.
                    Destroy(GameObject.Find("AdNendIcon2"));
                    TargetIconBase.tag = "imobicon";
                    adimobileicon.ImobileIconOn();
                }

                break;

            //webview
            case 2:
                TargetIconBase.tag = "webicon";
                adwebviewicon.WebIconDisp();
                break;

            case 3:

                // The integer Range excludes its maximum, so randomDisp is 0, 1 or 2, each equally
                // likely.
                int randomDisp = UnityEngine.Random.Range(0, 3);

                switch (randomDisp)
                {
                    //nend
                    case 0:
                        // This branch only tags the base; the icons already in the scene stay as
                        // they are.
                        TargetIconBase.tag = "AdIcon2";
                        break;

                    //Imobile
                    case 1:

                        TargetIconBase.tag = "imobicon";
                        adimobileicon.ImobileIconOn();

                        break;

                    //webview
                    case 2:

                        TargetIconBase.tag = "webicon";
                        adwebviewicon.WebIconDisp();

                        break;
                }

                break;


            default:
                TargetIconBase.tag = "AdIcon2";
                break;
        }
    }

    public void BannerController()
    {
        // This lookup is not checked, so every scene that reaches BannerController needs a
        // NendAdBanner object.
        nendadbanner = GameObject.Find("NendAdBanner").GetComponent<NendAdBanner>();

        // Mode 0 keeps the placed banner. Mode 1 swaps in the iMobile banner, and only on Mobile
        // devices. Mode 2 swaps in a web view footer measured from FooterBannerBase.
        switch (PlayerPrefs.GetInt("BannerMode"))
        {

            case 0:

                break;

            case 1:

                // On devices other than Mobile, mode 1 leaves the existing banner in place.
                if (PlayerPrefs.GetString("Device") == "Mobile")
                {
                    Destroy(GameObject.Find("NendAdBanner"));
                    imobileadbanner.ImobileBannerCreate();
                }

                break;

            case 2:

                Destroy(GameObject.Find("NendAdBanner"));

                AdWebViewBanner = GameObject.Find("AdWebViewBanner").GetComponent<AdWebViewBanner>();
                // FooterBannerBase names the sprite that WebViewBannerDisp measures for size and
                // position.
                AdWebViewBanner.WebViewBannerDisp("FooterBannerBase");

                break;

            default:
                break;

        }
    }

    //=========================================
    //
    //	twitter関連
    //

    /// <summary>
    /// twitter表示
    /// </summary>
    public void TwitterPopUp()
    {
        UnityEngine.Debug.Log("TwitterPopUp");

        // Hides whichever banner BannerMode chose; TwitterPopUpClose reverses it through the same
        // branches.
        if (PlayerPrefs.GetInt("BannerMode") == 0)
        {
            nendadbanner.Hide();
        }
        else if (PlayerPrefs.GetInt("BannerMode") == 1)
        {
            imobileadbanner.SetVisibility(false);
        }
        else if (PlayerPrefs.GetInt("BannerMode") == 2)
        {
            AdWebViewBanner.VisibilityOff();
        }
    }

    public void TwitterPopUpClose()
    {
        UnityEngine.Debug.Log("TwitterPopUpClose");

        if (PlayerPrefs.GetInt("BannerMode") == 0)
        {
            nendadbanner.Show();
        }
        else if (PlayerPrefs.GetInt("BannerMode") == 1)
        {
            imobileadbanner.SetVisibility(true);
        }
        else if (PlayerPrefs.GetInt("BannerMode") == 2)
        {
            AdWebViewBanner.VisibilityOn();
        }
    }

    //=========================================
    //
    //	ゲーム中のスクロール関連
    //

    /// さらに上に行くとき
    public void ScreenUp()
    {

        // Only logs; no ad is shown or hidden.
        UnityEngine.Debug.Log("ScreenUp");

    }

    /// さらに下に行くとき
    public void ScreenDown()
    {
        UnityEngine.Debug.Log("ScreenDown");

    }

    public void SceanMove()
    {
        UnityEngine.Debug.Log("SceanMove");
    }


    //=========================================
    //
    //	Home画面から各画面へ移動時
    //    

    /// <summary>
    /// バナー、アイコン表示をやめます。
    /// </summary>
    public void IconHide()
    {

        if (PlayerPrefs.GetInt("adEnable") == 1)
        {
            // Unlike TwitterPopUp, this also hides the second icon, and it does nothing when
            // adEnable is not 1.
            nendadicon2.Hide();

            if (PlayerPrefs.GetInt("BannerMode") == 0)
            {
                nendadbanner.Hide();
            }
            //iMobile
            else if (PlayerPrefs.GetInt("BannerMode") == 1)
            {
                imobileadbanner.SetVisibility(false);
            }
            //webview
            else if (PlayerPrefs.GetInt("BannerMode") == 2)
            {
                AdWebViewBanner.VisibilityOff();
            }

        }

    }

    /// <summary>
    /// バナー、アイコンを表示します。
    /// </summary>
    public void IconShow()
    {
        if (PlayerPrefs.GetInt("adEnable") == 1)
        {
            // Restores the same icon and banner that IconHide hid, using the same BannerMode test.
            nendadicon2.Show();

            if (PlayerPrefs.GetInt("BannerMode") == 0)
            {
                nendadbanner.Show();
            }
            //iMobile
            else if (PlayerPrefs.GetInt("BannerMode") == 1)
            {
                imobileadbanner.SetVisibility(true);
            }
            //webview
            else if (PlayerPrefs.GetInt("BannerMode") == 2)
            {
                AdWebViewBanner.VisibilityOn();
            }


        }
    }
    /// <summary>
    /// おっきなバナー
    /// </summary>
    public void BigBannerShow()
    {
        if (PlayerPrefs.GetInt("adEnable") == 1)
        {

            // The icon and footer are hidden first, so only the big banner remains. IconShow
            // brings them back but does not hide the big banner.
            nendadicon2.Hide();

            if (PlayerPrefs.GetInt("BannerMode") == 0)
            {
                nendadbanner.Hide();
            }
            //iMobile
            else if (PlayerPrefs.GetInt("BannerMode") == 1)
            {
                imobileadbanner.SetVisibility(false);
            }

            //webview
            else if (PlayerPrefs.GetInt("BannerMode") == 2)
            {
                AdWebViewBanner.VisibilityOff();
            }

            // The big banner needs a scene whose name starts with "st".
            nendadbigbanner.Show();
        }
    }

    public void IconDestroy()
    {
        // Only logs; no icon is removed.
        UnityEngine.Debug.Log("IconDestroy");
    }



}
