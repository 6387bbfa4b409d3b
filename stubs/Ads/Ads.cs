// Stand-ins for the ad, web-view and push SDKs (nend, i-mobile, WebViewObject,
// InstallCheckPlugin, ANDROIDPushNotificationObject): they print what they are asked and fetch
// nothing.
using System;
using UnityEngine;

public class NendAdIcon : MonoBehaviour
{
	public void Show() { Engine.Print("Ad: nend icon " + name + " show"); }
	public void Hide() { Engine.Print("Ad: nend icon " + name + " hide"); }
}

public class NendAdBanner : MonoBehaviour
{
	public void Show() { Engine.Print("Ad: nend banner " + name + " show"); }
	public void Hide() { Engine.Print("Ad: nend banner " + name + " hide"); }
}

public class ImobileSdkAdPlugin : MonoBehaviour
{
	public void ImobileBannerCreate() { Engine.Print("Ad: i-mobile banner " + name + " create"); }
	public void SetVisibility(bool visible) { Engine.Print("Ad: i-mobile banner " + name + (visible ? " show" : " hide")); }
}

public class iMobileIconParams_Android
{
	public int iconNumber, iconSize, iconSpaceMargin, iconMarginLeft, iconMarginTop, iconMarginRight, iconMarginBottom;
	public string iconGravity;
	public bool iconJustify, iconTitleEnable;
}

public static class iMobile
{
	static int views;

	public static int createIMobileAdIconView_Android(int mediaId, int spotId, int left, int top, int width, int height, iMobileIconParams_Android icon)
	{
		Engine.Print("Ad: i-mobile icon view " + (++views) + " media " + mediaId + " spot " + spotId + " at " + left + "," + top + " size " + width + "x" + height);
		return views;
	}
	public static void showIMobileAdView(int id) { Engine.Print("Ad: i-mobile view " + id + " show"); }
	public static void hideIMobileAdView(int id) { Engine.Print("Ad: i-mobile view " + id + " hide"); }
}

public static class IMobileSdkAdsUnityPlugin
{
	public static void addObserver(string gameObjectName) { Engine.Print("Ad: i-mobile wall observer " + gameObjectName); }
	public static void register(string publisherId, string mediaId, string spotId) { Engine.Print("Ad: i-mobile wall register " + publisherId + " " + mediaId + " " + spotId); }
	public static void start(string spotId) { Engine.Print("Ad: i-mobile wall start " + spotId); }
	public static void show(string spotId) { Engine.Print("Ad: i-mobile wall show " + spotId); }
}

public class WebViewObject : MonoBehaviour
{
	/// <summary>
	/// The callback is never called here, whereas the real WebViewObject calls it with the messages
	/// the page sends.
	/// </summary>
	public void Init(Action<string> cb) { Engine.Print("WebView " + name + ": init"); }
	public void LoadURL(string url) { Engine.Print("WebView " + name + ": load " + url); }
	public void LoadURLWithData(string url) { LoadURL(url); }
	public void SetMargins(int left, int top, int right, int bottom)
	{
		Engine.Print("WebView " + name + ": margins " + left + "," + top + "," + right + "," + bottom);
	}
	public void SetVisibility(bool visible) { Engine.Print("WebView " + name + (visible ? ": show" : ": hide")); }
}

public class InstallCheckPlugin
{
}

public class ANDROIDPushNotificationObject : MonoBehaviour
{
	public void InitGCM(string package, string senderId, string apiKey)
	{
		Engine.Print("Push: register " + package + " sender " + senderId);
	}
}
