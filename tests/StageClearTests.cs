/*
 * Plays stages two to ten from a fresh start, checking a sprite, position, collider or sound along
 * each route. A route is a chain of host commands: taps on named objects, tilts, and waits long
 * enough for timed animations to end before the next tap. ClearsTo finishes stages two to nine;
 * stage ten's clear loads TrueEnd on its own. The last test plays that ending, which stores a flag
 * in the prefs, and restarts it with them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each stage played from its start to the next scene, with a wrong answer shown on the way.</summary>
public class StageClearTests
{
	/// <summary>
	/// Each repeat starts with "; ", so the result can be appended to a command string; for example
	/// Taps("Skull7", 3) gives "; tap Skull7; tap Skull7; tap Skull7", and Substring(2) drops the
	/// leading separator when the taps come first.
	/// </summary>
	static string Taps(string name, int times) { return string.Concat(Enumerable.Repeat("; tap " + name, times)); }

	/// <summary>Plays the rest of the stage from an opened door's condition to the next scene.</summary>
	static void ClearsTo(Play p, string next)
	{
		// WordsClose dismisses the line shown when the condition was met. The door must be tapped
		// before ClearObj, which has no collider until the door is open (as the stage-one test
		// shows). The 2.1 second wait covers the scene change after btn_next.
		string end = p.Do("tap WordsClose; tap Door; wait 0.1; tap ClearObj; wait 0.1; tap btn_next; wait 2.1");
		// The door sound shows that the door opened within this call.
		Assert.Contains("Sound: door_o", end);
		Assert.Contains("Scene loaded: " + next, end);
	}

	[Fact]
	public void StageTwoShakesTheBottlePoursItAndOpensTheDrawer()
	{
		Play p = new Play("st2");
		// On a first visit the locked door gives serifu_1, the same line as in stages one and ten.
		Assert.Contains("sprite=serifu_1", p.Do("wait 1; tap Door; show WordsText"));
		// There are four left-right tilt pairs after zooming; the assert after them shows the
		// bottle sprite still at beer01.
		p.Do("tap WordsClose; tap Item0; tap UseItem1; tap GlassSprite; tap ZoomBtn" + string.Concat(Enumerable.Repeat("; tilt -1 0; tilt 1 0", 4)));
		Assert.Contains("sprite=up_corona_beer01", p.Show("CoronaBeer"));
		// tilt 0 0 levels the device before one more pair. After the glass tap, the 4.6 second
		// wait lets the change finish before the sprite is checked as beer02.
		p.Do("tilt 0 0; tilt -1 0; tilt 1 0; tap BtnClose2; tap GlassSprite; wait 4.6");
		Assert.Contains("sprite=up_corona_beer02", p.Show("CoronaBeer"));
		p.Do("tap Item1; tap UseItem1; tap DummyBtn; wait 1.1; tap Item2; tap UseItem1");
		ClearsTo(p, "st3");
	}

	[Fact]
	public void StageThreeTurnsTheSkullPartsForTheKey()
	{
		Play p = new Play("st3");
		// The memo needs 1.6 seconds after UpMemo before UpMemo2 becomes active.
		p.Do("wait 1; tap Item0; tap UseItem1; tap Gimmic_Memo; tap UpMemo; wait 1.6");
		Assert.Contains("UpMemo2: active=True", p.Show("UpMemo2"));
		// Each skull part gets its own tap count. Skull7 is left out here, so the assert can show
		// that Item2 is still untappable before the last part is turned.
		p.Do("tap WordsClose; tap Gimmic_Skull" + Taps("Skull0", 4) + Taps("Skull1", 3) + Taps("Skull2", 1) + Taps("Skull3", 3)
			+ Taps("Skull4", 4) + Taps("Skull5", 2) + Taps("Skull6", 2));
		Assert.Contains("collider=False", p.Show("Item2"));
		// Three Skull7 taps finish the pattern. Item2 can then be picked, and its line is closed
		// before it is used.
		p.Do(Taps("Skull7", 3).Substring(2) + "; tap Item2; tap WordsClose; tap UseItem1");
		ClearsTo(p, "st4");
	}

	[Fact]
	public void StageFourBreaksThePlateAndTakesTheArrowCode()
	{
		Play p = new Play("st4");
		// Four TBtnL presses are a wrong code, shown by ten_key_lamp_02. The 1.1 second wait lets
		// the lamp reset before the keypad closes.
		p.Do("wait 1; tap Gimmic_Tenkey; tap TBtnL; tap TBtnL; tap TBtnL; tap TBtnL");
		Assert.Contains("sprite=ten_key_lamp_02", p.Show("Input"));
		// Each tap on the plate is followed by a second's wait. Three of them bring it to
		// up_table_plate05 and activate Gimmic_Dent.
		p.Do("wait 1.1; tap BtnClose; tap Item1; tap UseItem1; tap TablePlate; wait 1; tap TablePlate; wait 1; tap TablePlate; wait 1");
		Assert.Contains("sprite=up_table_plate05", p.Show("GTablePlate"));
		Assert.Contains("Gimmic_Dent: active=True", p.Show("Gimmic_Dent"));
		// The arrow code L R R L lights clear_lamp_02 without ReturnBtn.
		p.Do("tap WordsClose; tap Gimmic_Tenkey; tap TBtnL; tap TBtnR; tap TBtnR; tap TBtnL");
		Assert.Contains("sprite=clear_lamp_02", p.Show("ClearLamp"));
		ClearsTo(p, "st5");
	}

	[Fact]
	public void StageFivePhonesForTheKeyPutsOutTheFireAndClimbsTheLadder()
	{
		Play p = new Play("st5");
		// Dialling 1 alone gives the serifu_2 line. The 0.2 second wait after opening the phone
		// comes before any key press.
		p.Do("wait 1; tap Gimmic_PhoneTenkey; wait 0.2; tap PBtn1; tap EnterBtn");
		Assert.Contains("sprite=serifu_2", p.Show("WordsText"));
		// 119 is accepted, and after 1.2 seconds Item0 is picked. After the fire is tapped, 2.6
		// seconds pass before FireHint is fully visible and tappable.
		p.Do("wait 1.1; tap Gimmic_PhoneTenkey; wait 0.2; tap PBtn1; tap PBtn1; tap PBtn9; tap EnterBtn; wait 1.2; tap Item0; tap UseItem1;"
			+ " tap FireAlarmCover; tap Item1; tap UseItem1; tap FireAnime; wait 2.6");
		Assert.Contains("FireHint: active=True sprite=FireHint renderer=True collider=True", p.Show("FireHint"));
		// The lever needs five seconds before the ladder tap brings BG3 to (320, 480).
		p.Do("tap WordsClose; tap Gimmic_Lever; tap LeverStick; wait 5; tap Ladder");
		Assert.Contains("position=(320, 480, 0)", p.Show("BG3"));
		// BtnCloseSecret closes the ladder view; 1396 is the code accepted on this keypad.
		p.Do("tap BtnCloseSecret; tap Gimmic_Tenkey; tap TBtn1; tap TBtn3; tap TBtn9; tap TBtn6; tap ReturnBtn");
		ClearsTo(p, "st6");
	}

	[Fact]
	public void StageSixChargesTheBatteryAndSendsTheBusUpTheHole()
	{
		Play p = new Play("st6");
		// UpHole gives serifu_st06_1 before anything has been done.
		Assert.Contains("sprite=serifu_st06_1", p.Do("wait 1; tap UpHole; show WordsText"));
		// The waits cover the pepper (1.5 s), the charger cover (0.7 s), the picture (2.5 s) and
		// the socket (0.4 s). The slit lock takes 1, 3, 2 and 3 taps on Slit0 to Slit3 and opens
		// after 1.3 s.
		p.Do("tap WordsClose; tap Item5; tap RedPeper2; wait 1.5; tap Item1; tap UseItem1; tap UseItem2; tap ZoomBtn; tap ChargerBatteryCover;"
			+ " wait 0.7; tap ChargerBattery; tap BtnClose2; tap Gimmic_Picture; tap UpPic; wait 2.5; tap Concent; wait 0.4; tap BtnClose;"
			+ " tap Gimmic_TreasureBoxLock; tap Slit0" + Taps("Slit1", 3) + Taps("Slit2", 2) + Taps("Slit3", 3) + "; wait 1.3; tap BtnClose;"
			+ " tap Item2; tap BtnLeft; tap BtnRight; tap Item3; tap UseItem2; tap ZoomBtn; tap ChargerBatteryCover; wait 0.7; tap DummyItem4");
		// After the charger steps, the second slot shows the battery1 sprite.
		Assert.Contains("sprite=battery1", p.Show("UseItem2"));
		// The bus cover is tapped, its line closed and the cover tapped again. The battery and the
		// hole follow, then 6.5 s pass before Item6 is tapped.
		p.Do("tap ShelfT0; tap Item0; tap UseItem1; tap UseItem3; tap ZoomBtn; tap BusCover; tap WordsClose; tap BusCover; tap UseItem2;"
			+ " tap BusBattery; tap UseItem3; tap UpHole; wait 6.5; tap Item6; tap UseItem1");
		ClearsTo(p, "st7");
	}

	[Fact]
	public void StageSevenUnscrewsThePlateAndSetsTheColours()
	{
		Play p = new Play("st7");
		// Only three of the four nails are taken out, yet GlassPlate already has a collider.
		p.Do("wait 1; tap Skull; tap Item0; tap UseItem1; tap GlassPlate; tap Nail0; tap Nail1; tap Nail2");
		Assert.Contains("collider=True", p.Show("GlassPlate"));
		// After the fourth nail the plate is tapped and 0.7 s pass. Selecting both items and
		// zooming shows serifu_st07_2.
		p.Do("tap Nail3; tap GlassPlate; wait 0.7; tap Item1; tap Item2; tap UseItem1; tap UseItem2; tap ZoomBtn; wait 0.1");
		Assert.Contains("sprite=serifu_st07_2", p.Show("WordsText"));
		// The tap counts per key set the colours. TBtn12 gets one press too few here, so ClearLamp
		// stays clear_lamp_01 until the next command's press.
		p.Do("tap BtnClose2; tap WordsClose; tap Gimmic_Tenkey" + Taps("TBtn1", 1) + Taps("TBtn3", 2) + Taps("TBtn6", 2) + Taps("TBtn8", 1)
			+ Taps("TBtn9", 3) + Taps("TBtn12", 2));
		Assert.Contains("sprite=clear_lamp_01", p.Show("ClearLamp"));
		p.Do("tap TBtn12");
		ClearsTo(p, "st8");
	}

	[Fact]
	public void StageEightOpensTheDialBoxAndReadsTheHint()
	{
		Play p = new Play("st8");
		// One LBtn0 press shows 0 on LNum0. With the presses below, LBtn0 gets six in all, LBtn1
		// seven and LBtn2 five.
		p.Do("wait 1; tap Skull; tap Item0; tap UseItem1; tap Gimmic_TreasureBoxLock; tap LBtn0");
		Assert.Contains("sprite=0 renderer=True", p.Show("LNum0"));
		// After 1.3 s for the box to open, the four nails and the second box sprite bring Hint to
		// (320, 480).
		p.Do(Taps("LBtn0", 5).Substring(2) + Taps("LBtn1", 7) + Taps("LBtn2", 5) + "; wait 1.3" + Taps("Nail0", 1) + Taps("Nail1", 1)
			+ Taps("Nail2", 1) + Taps("Nail3", 1) + "; tap TreasureBoxSprite2");
		Assert.Contains("position=(320, 480, 0)", p.Show("Hint"));
		// 4852 is rejected (lamp 02). After the 1.1 s reset, 4851 is accepted.
		p.Do("tap Gimmic_Tenkey; tap TBtn4; tap TBtn8; tap TBtn5; tap TBtn2; tap ReturnBtn");
		Assert.Contains("sprite=ten_key_lamp_02", p.Show("Input"));
		p.Do("wait 1.1; tap TBtn4; tap TBtn8; tap TBtn5; tap TBtn1; tap ReturnBtn");
		ClearsTo(p, "st9");
	}

	[Fact]
	public void StageNineTiltsEachKeyAndUnlocksTheBox()
	{
		Play p = new Play("st9");
		// The fire steps match stage five's, with a 2.6 s wait. The box lock opens after LockBase
		// and 1.3 s.
		p.Do("wait 1; tap FireAlarmCover; tap Item1; tap UseItem1; tap FireAnime; wait 2.6; tap WordsClose; tap Item0; tap UseItem1;"
			+ " tap Gimmic_TreasureBoxLock; tap LockBase; wait 1.3");
		Assert.Contains("position=(320, 480, 0)", p.Show("TreasureBox"));
		// Untilted presses of 0, 1, 2 and 3 are wrong. The same presses, each made under tilts
		// (1,0), (0,-1), (-1,0) and (0,1) in turn, light Input3 with ten_key_lamp_03.
		p.Do("tap BtnClose; tap Gimmic_Tenkey; tap TBtn0; tap TBtn1; tap TBtn2; tap TBtn3");
		Assert.Contains("sprite=ten_key_lamp_02", p.Show("Input0"));
		p.Do("wait 1.1; tilt 1 0; tap TBtn0; tilt 0 -1; tap TBtn1; tilt -1 0; tap TBtn2; tilt 0 1; tap TBtn3");
		Assert.Contains("sprite=ten_key_lamp_03", p.Show("Input3"));
		ClearsTo(p, "st10");
	}

	[Fact]
	public void StageTenPlacesTheCardsAndLeadsToTheEnding()
	{
		Play p = new Play("st10");
		// The first visit to the door gives serifu_1.
		Assert.Contains("sprite=serifu_1", p.Do("wait 1; tap Door; show WordsText"));
		// Hook needs ten seconds before GroundLight switches to window_lights02_x50.
		p.Do("tap WordsClose; tap Skull; tap Item0; tap FireAlarmCover; tap Item1; tap UseItem2; tap Hook; wait 10");
		Assert.Contains("sprite=window_lights02_x50", p.Show("GroundLight"));
		// OpenSt10Box is shared with StageTests. The cards are then placed by selecting a slot and
		// pressing a TBtn, and Item11 goes inactive once picked.
		p.Do(Play.OpenSt10Box + "; tap Item3; tap Item4; tap UseItem3; tap BtnClose;"
			+ " tap OvenSprite; wait 3; tap WordsClose; tap Item2; tap Gimmic_Tenkey; tap UseItem1; tap TBtn5; tap Item11");
		Assert.Contains("active=False", p.Show("Item11"));
		// Each UseItem slot is selected before its TBtn, and the last placement lights
		// clear_lamp_02.
		p.Do("tap UseItem1; tap TBtn0; tap UseItem3; tap TBtn2; tap UseItem2; tap TBtn5");
		Assert.Contains("sprite=clear_lamp_02", p.Show("ClearLamp"));
		// There is no btn_next here: 3.1 s after ClearObj the TrueEnd scene loads on its own.
		Assert.Contains("Scene loaded: TrueEnd", p.Do("tap WordsClose; tap Door; wait 0.1; tap ClearObj; wait 3.1"));
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage10"));
	}

	[Fact]
	public void EndingPostsAllAsksForAReviewOnceAndReturnsToTitle()
	{
		// Posts is counted before and after, because the server keeps requests from earlier tests.
		int all = Play.Posts("clearstage=all");
		// Prefs are given as type, key and value, separated by tabs, one entry a line. Here only
		// reviewurl is set, so there is no record of a review having been asked.
		Play p = new Play("TrueEnd", "string\treviewurl\tmarket://details?id=game\n");
		p.Do("wait 4");
		// At 4 s the popup is still off-screen at y 2000. By 7 s it is in view, and the all-stages
		// post has gone out exactly once.
		Assert.Contains("position=(320, 2000, 0)", p.Show("ReviewPopUp"));
		p.Do("wait 3");
		Assert.Contains("position=(320, 480, 0)", p.Show("ReviewPopUp"));
		Assert.Equal(all + 1, Play.Posts("clearstage=all"));
		Assert.Contains("OpenURL: market://details?id=game", p.Do("tap Review; wait 0.4"));
		Assert.Contains("Scene loaded: Title", p.Do("tap ReviewClose; wait 0.4"));

		// Restarted with the saved prefs, the popup stays hidden at 6.4 s and Title loads 0.5 s
		// later, so the review is asked only once.
		Play again = new Play("TrueEnd", System.IO.File.ReadAllText(p.Prefs));
		again.Do("wait 6.4");
		Assert.Contains("position=(320, 2000, 0)", again.Show("ReviewPopUp"));
		Assert.Contains("Scene loaded: Title", again.Do("wait 0.5"));
	}
}
