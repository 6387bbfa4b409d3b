/*
 * Checks that the title scene stores the settings and clear counts served by the GameServer that
 * Play starts, and that a stage scene draws the fetched rate. Restarts are modelled by starting a
 * second Play with the first one's saved prefs text.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ServerTests
{
	[Fact]
	public void TitleStoresTheServersSettingsAndAChangeShowsAfterARestart()
	{
		// Every test shares Play.Settings, so its text is kept here and written back in finally;
		// otherwise the edited values would leak into later tests.
		string original = File.ReadAllText(Play.Settings);
		try
		{
			Play p = new Play("Title");
			Assert.Equal("imobile", PlayerPrefs.GetString("onPauseAdmode"));
			Assert.Equal("market://details?id=jp.dorlero.redroom", PlayerPrefs.GetString("reviewurl"));
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("jointwaittime"));
			// Replace needs the exact tags as written in settings.xml; if either is not found
			// nothing changes and the asserts on 2.5 and 3 fail.
			File.WriteAllText(Play.Settings, original.Replace("<jointwaittime>0.5<", "<jointwaittime>2.5<").Replace("<wallmode>0<", "<wallmode>3<"));
			new Play("Title", File.ReadAllText(p.Prefs));
			Assert.Equal(2.5f, PlayerPrefs.GetFloat("jointwaittime"));
			Assert.Equal(3, PlayerPrefs.GetInt("WallMode"));
			Assert.Equal(1, PlayerPrefs.GetInt("reviewdisp"));
		}
		finally { File.WriteAllText(Play.Settings, original); }
	}

	[Fact]
	public void ClearRatesAreTheServersClearsOverItsInstalls()
	{
		// The client uses the same proxy as the game, so these posts reach the GameServer and
		// count toward what the title fetches.
		using (HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new System.Net.WebProxy(Play.Proxy) }))
		{
			void Post(string path, params string[] form)
			{
				// Each field must be name=value; any text after a second '=' is dropped.
				var fields = form.Select(f => f.Split('=')).Select(f => new KeyValuePair<string, string>(f[0], f[1]));
				client.PostAsync("http://stats.example/redroom/" + path, new FormUrlEncodedContent(fields)).Result.EnsureSuccessStatusCode();
			}
			// The server keeps posts from earlier tests, so the asserts below use at least 4
			// challenges and 1 clear rather than exact counts.
			for (int hash = 900; hash < 904; hash++) Post("charenge_update.php", "myHash=" + hash, "charengestage=3");
			Post("clear_update.php", "myHash=900", "clearstage=3");
		}
		Play title = new Play("Title");
		title.Do("wait 0.2");
		float installs = PlayerPrefs.GetFloat("StInstall");
		Assert.True(installs >= 4);
		Assert.Equal(PlayerPrefs.GetFloat("StClear3") / installs, PlayerPrefs.GetFloat("StRate3"));
		Assert.True(PlayerPrefs.GetFloat("StClear3") >= 1);
		Assert.True(PlayerPrefs.GetFloat("StCharenge3") >= 4);

		// If StRate3 were 0.25, percent is 25, so RateN0 must show r2 and RateN1 r5.
		float percent = PlayerPrefs.GetFloat("StRate3") * 100;
		Play stage = new Play("st3", File.ReadAllText(title.Prefs));
		Assert.Contains("sprite=r" + ((int)percent / 10 % 10) + " ", stage.Show("RateN0"));
		Assert.Contains("sprite=r" + ((int)percent % 10) + " ", stage.Show("RateN1"));
	}
}
