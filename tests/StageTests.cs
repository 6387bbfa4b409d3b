/*
 * Checks the machinery the stages share, using stage one and stage ten: turning between walls,
 * close-ups, the item bar, lines and the tutorial, the menu, the clear screen and the rate banner.
 * Most asserts read Show's line, which holds active, sprite, renderer, collider and transform
 * values. Some tests restart a scene with an earlier Play's prefs text to check what was saved,
 * and compare Play.Posts counts before and after.
 */
using UnityEngine;
using Xunit;

public class StageTests
{
	[Fact]
	public void ArrowsTurnBetweenWallsAndGimmicksOpenTheirCloseUps()
	{
		Play p = new Play("st1");
		// One BtnLeft brings BG1 to (320, 480), moves BG0 to x 1280 and hides BtnLeft.
		p.Do("wait 1; tap BtnLeft");
		Assert.Contains("position=(320, 480, 0)", p.Show("BG1"));
		Assert.Contains("position=(1280, 480, 0)", p.Show("BG0"));
		Assert.Contains("active=False", p.Show("BtnLeft"));
		// Two right turns go from BG1 to BG2 and hide BtnRight.
		p.Do("tap BtnRight; tap BtnRight");
		Assert.Contains("position=(320, 480, 0)", p.Show("BG2"));
		Assert.Contains("active=False", p.Show("BtnRight"));
		p.Do("tap Gimmic_Tenkey");
		Assert.Contains("position=(320, 480, 0)", p.Show("Tenkey"));
		Assert.Contains("active=True", p.Show("BtnClose"));
		p.Do("tap BtnClose");
		// Closing moves the close-up back to (0, -2000) rather than deactivating it.
		Assert.Contains("position=(0, -2000, 0)", p.Show("Tenkey"));
		Assert.Contains("active=False", p.Show("BtnClose"));
	}

	[Fact]
	public void ItemsFillSlotsAreSelectedZoomedAndUsedUp()
	{
		Play p = new Play("st1");
		// Item0 gives no ItemGet sound until SideTabel has been tapped.
		Assert.DoesNotContain("Sound: ItemGet", p.Do("wait 1; tap Item0"));
		p.Do("tap SideTabel; tap Item0");
		Assert.Contains("active=False", p.Show("Item0"));
		// The picked item fills slot one at scale 0.86.
		Assert.Contains("sprite=pen_light renderer=True collider=True position=(0, 0, 0) rotation=0 scale=(0.86, 0.86, 1)", p.Show("UseItem1"));
		// Tapping the slot toggles its selection, first on and then off.
		Assert.Contains("sprite=item_box_on", p.Do("tap UseItem1; show UseItemBox1"));
		Assert.Contains("sprite=item_box_off", p.Do("tap UseItem1; show UseItemBox1"));
		// Zoom with nothing selected leaves pen_light at (0, -4000). Once the item is selected,
		// zoom brings it to (320, 480), and BtnClose2 sends it back.
		p.Do("tap ZoomBtn");
		Assert.Contains("position=(0, -4000, 0)", p.Show("pen_light"));
		p.Do("tap UseItem1; tap ZoomBtn");
		Assert.Contains("position=(320, 480, 0)", p.Show("pen_light"));
		p.Do("tap BtnClose2");
		Assert.Contains("position=(0, -4000, 0)", p.Show("pen_light"));
		// Using the selected pen light on TableHole empties the slot, clears the selection and
		// shows Pen.
		p.Do("tap TableHole");
		Assert.Contains("renderer=False", p.Show("UseItem1"));
		Assert.Contains("sprite=item_box_off", p.Show("UseItemBox1"));
		Assert.Contains("active=True", p.Show("Pen"));

		Play full = new Play("st10");
		// After these pickups, Item4 is refused: it stays active and no ItemGet sound plays.
		full.Do("wait 1; tap Skull; tap Item0; tap FireAlarmCover; tap Item1; " + Play.OpenSt10Box + "; tap Item3");
		Assert.DoesNotContain("Sound: ItemGet", full.Do("tap Item4"));
		Assert.Contains("Item4: active=True", full.Show("Item4"));
	}

