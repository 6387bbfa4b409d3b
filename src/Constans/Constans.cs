/*
 * Holds shared constants and one piece of shared state: the static current-wall index in Stage,
 * which BtnManager sets and reads while moving between walls. Bg0 to Bg3 index the four
 * backgrounds, so MaxStNum is one past the last. Number gives single-bit flags, from BTN0 = 1 to
 * BTN9 = 512, which combine with bitwise or.
 */
using UnityEngine;

namespace Constans
{
	//ステージ
	public class Stage
	{
		public const int Bg0 = 0;
		public const int Bg1 = 1;
		public const int Bg2 = 2;
		public const int Bg3 = 3;
		public const int MaxStNum = 4;	//ステージの個数
		public const int MaxBtNum = 5;	//ボタンの数
		public const int MaxItemNum = 3;	//アイテムの数

		public const string KeyLock = "KeyLock";

		/// <summary>
		/// Static, so every reader shares one value. It keeps that value across scene loads until
		/// set again, and BtnManager resets it to Bg0 when it starts.
		/// </summary>
		private static int stage_state;	//ステージ
		public static void SetStageState( int arg_stage_state ) {
			stage_state = arg_stage_state;
		}
		public static int GetStageState() {
			return stage_state;
		}
		
	}

	public class Number
	{
		public const int BTN0 = 1 << 0;
		public const int BTN1 = 1 << 1;
		public const int BTN2 = 1 << 2;
		public const int BTN3 = 1 << 3;
		public const int BTN4 = 1 << 4;
		public const int BTN5 = 1 << 5;
		public const int BTN6 = 1 << 6;
		public const int BTN7 = 1 << 7;
		public const int BTN8 = 1 << 8;
		public const int BTN9 = 1 << 9;
		
	}
	
	//アプリ
	public class APPLI
	{
		public const string BASEURL = "http://escape-ads.example/redroom/";
		public const string ESCAPEURL = "http://escape-ads.example/ap_bana/escape_bana_a.php?";
		public const string ESCAPEICONURL = "http://escape-ads.example/ap_bana/escape_icon_a.php?";
		public const string ESCAPECLEARURL = "http://escape-ads.example/redroom/clearcheck.php";
		public const string ESCAPEINSTALLURL = "http://escape-ads.example/redroom/clearcheck_total.php";
		public const string VERSION = "104";
		public const string OS = "os=android";	//or os%3Dandroid
		public const string AID = "aid=10105";
		public const string NAME = "REDROOM";
		public const int MaxStageNum = 10;
	}
}
