/*
 * Checks the title scene's taps, and the SoundManager through messages and its public members. The
 * sound test reads the private se_source array by reflection to see that muting sets each source's
 * volume to zero.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleGimmicksAndButtonsWork()
	{
		Play p = new Play("Title");
		Assert.Contains("sprite=skull_02_x100", p.Do("tap Skull; show Skull"));
		Assert.Contains("sprite=skull_x100", p.Do("tap Skull; show Skull"));
		// After 0.3 s the pepper is still turning with its collider off. After 1 s more it is back
		// at rotation 0 and tappable. The space after 0 keeps a fractional angle from matching.
		string wobble = p.Do("tap RedPeper0; wait 0.3; show RedPeper0");
		Assert.Contains("collider=False", wobble);
		Assert.DoesNotContain("rotation=0 ", wobble);
		string back = p.Do("tap RedPeper0; wait 1; show RedPeper0");
		Assert.Contains("rotation=0 ", back);
		Assert.Contains("collider=True", back);
		Assert.Equal(1, Play.Count(p.Do("tap btn_start; wait 0.5"), "Scene loaded: st1"));

		Play select = new Play("Title");
		// A double tap loads StageSelect and plays Btn once.
		string taps = select.Do("tap btn_select; tap btn_select; wait 0.5");
		Assert.Equal(1, Play.Count(taps, "Scene loaded: StageSelect"));
		Assert.Equal(1, Play.Count(taps, "Sound: Btn"));
	}

	[Fact]
	public void SoundRestartsTheSameEffectAndHonoursMutePauseAndStop()
	{
		Play p = new Play("Title");
		// Seven plays of the same effect each print a line, and none reports Not Found.
		string same = p.Do(string.Join(";", Enumerable.Repeat("send SoundManager PlaySE Btn", 7)));
		Assert.Equal(7, Play.Count(same, "Sound: Btn"));
		Assert.DoesNotContain("Not Found", same);
		Assert.DoesNotContain("Exception", p.Do("send SoundManager StopSE Btn"));
		Assert.False(SoundManager.Instance.IsPlaySE("Btn"));
		// Of six different effects started together, door_o is reported Not Found.
		string busy = p.Do("send SoundManager PlaySE Btn; send SoundManager PlaySE Tenkey; send SoundManager PlaySE Answer;"
			+ "send SoundManager PlaySE NotAnswer; send SoundManager PlaySE ItemGet; send SoundManager PlaySE door_o");
		Assert.Contains("Warning: SEName \"door_o\" Not Found", busy);

		// A repeat PlayBGM while the track plays prints nothing, and a play after a pause prints
		// once.
		Assert.Equal(1, Play.Count(p.Do("send SoundManager PlayBGM bgm_title; send SoundManager PlayBGM bgm_title"), "Sound: bgm_title"));
		Assert.Equal(1, Play.Count(p.Do("send SoundManager PauseBGM; send SoundManager PlayBGM bgm_title"), "Sound: bgm_title"));

		SoundManager sound = SoundManager.Instance;
		Assert.True(sound.IsPlaySE("Btn"));
		// The mute takes effect after a frame, hence the wait before the volumes are read.
		sound.se_mute = true;
		p.Do("wait 0.1");
		AudioSource[] sources = (AudioSource[])typeof(SoundManager).GetField("se_source", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sound);
		Assert.All(sources, s => Assert.Equal(0f, s.volume));
		p.Do("send SoundManager StopAllSE");
		Assert.False(sound.IsPlaySE("Btn"));
	}
}
