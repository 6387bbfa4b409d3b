// The scenes of the build list as the engine would load them: the objects each scene holds, with
// their scripts, starting states and inspector values (see Host.Make for the token form).
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Host
{
	const string Common = "SoundManager:SoundManager";

	static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
	{
		["Title"] = "UIManager:UIManager TitleGimmic:TitleGimmic Skull=skull_x100 RedPeper0 RedPeper1 btn_start btn_select"
			+ " LoadXml:LoadXml ClearCheck:ClearCheck Ad:AdManager ANDPushNotification:ANDPushNotification",
		["st1"] = "Pen GPen Beam LightBall Gimmic_Tenkey Tenkey>Gimmic" + Numbered(0, 9, "TBtn{0}>Tenkey") + " ReturnBtn>Tenkey"
			+ " GInput>Tenkey=ten_key_lamp_01 Num>Tenkey Input=ten_key_lamp_01 ClearLamp=clear_lamp_01 FirstPlayCollider TextCollider"
			+ " Memo Post TableHole Item0=pen_light!rc pen_light>GimmicItem",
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
		int n = int.Parse(scene.Substring(2));
		return "GameManager:GameManager+St" + n + " BtnManager:BtnManager ItemManager:ItemManager UIManager:UIManager Ad:AdManager"
			+ " StageManager:StageManager+SeceneChange FadeAnime Door=door_01 Door2=door_01 ClearObj!c KeyHole KeyHole2!r"
			+ " RedPeper0 RedPeper1 RedPeper2 BlackLight SwitchLight Switch SideTabel=side_table_01 SideTabel2!r Skull=skull_x100"
			+ " FireAlarmCover=fire_alarm_cover_01 LeverStick=up_lever_stick01_x100 Ladder LadderCollider ShelfT0 ShelfT1 ShelfB0 ShelfB1"
			+ " TreasureBoxCover=up_treasurebox_cover01 Gimmic_TreasureBox=treasurebox_01"
			+ " BG0@320,480 BG1@1280,480 BG2@2240,480" + (n >= 5 ? " BG3@3200,480" : "") + " StageNum0 StageNum1"
			+ " BtnLeft BtnRight BtnClose BtnClose2 BtnCloseSecret ZoomBtn=btn_zoom_01 Gimmic@0,-2000 GimmicItem@0,-4000"
			+ " WordsBg WordsText>WordsBg WordsCollider>WordsBg WordsClose"
			+ " BtnMenu Menu MenuBG>Menu@-400,480 btn_help>MenuBG btn_hint>MenuBG btn_twitter>MenuBG btn_line>MenuBG"
			+ " Report>MenuBG Review>MenuBG MoreApp>MenuBG MenuCloseBtn>MenuBG"
			+ " HelpPopUp@320,2000 HelpCloseBtn@600,2000 BtnHintClose:AdWebViewMenu@600,900 Btnbg"
			+ " Rate@320,-480 RateFrame>Rate RateStage>Rate RPeriod>Rate RPersent>Rate" + Numbered(0, 1, "RateStNum{0}>Rate ClearedNum{0}>Rate")
			+ Numbered(0, 3, "RateN{0}>Rate")
			+ " Joint ClearNum0>Joint ClearNum1>Joint btn_next>Joint btn_retry>Joint Select_Btn>Joint"
			+ " JointAct:AdEscapeWall ClearNum2>JointAct ClearNum3>JointAct JointWebBase>JointAct btn_next>JointAct btn_retry>JointAct Select_Btn>JointAct"
			+ Numbered(1, 3, "UseItem{0}!rc UseItemBox{0}=item_box_off")
			+ " NendAdBanner:NendAdBanner AdNendBigBanner:NendAdBanner AdNendIcon:NendAdIcon AdNendIcon2:NendAdIcon";
	}

	/// <summary>The stage scenes' inspector values.</summary>
	void StageValues()
	{
		Set(this["JointAct"].GetComponent<AdEscapeWall>(), "webbase", this["JointWebBase"].GetComponent<tk2dSprite>());
	}

	static string Numbered(int from, int to, string format)
	{
		string tokens = string.Empty;
		for (int i = from; i <= to; i++) tokens += " " + string.Format(format, i);
		return tokens;
	}

	static readonly Dictionary<string, Action<Host>> Inspector = new Dictionary<string, Action<Host>>
	{
		["StageSelect"] = h =>
		{
			for (int i = 1; i <= 10; i++) Button(h["st" + i + "_btn"], "StageManager", "Select_Secene", "st" + i);
		},
	};

	static void Button(GameObject g, string target, string message, string argument)
	{
		SceneButton button = g.GetComponent<SceneButton>();
		button.target = target;
		button.message = message;
		button.argument = argument;
	}
}
