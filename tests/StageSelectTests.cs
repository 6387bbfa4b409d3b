/*
 * Checks the stage-select scene against prefs written before it starts. A stage's shadow lifts,
 * and its button loads it, once the string flag of the stage before it is set. Clear marks show
 * only for cleared stages. The integer ClearStage is tested through messages sent to StageManager:
 * with 3, st4 is admitted and st5 refused.
 */
using System.Linq;
using Xunit;

public class StageSelectTests
{
	[Fact]
	public void NewPlayerSeesEveryShadowAndEntersOnlyStageOne()
	{
		Play p = new Play("StageSelect");
		for (int i = 2; i <= 10; i++) Assert.Contains("active=True", p.Show("st" + i + "_shadow"));
		for (int i = 1; i <= 10; i++) Assert.Contains("renderer=False", p.Show("Clear" + i));
		Assert.DoesNotContain("Scene loaded", p.Do("tap st2_btn; wait 0.5"));
		Assert.Contains("Scene loaded: st1", p.Do("tap st1_btn; wait 0.5"));
	}

	[Fact]
	public void ClearedStageUnlocksTheNextAndShowsItsMark()
	{
		Play p = new Play("StageSelect", "string\tClearStage1\tClear\nint\tClearStage\t1\n");
		Assert.Contains("active=False", p.Show("st2_shadow"));
		Assert.Contains("active=True", p.Show("st3_shadow"));
		Assert.Contains("renderer=True", p.Show("Clear1"));
		Assert.Contains("renderer=False", p.Show("Clear2"));
		Assert.DoesNotContain("Scene loaded", p.Do("tap st3_btn; wait 0.5"));
		Assert.Contains("Scene loaded: st2", p.Do("tap st2_btn; wait 0.5"));
		// A start with empty prefs still lets btn_home load Title.
		Assert.Contains("Scene loaded: Title", new Play("StageSelect").Do("tap btn_home; wait 0.5"));

		// Eight string flags alone keep stage ten shadowed, and the ninth lifts the shadow, so
		// each shadow follows the previous stage's flag.
		string eight = string.Concat(Enumerable.Range(1, 8).Select(i => "string\tClearStage" + i + "\tClear\n"));
		Assert.Contains("active=True", new Play("StageSelect", eight).Show("st10_shadow"));
		Assert.Contains("active=False", new Play("StageSelect", eight + "string\tClearStage9\tClear\n").Show("st10_shadow"));
	}

	[Fact]
	public void GateLetsInOnlyTheStageAfterTheClearedOnes()
	{
		Play p = new Play("StageSelect", "int\tClearStage\t3\n");
		Assert.DoesNotContain("Scene loaded", p.Do("send StageManager Select_Secene st5; wait 0.5"));
		Assert.Contains("Scene loaded: st4", p.Do("send StageManager Select_Secene st4; wait 0.5"));
		// Select without a scene name reloads StageSelect.
		Assert.Contains("Scene loaded: StageSelect", new Play("StageSelect").Do("send StageManager Select; wait 0.5"));
	}
}
