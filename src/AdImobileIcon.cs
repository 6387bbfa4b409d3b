using UnityEngine;
using System.Diagnostics;
using System.Xml.XPath;
using System.Text;

    public class AdImobileIcon : MonoBehaviour
    {

        public int adViewAndroidId;
        public int adViewIosId;

        GameObject Adobject;
        int iconsize;
        int Dpi;
        float IconRatio;
        bool Tablet;



        public int publisherId;

        public int mediaId;
        public int spotId;

        public int mediaIdTab;
        public int spotIdTab;

        public string AdBaseObjName;

        int left;
        int top;
        int right;
        int bottom;
        int width;
        int height;

        void Awake(){
        }
        
        public void ImobileIconOn()
        {

            IconRatio = PlayerPrefs.GetFloat("DpiRatio");

            if (PlayerPrefs.GetString("Device") == "Tablet")
            {
                mediaId = mediaIdTab;
                spotId = spotIdTab;
            }

            Adobject = GameObject.Find(AdBaseObjName);

            left = (int)(Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.min.x, 0, 0)).x * IconRatio);
            top = (int)(Camera.main.WorldToScreenPoint(new Vector3(0, Adobject.renderer.bounds.max.y, 0)).y * IconRatio);

            right = (int)(Camera.main.WorldToScreenPoint(new Vector3(Adobject.renderer.bounds.max.x, 0, 0)).x * IconRatio);
            bottom = (int)(Camera.main.WorldToScreenPoint(new Vector3(0, Adobject.renderer.bounds.min.y, 0)).y * IconRatio);

            top = (int)(Screen.height * IconRatio - top);

            iconsize = right - left;

            UnityEngine.Debug.Log("dev__imobileiconsize" + iconsize);

            
            iMobileIconParams_Android iMobileIcon = new iMobileIconParams_Android();
            iMobileIcon.iconNumber = 1;  //表示されるアイコンの数
            iMobileIcon.iconSize = iconsize; //アイコンのサイズ
            iMobileIcon.iconGravity = "CENTER"; //アイコンの配置位置
            iMobileIcon.iconSpaceMargin = -20; //アイコンの間隔
            iMobileIcon.iconMarginLeft = -17; //配置位置左揃えよりどのくらい右にずらすか
            iMobileIcon.iconMarginTop = 0; //配置位置上揃えよりどのくらい下にずらすか
            iMobileIcon.iconMarginRight = 0; //配置位置右揃えよりどのくらい左にずらすか
            iMobileIcon.iconMarginBottom = 0; //配置位置下揃えよりどのくらい上にずらすか
            iMobileIcon.iconJustify = false; //アイコンの配置を点対称にするか
            iMobileIcon.iconTitleEnable = false; //アイコンのタイトルを表示するか
            adViewAndroidId = iMobile.createIMobileAdIconView_Android(mediaId, spotId, left, top, iconsize, iconsize, iMobileIcon);


            UnityEngine.Debug.Log("dev__adViewAndroidId" + adViewAndroidId);
            
            #if UNITY_ANDROID
                iMobile.showIMobileAdView(adViewAndroidId);
            #elif UNITY_IPHONE
                adViewIosId = iMobile.createIMobileAdIconView_iOS(mediaId, spotId, left, top, iconsize, iconsize);
                iMobile.showIMobileAdView(adViewIosId);
            #endif
        }



        public void Show()
        {
            #if UNITY_IPHONE
                iMobile.showIMobileAdView(adViewIosId);
            #else
                iMobile.showIMobileAdView(adViewAndroidId);
            #endif
        }
        public void Hide()
        {
            #if UNITY_IPHONE
                iMobile.hideIMobileAdView(adViewIosId);
            #else
                iMobile.hideIMobileAdView(adViewAndroidId);
            #endif
        }

    }