	[Fact]
	public void APickupAfterUsedItemsLandsInTheFirstFreeSlot()
	{
		Play p = new Play("st10");
		// After the cards from slots one and two are placed, Item11 and then Item13 are picked,
		// and slot two ends up showing card_k.
		p.Do("wait 1; tap Skull; tap Item0; " + Play.OpenSt10Box + "; tap Item3; tap Item4; tap BtnClose;"
			+ " tap Gimmic_Tenkey; tap UseItem1; tap TBtn0; tap UseItem2; tap TBtn1; tap Item11; tap Item13");
		Assert.Contains("sprite=card_k renderer=True", p.Show("UseItem2"));
	}

	[Fact]
	public void LinesShowAndCloseAndTheTutorialEndsInTheFirstHelpOnce()
	{
		Play p = new Play("st1");
		// Memo shows serifu_3, and WordsClose hides WordsBg.
		p.Do("wait 1; tap Memo");
		Assert.Contains("sprite=serifu_3", p.Show("WordsText"));
		Assert.Contains("active=False", p.Do("tap WordsClose; show WordsBg"));
		// By 7 s the rate banner is gone and the tutorial starts at serifu_st01_1. WordsClose is
		// hidden, so only WordsCollider advances the lines.
		p.Do("wait 7");
		Assert.Contains("active=False", p.Show("Rate"));
		Assert.Contains("sprite=serifu_st01_1", p.Show("WordsText"));
		Assert.Contains("active=False", p.Show("WordsClose"));
		// Four taps, 0.4 s apart, reach serifu_st01_5. A fifth tap and 1 s more close the lines
		// and raise HelpPopUp with BtnMenu hidden.
		p.Do("tap WordsCollider; wait 0.4; tap WordsCollider; wait 0.4; tap WordsCollider; wait 0.4; tap WordsCollider");
		Assert.Contains("sprite=serifu_st01_5", p.Show("WordsText"));
		p.Do("wait 0.4; tap WordsCollider; wait 1");
		Assert.Contains("active=False", p.Show("WordsBg"));
		Assert.Contains("position=(320, 480, -120)", p.Show("HelpPopUp"));
		Assert.Contains("active=False", p.Show("BtnMenu"));
		// Closing help brings BtnMenu back and stores TutoRial as TrueEnd, which the restart below
		// reads.
		p.Do("tap HelpCloseBtn; wait 0.1");
		Assert.Contains("position=(320, 2000, 0)", p.Show("HelpPopUp"));
		Assert.Contains("active=True", p.Show("BtnMenu"));
		Assert.Equal("TrueEnd", PlayerPrefs.GetString("TutoRial"));

		// With the saved prefs the same taps leave help hidden, so the tutorial ends in help only
		// once.
		Play again = new Play("st1", System.IO.File.ReadAllText(p.Prefs));
		again.Do("wait 8; tap WordsCollider; wait 0.4; tap WordsCollider; wait 0.4; tap WordsCollider; wait 0.4; tap WordsCollider; wait 0.4; tap WordsCollider; wait 1");
		Assert.Contains("position=(320, 2000, 0)", again.Show("HelpPopUp"));
		Assert.Contains("active=True", again.Show("BtnMenu"));
	}

