// The scenes of the build list as the engine would load them: the objects each scene holds, with
// their scripts, starting states and inspector values (see Host.Make for the token form).
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Host
{
	const string Common = "SoundManager:SoundManager";

	/// <summary>
	/// Each scene is one string of tokens split by spaces, so every piece added after the first
	/// must begin with a space. Toolbars, LockBox and the output of Numbered do; Keypad does not,
	/// so it can only open a string. Toolbars, Keypad and LockBox are consts, so declaring them
	/// below this initializer is fine; as static readonly fields they could still be null when it
	/// runs.
	/// </summary>
	static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
	{
		["Title"] = "UIManager:UIManager TitleGimmic:TitleGimmic Skull=skull_x100 RedPeper0 RedPeper1 btn_start btn_select"
			+ " LoadXml:LoadXml ClearCheck:ClearCheck Ad:AdManager MoreApp AdView:AdView@320,480!c AdWindowBg@320,480" + Toolbars,
		["st1"] = Keypad + " Pen GPen Beam LightBall FirstPlayCollider TextCollider Memo TableHole Item0=pen_light!rc pen_light>GimmicItem",
		["st2"] = "Corona Item0=corona_x100 corona_x100>GimmicItem CoronaBeer>corona_x100=up_corona_beer01 CoronaCap>corona_x100"
			+ " Bubble0>corona_x100 Bubble1>corona_x100=up_corona_bubble01!r Bubble2>corona_x100!r GlassSprite GlassBeer:tk2dClippedSprite"
			+ " GBeer:tk2dClippedSprite ItemBtn!rc Item1=item_btn_5!c DummyBtn TenkeyBlk Gimmic_Phone Phone>Gimmic TenkeyDrawer>Phone Item2>TenkeyDrawer=key"
			+ " item_btn_5>GimmicItem key>GimmicItem",
		["st3"] = "Gimmic_Skull Skull>Gimmic!c" + Numbered(0, 7, "Skull{0}>Skull Parts{0}>Skull") + " Item2>Skull=up_skull_headkey!c"
			+ " Gimmic_Memo Memo>Gimmic UpMemo>Memo MemoHint>Memo Item0=glass_s2 Item1=blank_item"
			+ " glass_s2>GimmicItem up_skull_headkey>GimmicItem blank_item>GimmicItem",
		["st4"] = "Gimmic_Tenkey Tenkey>Gimmic TBtnL>Tenkey TBtnR>Tenkey GInput>Tenkey=ten_key_lamp_01 TablePlate=up_table_plate01:tk2dSpriteAnimator"
			+ " GTablePlate=up_table_plate01 Dent>Gimmic Item1=hummer UpMemo Item0=blank_item!rc hummer>GimmicItem blank_item>GimmicItem",
		["st5"] = Keypad + " PsyrenBeam FireKeyHole Gimmic_Lever!rc Gimmic_PhoneTenkey PhoneTenkey>Gimmic" + Numbered(0, 9, "PBtn{0}>PhoneTenkey!c")
			+ " AstariskBtn>PhoneTenkey!c EnterBtn>PhoneTenkey!c Phone>Gimmic TenkeyDrawer>Phone Item0>TenkeyDrawer=fire_alarm_key Item1=sho_kaki!rc"
			+ " FireAnime GFireAnime FireHint!c GSmokeAnime=smoke_01_x50 TreasureBoxLock TextCollider Gimmic_Oven Oven>Gimmic Gimmic_FireTruck FireTruck>Gimmic"
			+ " Item2=blank_item fire_alarm_key>GimmicItem sho_kaki>GimmicItem blank_item>GimmicItem",
		["st6"] = LockBox + Numbered(0, 3, "Slit{0}>TreasureBoxLock Slider{0}>TreasureBoxLock") + " Item2>TreasureBox=bus!rc Gimmic_Lever!rc"
			+ " charger_s01_x100>GimmicItem ChargerLamp>charger_s01_x100 ChargerBattery>charger_s01_x100!rc ChargerBatteryCover>charger_s01_x100"
			+ " DummyItem4>charger_s01_x100=battery1!c Gimmic_Picture Picture>Gimmic UpPic>Picture=up_pic_x50 Pic Concent>Picture!c GConcent>Picture!r"
			+ " DentCharger>Picture!rc GCharger!r bus>GimmicItem Bus0>bus Bus1>bus BusCover>bus@-10,47 BusBattery>bus!rc BusNail>bus"
			+ " UpHole HoleBus0 HoleBus1 HoleBus2 Flash Item6=key!c Item0=driver!rc Item1=battery!rc Item5=charger_s01_x100"
			+ " driver>GimmicItem battery>GimmicItem key>GimmicItem battery1>GimmicItem",
		["st7"] = "Gimmic_Tenkey Tenkey>Gimmic" + Numbered(1, 12, "TBtn{0}>Tenkey GBtn{0}") + " GInput>Tenkey=ten_key_lamp_01" + Numbered(0, 3, "Nail{0}")
			+ " GlassPlate Item0=driver!rc Item1=pepper_orange!c Item2=pepper_blue!c pepper_orange>GimmicItem pepper_blue>GimmicItem"
			+ " TreasureBoxLock TableHole Gimmic_Lever!rc driver>GimmicItem",
		["st8"] = Keypad + LockBox + " SheepSprite=up_sheep01_x50" + Numbered(0, 2, "LBtn{0}>TreasureBoxLock LNum{0}>TreasureBoxLock=0!r")
			+ " TreasureBoxSprite2>TreasureBox" + Numbered(0, 3, "Nail{0}>TreasureBox") + " Hint>Gimmic Item0=driver!rc Gimmic_Lever!rc driver>GimmicItem",
		["st9"] = "PsyrenBeam Gimmic_Lever!rc Gimmic_Tenkey Tenkey>Gimmic ReturnBtn>Tenkey" + Numbered(0, 3, "TBtn{0}>Tenkey Input{0}=ten_key_lamp_01")
			+ Numbered(0, 3, "GInput{0}>Tenkey=ten_key_lamp_01") + " GSmokeAnime=smoke_01_x50 FireAnime GFireAnime Item0=key!c Item1=sho_kaki!rc"
			+ LockBox + " TextCollider Item2>TreasureBox=blank_item!rc key>GimmicItem sho_kaki>GimmicItem blank_item>GimmicItem",
		["st10"] = LockBox + Numbered(0, 3, "LBtn{0}>TreasureBoxLock LNum{0}>TreasureBoxLock=0!r") + " Item3>TreasureBox=card_k!rc"
			+ " Item4>TreasureBox=oven_brush_x50!rc Item0=card_j!rc Item1=sho_kaki!rc Item2=card_q!rc Gimmic_Lever!rc Pic=up_pic_x50 UpPic=up_pic_x50"
			+ " Hook HookShokaki HookCollider LightCover GroundLight=window_lights01_x50 WindowLight OvenSprite Dust0 Dust1 Dust2"
			+ " Gimmic_Tenkey Tenkey>Gimmic GInput>Tenkey=ten_key_lamp_01" + Numbered(0, 11, "TBtn{0}>Tenkey")
			+ " Item11>TBtn11=card_j Item12>TBtn11=card_q Item13>TBtn11=card_k Gimmic_Memo1!rc Memo1>Gimmic TableHole"
			+ " card_j>GimmicItem card_q>GimmicItem card_k>GimmicItem sho_kaki>GimmicItem oven_brush_x50>GimmicItem",
		["TrueEnd"] = "UIManager:UIManager TrueEnd:TrueEnd StageManager:StageManager FadeAnime Logo Star ReviewPopUp@320,2000"
			+ " Review>ReviewPopUp ReviewClose>ReviewPopUp",
		["StageSelect"] = "UIManager:UIManager StageManager:StageManager+SeceneChange Ad:AdManager btn_home" + Numbered(2, 10, "st{0}_shadow")
			+ Numbered(1, 10, "Clear{0}!r") + Numbered(1, 10, "st{0}_btn:SceneButton"),
	};

	/// <summary>
	/// What every stage scene holds: the managers (the stage's own script beside GameManager), the
	/// room's shared gimmicks, the walls, words, menu, help, rate banner, clear screens, item slots
	/// and ads. The walls sit side by side; close-ups wait off screen until they are opened.
	/// </summary>
	static string Stage(string scene)
	{
		// The stage number is read after the two-character prefix. For "st10" that gives 10, so
		// GameManager gets "+St10" and, since 10 >= 5, a fourth wall BG3. A name with no number
		// after its first two characters throws FormatException.
		int n = int.Parse(scene.Substring(2));
		// The walls are 960 apart: 320, 1280, 2240 and, from stage 5, 3200. Only stage 3 gets "!c"
		// on Skull, and only stages below 5 get it on Ladder. Numbered(1, 3, ...) below makes
		// three item slots.
		return "Gimmic@0,-2000 GimmicItem@0,-4000 GameManager:GameManager+St" + n + " BtnManager:BtnManager ItemManager:ItemManager UIManager:UIManager Ad:AdManager"
			+ " StageManager:StageManager+SeceneChange FadeAnime Door=door_01 Door2=door_01 ClearObj!c KeyHole KeyHole2!r"
			+ " RedPeper0 RedPeper1 RedPeper2 BlackLight SwitchLight Switch SideTabel=side_table_01 SideTabel2!r Skull=skull_x100" + (n == 3 ? "!c" : "")
			+ " FireAlarmCover=fire_alarm_cover_01 Ladder" + (n >= 5 ? "" : "!c") + " LadderCollider ShelfT0 ShelfT1 ShelfB0 ShelfB1"
			+ " Gimmic_TreasureBox=treasurebox_01 TreasureBox>Gimmic TreasureBoxCover>TreasureBox=up_treasurebox_cover01 Lever>Gimmic"
			+ " BG0@320,480 BG1@1280,480 BG2@2240,480" + (n >= 5 ? " BG3@3200,480" : "") + " StageNum0 StageNum1"
			+ " BtnLeft BtnRight BtnClose BtnClose2 BtnCloseSecret ZoomBtn=btn_zoom_01"
			+ " LeverStick>Lever=up_lever_stick01_x100 ClearLamp=clear_lamp_01 Input=ten_key_lamp_01 TableSprite Post"
			+ " WordsBg WordsText>WordsBg WordsCollider>WordsBg WordsClose"
			+ " BtnMenu Menu MenuBG>Menu@-400,480 btn_help>MenuBG btn_hint>MenuBG btn_twitter>MenuBG btn_line>MenuBG"
			+ " Report>MenuBG Review>MenuBG MoreApp>MenuBG MenuCloseBtn>MenuBG"
			+ " HelpPopUp@320,2000 HelpCloseBtn@600,2000 BtnHintClose:AdWebViewMenu@600,900 Btnbg"
			+ " Rate@320,-480 RateFrame>Rate RateStage>Rate RPeriod>Rate RPersent>Rate" + Numbered(0, 1, "RateStNum{0}>Rate ClearedNum{0}>Rate")
			+ Numbered(0, 3, "RateN{0}>Rate")
			+ " Joint ClearNum0>Joint ClearNum1>Joint btn_next>Joint btn_retry>Joint Select_Btn>Joint"
			+ " JointAct:AdEscapeWall ClearNum2>JointAct ClearNum3>JointAct JointWebBase>JointAct@320,480 btn_next>JointAct btn_retry>JointAct Select_Btn>JointAct"
			+ Numbered(1, 3, "UseItem{0}!rc UseItemBox{0}=item_box_off")
			+ " NendAdBanner:NendAdBanner AdNendBigBanner:NendAdBanner AdNendIcon:NendAdIcon AdNendIcon2:NendAdIcon" + Toolbars
			+ " AdiconBase2@560,880 AdImobileIcon:AdImobileIcon AdImobileBanner:ImobileSdkAdPlugin AdWebViewIcon:AdWebViewIcon"
			+ " AdWebViewBanner:AdWebViewBanner EscapeIconBase@80,880 EscapeIcon:AdEscapeIcon AdEscapeBaner:AdEscapeBaner";
	}

	/// <summary>Push, toolbars, the footer web view and the i-mobile wall, on Title and the stages.</summary>
	const string Toolbars = " ANDPushNotification:ANDPushNotification ToolBarManager:ToolBarManager BottomToolbar TopToolbar FooterBannerBase"
		+ " AdBottomWebView:AdBottomWebView AdsImobile:AdsImobile";

	/// <summary>The ad components' inspector values (the ids are the stand-in SDKs' test ids).</summary>
	void AdValues()
	{
		// AdsImobile comes only with Toolbars, which Title and the stage scenes carry; TrueEnd and
		// StageSelect have none.
		AdsImobile wall = this["AdsImobile"].GetComponent<AdsImobile>();
		Set(wall, "publisherId", "1");
		Set(wall, "mediaid", "2");
		Set(wall, "spotid", "3");
		// AdView and AdWindowBg exist in Title only.
		if (made.TryGetValue("AdView", out GameObject view)) Set(view.GetComponent<AdView>(), "AdWindowBg", this["AdWindowBg"]);
		// AdImobileIcon exists in the stage scenes only. Returning here also skips the web-view
		// banner and escape icon below, which Stage adds alongside it, so Title never looks them
		// up.
		if (!made.TryGetValue("AdImobileIcon", out GameObject icon)) return;
		AdImobileIcon imobile = icon.GetComponent<AdImobileIcon>();
		imobile.publisherId = 1;
		imobile.mediaId = 2;
		imobile.spotId = 4;
		imobile.mediaIdTab = 5;
		imobile.spotIdTab = 6;
		// This must match the AdiconBase2 token in Stage.
		imobile.AdBaseObjName = "AdiconBase2";
		AdWebViewBanner banner = this["AdWebViewBanner"].GetComponent<AdWebViewBanner>();
		Set(banner, "bannersize", "SIZE_320x50");
		Set(banner, "displayposition", "Bottom_Center");
		banner.automaticDisplay = true;
		this["EscapeIcon"].GetComponent<AdEscapeIcon>().automaticDisplay = true;
	}

	/// <summary>The ten-key of stages 1, 5 and 8, with its digits' holder.</summary>
	const string Keypad = "Gimmic_Tenkey Tenkey>Gimmic TBtn0>Tenkey TBtn1>Tenkey TBtn2>Tenkey TBtn3>Tenkey TBtn4>Tenkey TBtn5>Tenkey"
		+ " TBtn6>Tenkey TBtn7>Tenkey TBtn8>Tenkey TBtn9>Tenkey ReturnBtn>Tenkey GInput>Tenkey=ten_key_lamp_01 Num>Tenkey";

	/// <summary>The treasure box's lock close-up of stages 6, 8, 9 and 10.</summary>
	const string LockBox = " Gimmic_TreasureBoxLock TreasureBoxLock>Gimmic LockBar>TreasureBoxLock LockBase>TreasureBoxLock";

	/// <summary>The stage scenes' inspector values.</summary>
	void StageValues()
	{
		// Only the stage scenes hold JointAct and its child JointWebBase.
		Set(this["JointAct"].GetComponent<AdEscapeWall>(), "webbase", this["JointWebBase"].GetComponent<tk2dSprite>());
	}

	/// <summary>
	/// Adds format for every i from "from" to "to", both ends included, each with a leading space;
	/// from &gt; to gives an empty string. Every {0} takes the same i, so Numbered(0, 1,
	/// "RateStNum{0}&gt;Rate ClearedNum{0}&gt;Rate") gives " RateStNum0&gt;Rate ClearedNum0&gt;Rate
	/// RateStNum1&gt;Rate ClearedNum1&gt;Rate".
	/// </summary>
	static string Numbered(int from, int to, string format)
	{
		string tokens = string.Empty;
		for (int i = from; i <= to; i++) tokens += " " + string.Format(format, i);
		return tokens;
	}

	/// <summary>
	/// Values are set per scene after its objects are made; a scene with no entry here gets none.
	/// </summary>
	static readonly Dictionary<string, Action<Host>> Inspector = new Dictionary<string, Action<Host>>
	{
		["st3"] = h =>
		{
			h["Parts0"].transform.localRotation = Quaternion.Euler(0, 0, 45);
			h["Parts2"].transform.localRotation = Quaternion.Euler(0, 0, -45);
		},
		["st4"] = h => h["TablePlate"].GetComponent<tk2dSpriteAnimator>().clips = new[]
		{
			Clip("TablePlateSway", true, "up_table_plate02", "up_table_plate03", "up_table_plate01:LoopSection"),
			Clip("TablePlateStop", false, "up_table_plate01"),
			Clip("TablePlate", false, "up_table_plate02", "up_table_plate04", "up_table_plate05:End"),
		},
		["StageSelect"] = h =>
		{
			// The range 1 to 10 must match the st{0}_btn tokens of StageSelect. Each button hands
			// its own scene name to StageManager's Select_Secene; st4_btn, for example, passes
			// "st4".
			for (int i = 1; i <= 10; i++) Button(h["st" + i + "_btn"], "StageManager", "Select_Secene", "st" + i);
		},
	};

	/// <summary>An animation clip of frames "sprite[:event]".</summary>
	static tk2dSpriteAnimationClip Clip(string name, bool loop, params string[] frames)
	{
		// The frame "up_table_plate01:LoopSection" gives sprite up_table_plate01 and event
		// LoopSection. Without a colon the event is empty, and anything after a second colon is
		// dropped.
		return new tk2dSpriteAnimationClip
		{
			name = name,
			loop = loop,
			frames = Array.ConvertAll(frames, f => new tk2dSpriteAnimationFrame { spriteName = f.Split(':')[0], eventInfo = f.Contains(':') ? f.Split(':')[1] : string.Empty }),
		};
	}

	/// <summary>
	/// g must carry a SceneButton, as the st{0}_btn tokens give it; otherwise GetComponent returns
	/// null and the next line throws.
	/// </summary>
	static void Button(GameObject g, string target, string message, string argument)
	{
		SceneButton button = g.GetComponent<SceneButton>();
		button.target = target;
		button.message = message;
		button.argument = argument;
	}
}
