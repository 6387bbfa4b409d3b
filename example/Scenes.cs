// The scenes of the build list as the engine would load them: the objects each scene holds, with
// their scripts, starting states and inspector values (see Host.Make for the token form).
using System;
using System.Collections.Generic;

public partial class Host
{
	const string Common = "SoundManager:SoundManager";

	static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
	{
		["Title"] = "UIManager:UIManager TitleGimmic:TitleGimmic Skull=skull_x100 RedPeper0 RedPeper1 btn_start btn_select"
			+ " LoadXml:LoadXml ClearCheck:ClearCheck Ad:AdManager ANDPushNotification:ANDPushNotification",
	};

	static readonly Dictionary<string, Action<Host>> Inspector = new Dictionary<string, Action<Host>>
	{
	};
}