	[Fact]
	public void MenuSlidesAndItsButtonsOpenHelpHintAndLinks()
	{
		// Prefs supply the review link and MyScore 42, which appears in the share text below.
		Play p = new Play("st1", "string\tlineurl\thttp://line.example/app\nstring\treviewurl\tmarket://details?id=game\nint\tMyScore\t42\n");
		// After 0.4 s the menu sits at x 67.
		p.Do("wait 1; tap BtnMenu; wait 0.4");
		Assert.Contains("position=(67, 480, 0)", p.Show("MenuBG"));
		Assert.Contains("active=False", p.Show("BtnMenu"));
		p.Do("tap btn_help");
		Assert.Contains("position=(320, 480, -120)", p.Show("HelpPopUp"));
		p.Do("tap HelpCloseBtn; wait 0.1");
		// The hint button shows and hides a web view rather than a popup.
		Assert.Contains("WebView webViewObjectMenu: show", p.Do("tap btn_hint"));
		Assert.Contains("WebView webViewObjectMenu: hide", p.Do("tap BtnHintClose"));
		// Each link button prints an OpenURL line. The waits let each open before the next tap.
		Assert.Contains("OpenURL: http://line.me/R/msg/text/?", p.Do("tap btn_line; wait 0.4"));
		Assert.Contains("OpenURL: mailto:support@redroom-games.example?subject=", p.Do("tap Report; wait 0.4"));
		Assert.Contains("OpenURL: market://details?id=game", p.Do("tap Review; wait 0.4"));
		Assert.Contains("OpenURL: https://twitter.com/intent/tweet?&text=I+escaped+with+42+points", p.Do("tap btn_twitter; wait 0.1"));
		// MenuCloseBtn hides Menu and brings BtnMenu back after 0.4 s.
		p.Do("tap MenuCloseBtn; wait 0.4");
		Assert.Contains("active=False", p.Show("Menu"));
		Assert.Contains("active=True", p.Show("BtnMenu"));
	}

	[Fact]
	public void StageOneWrongCodeResetsAndTheRightPathClears()
	{
		Play p = new Play("st1");
		Assert.Contains("sprite=serifu_1", p.Do("wait 1; tap Door; show WordsText"));
		// 12 followed by ReturnBtn is wrong: lamp 02 and line serifu_2. After 1.1 s the lamp
		// resets and No0 is empty.
		p.Do("tap WordsClose; tap Gimmic_Tenkey; tap TBtn1; tap TBtn2; tap ReturnBtn");
		Assert.Contains("sprite=ten_key_lamp_02", p.Show("Input"));
		Assert.Contains("sprite=serifu_2", p.Show("WordsText"));
		p.Do("wait 1.1");
		Assert.Contains("sprite=ten_key_lamp_01", p.Show("Input"));
		Assert.Contains("No0: none", p.Show("No0"));
		// Tapping Switch before the pen light is in TableHole leaves Beam off; a second Switch tap
		// turns it on.
		p.Do("tap SideTabel; tap Item0; tap UseItem1; tap Switch; tap TableHole");
		Assert.Contains("active=False", p.Show("Beam"));
		Assert.Contains("active=True", p.Do("tap Switch; show Beam"));
		// Once the code is accepted, the keys lose their colliders, and ClearObj stays untappable
		// until the door is opened.
		p.Do("tap Gimmic_Tenkey; tap TBtn2; tap TBtn8; tap TBtn0; tap TBtn5; tap ReturnBtn");
		Assert.Contains("sprite=clear_lamp_02", p.Show("ClearLamp"));
		Assert.Contains("collider=False", p.Show("TBtn2"));
		Assert.Contains("collider=False", p.Show("ClearObj"));
		p.Do("tap WordsClose; tap Door; wait 0.1");
		Assert.Contains("sprite=door_02", p.Show("Door"));
		Assert.Contains("collider=True", p.Show("ClearObj"));
		Assert.Contains("Debug: セーブしちゃうぞ1", p.Do("tap ClearObj; wait 0.1"));
	}

