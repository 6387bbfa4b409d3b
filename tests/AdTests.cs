/*
 * Checks the game's ad handling: each test starts a Play in a scene with preference lines, drives
 * it with commands such as wait, tap, send, show, pause and resume, and looks for the lines the
 * stubs print for ads, web views and Java calls.
 */
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// Lines in the tab-separated kind, key, value form of the PlayerPrefs file: ads on, a phone
	/// rather than a tablet, and two DPI ratios.
	/// </summary>
	const string Phone = "int\tadEnable\t1\nstring\tDevice\tMobile\nfloat\tDpiRatio\t1\nfloat\tWebDpiRatio\t2\n";

	[Fact]
	public void StagesMakeTheIconAndBannerTheModesPickAndHideThemForTheHint()
	{
		Play imobile = new Play("st1", Phone + "int\tIconAdMode\t1\nint\tBannerMode\t1\n");
		Assert.Contains("Ad: i-mobile icon view 1 media 2 spot 4", imobile.Started);
		Assert.Contains("Ad: i-mobile banner AdImobileBanner create", imobile.Started);
		string hint = imobile.Do("wait 1; tap BtnMenu; wait 0.4; tap btn_hint");
		Assert.Contains("Ad: i-mobile banner AdImobileBanner hide", hint);
		Assert.Contains("WebView webViewObjectMenu: show", hint);

		Play web = new Play("st1", Phone + "int\tIconAdMode\t2\nint\tBannerMode\t2\nint\tescapeiconmode\t1\n");
		Assert.Contains("WebView webViewObjectBanner: hide", web.Do("wait 1; tap BtnMenu; wait 0.4; tap btn_hint"));
		Assert.Contains("WebView webViewObjectBanner: show", web.Do("tap BtnHintClose"));
		Assert.Contains("webViewObjectIcon: active=True", web.Show("webViewObjectIcon"));
		Assert.Contains("NendAdBanner: none", web.Show("NendAdBanner"));
		Assert.Contains("EscapeIconwebviewobject: none", web.Do("send EscapeIcon iconDestory; show EscapeIconwebviewobject"));
		// Looked up before the hint closes, so the check afterwards can see it destroyed, as
		// destroyed objects equal null.
		GameObject page = GameObject.Find("webViewObjectMenu");
		web.Do("send BtnHintClose HintShow 1");
		Assert.True(page == null);

		Play off = new Play("st1", "int\twebviewModeRate\t1\n");
		Assert.DoesNotContain("Exception", off.Do("send AdBottomWebView VisibilityOff; send AdEscapeBaner VisibilityOn"));

		Play tablet = new Play("st1", "int\tadEnable\t1\nstring\tDevice\tTablet\nint\tIconAdMode\t1\nint\tBannerMode\t1\n");
		// On a tablet the icon ad is made neither at start nor a second later.
		Assert.DoesNotContain("i-mobile icon", tablet.Started + tablet.Do("wait 1"));
		Assert.Contains("NendAdBanner: active=True", tablet.Show("NendAdBanner"));
	}

	[Fact]
	public void MoreAppOpensTheWallOfWallModeAndResumeShowsThePauseAd()
	{
		const string menu = "wait 1; tap BtnMenu; wait 0.4; tap MoreApp";
		// Without a WallMode pref, MoreApp makes the adcrops Java call, which the Java bridge stub
		// only prints.
		Assert.Contains("Java: com.app.supp.ixdara.AdcropsCustomizeDemoActivity.adcrops()", new Play("st1", Phone).Do(menu));
		Assert.Contains("Ad: i-mobile wall show 3", new Play("st1", Phone + "int\tWallMode\t1\n").Do(menu));
		Assert.Contains("GameFeatAppController.show(", new Play("st1", Phone + "int\tWallMode\t2\n").Do(menu));
		Assert.Contains("WallPlugin.showWall(", new Play("st1", Phone + "int\tWallMode\t3\n").Do(menu));
		Assert.Contains("MoreApp: active=False", new Play("st1").Do("wait 1; tap BtnMenu; wait 0.4; show MoreApp"));

		Play p = new Play("st1", Phone + "string\tonPauseAdmode\timobile\n");
		// The pause ad appears on resume, not when the app pauses.
		Assert.DoesNotContain("wall show", p.Do("pause"));
		Assert.Contains("Ad: i-mobile wall show 3", p.Do("resume"));
		Assert.Contains("goodadunity.goodadon(", new Play("st1", Phone + "string\tonPauseAdmode\tgood\n").Do("pause; resume"));
	}

	[Fact]
	public void FullWindowAdClosesOnATapOnlyAfterTwoSeconds()
	{
		Play p = new Play("Title");
		// A tap at 1 s is ignored; one at 2.1 s, past the two-second limit, closes the ad.
		Assert.DoesNotContain("webViewObjectAdView: hide", p.Do("wait 1; tap AdView"));
		string closed = p.Do("wait 1.1; tap AdView");
		Assert.Contains("WebView webViewObjectAdView: hide", closed);
		Assert.Contains("position=(1500, 480, -300)", p.Show("AdWindowBg"));
	}

	[Fact]
	public void PushRegistersAtStart()
	{
		Assert.Contains("Push: register jp.dorlero.redroom", new Play("Title").Started);
	}

	[Fact]
	public void ToolbarsSitAboveTheFooterBannerOnlyWithAds()
	{
		Assert.Contains("position=(0, 3, 0)", new Play("Title", "int\tToolPos\t3\nfloat\tWebDpiRatio\t2\n").Show("BottomToolbar"));
		Play ads = new Play("st1", "int\tadEnable\t1\nint\tToolPos\t3\nfloat\tWebDpiRatio\t2\n");
		// With adEnable the bottom toolbar rises by 200, from y 3 to 203.
		Assert.Contains("position=(0, 203, 0)", ads.Show("BottomToolbar"));
		Assert.Contains("position=(0, 960, 0)", ads.Show("TopToolbar"));
		Assert.Contains("position=(320, 0, 0)", ads.Show("FooterBannerBase"));
	}
}
