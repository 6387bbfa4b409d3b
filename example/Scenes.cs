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
		["StageSelect"] = "UIManager:UIManager StageManager:StageManager+SeceneChange Ad:AdManager btn_home" + Numbered(2, 10, "st{0}_shadow")
			+ Numbered(1, 10, "Clear{0}!r") + Numbered(1, 10, "st{0}_btn:SceneButton"),
	};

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