	[Fact]
	public void ClearSavesPostsOnceShowsTheJointAndItsButtonsLeave()
	{
		// The counts are taken first because other tests' posts stay on the shared server.
		int entries = Play.Posts("charengestage=1");
		int clears = Play.Posts("clearstage=1");
		// With adEnable 1 and jointwaittime 1, the big banner line appears in the output of the
		// second after the clear.
		Play p = new Play("st1", "float\tjointwaittime\t1\nint\tadEnable\t1\n");
		p.Do(Play.SolveSt1);
		Assert.Contains("collider=False", p.Show("ClearObj"));
		Assert.Contains("Ad: nend banner AdNendBigBanner show", p.Do("wait 1; tap ClearObj; wait 0.1"));
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage1"));
		Assert.Equal(1, PlayerPrefs.GetInt("ClearStage"));
		Assert.Contains("active=True", p.Show("Joint"));
		Assert.Contains("Scene loaded: st2", p.Do("tap btn_next; wait 2.1"));

		Assert.Equal(clears + 1, Play.Posts("clearstage=1"));
		Assert.Equal(entries + 1, Play.Posts("charengestage=1"));
		// A second run with the same prefs clears again without new posts, so each stage is posted
		// once. escapewallmode 10 shows JointAct and loads a web page into the menu's web view.
		Play again = new Play("st1", System.IO.File.ReadAllText(p.Prefs) + "int\tescapewallmode\t10\n");
		string wall = again.Do(Play.SolveSt1 + "; wait 1.1; tap ClearObj; wait 0.1");
		Assert.Contains("WebView webViewObjectMenu: load http://escape-ads.example/ap_bana/escape_wall_and.php", wall);
		Assert.Contains("active=True", again.Show("JointAct"));
		Assert.Equal(clears + 1, Play.Posts("clearstage=1"));
		Assert.Equal(entries + 1, Play.Posts("charengestage=1"));
		Assert.Contains("Scene loaded: st1", again.Do("tap btn_retry; wait 2.1"));
		// Select_Btn leads to StageSelect. With ClearStage 10, Next_Secene sent to StageManager
		// loads st2 from st1.
		Assert.Contains("Scene loaded: StageSelect", new Play("st1").Do(Play.SolveSt1 + "; tap Select_Btn; wait 2.1"));
		Assert.Contains("Scene loaded: st2", new Play("st1", "int\tClearStage\t10\n").Do("wait 1; send StageManager Next_Secene; wait 3.1"));
	}

	[Theory]
	[InlineData("st2", 1, "JointAct")]
	[InlineData("st3", 1, "Joint")]
	[InlineData("st3", 2, "JointAct")]
	[InlineData("st4", 2, "Joint")]
	public void ClearScreenFollowsEscapeWallMode(string stage, int mode, string shown)
	{
		// Mode 1 shows JointAct on st2 but Joint on st3; mode 2 shows JointAct on st3 but Joint on
		// st4.
		Play p = new Play(stage, "int\tescapewallmode\t" + mode + "\n");
		p.Do("wait 1; send StageManager Save; wait 0.1");
		Assert.Contains(shown + ": active=True", p.Show(shown));
	}

	[Fact]
	public void RateBannerDrawsTheStoredRateThenFades()
	{
		// StRate1 of 0.25 draws the digits 2, 5 and 0 in RateN0 to RateN2.
		Play p = new Play("st1", "float\tStRate1\t0.25\n");
		p.Do("wait 0.1");
		Assert.Contains("sprite=r2", p.Show("RateN0"));
		Assert.Contains("sprite=r5", p.Show("RateN1"));
		Assert.Contains("sprite=r0", p.Show("RateN2"));
		Assert.Contains("sprite=1", p.Show("RateStNum1"));
		// At 2 s the banner is in view. By 7 s it is off and the tutorial's first line is up.
		p.Do("wait 2");
		Assert.Contains("position=(320, 480, -120)", p.Show("Rate"));
		p.Do("wait 5");
		Assert.Contains("active=False", p.Show("Rate"));
		Assert.Contains("sprite=serifu_st01_1", p.Show("WordsText"));
	}
}
