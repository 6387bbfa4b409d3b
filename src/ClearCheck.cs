/*
 * Fetches per-stage play statistics over HTTP and caches them in PlayerPrefs. Start launches
 * ICheck, which posts os=and, parses the total count and stores it as StInstall. Only after that
 * does ICheck start CCheck, which needs that total in InstallNum. CCheck splits a comma list into
 * StClear and StCharenge entries and writes each stage's clear rate as StRate.
 */
using UnityEngine;
using System.Collections;

public class ClearCheck : MonoBehaviour {

	float InstallNum;

	void Start () {
		StartCoroutine ("ICheck");
	}
	
	IEnumerator ICheck(){
		//--------指定のURLにアクセスする----------
		string getMessageUrl = "http://stats.example/redroom/clearcheck_total.php";
		
		//WWW通信で取得開始
		WWWForm form = new WWWForm ();
		form.AddField ("os","and");
		WWW www = new WWW (getMessageUrl,form);
		yield return www;
		Debug.Log (getMessageUrl);
		
		//--------結果を文字列で取得----------
		string InstallString = www.text;
		// int.Parse throws on a non-numeric reply, which ends the coroutine before CCheck is
		// started.
		InstallNum = int.Parse (InstallString);
		PlayerPrefs.SetFloat ("StInstall", InstallNum);

		StartCoroutine("CCheck");

	}

	IEnumerator CCheck(){
		//--------指定のURLにアクセスする----------
		string getMessageUrl = "http://stats.example/redroom/clearcheck.php";
		
		//WWW通信で取得開始
		WWWForm form = new WWWForm ();
		form.AddField ("os","and");
		WWW www = new WWW (getMessageUrl,form);
		yield return www;
		Debug.Log (getMessageUrl);
		
		//--------結果を文字列で取得----------
		string[] ClearString = (www.text).Split(',');

		// The last field is never read. The first MaxStageNum fields are clear counts; later ones
		// are stored under StCharenge, numbered again from 1.
		for (int i=0; i<ClearString.Length - 1; i++) {
			if (i < Constans.APPLI.MaxStageNum) {
				float stclearnum = int.Parse (ClearString [i]);
				PlayerPrefs.SetFloat ("StClear" + (i + 1).ToString (), stclearnum);	
			} else {
				float stcharengenum = int.Parse (ClearString [i]);
				PlayerPrefs.SetFloat ("StCharenge" + (i - Constans.APPLI.MaxStageNum + 1).ToString (), stcharengenum);	
			}

		}

		for (int i=0; i<Constans.APPLI.MaxStageNum; i++) {
			float clear = PlayerPrefs.GetFloat ("StClear" + (i + 1).ToString ());
			float charenge = PlayerPrefs.GetFloat ("StCharenge" + (i + 1).ToString ());
			float rate = 0;
			charenge = InstallNum;
			// The rate divides by the total from ICheck, so 30 clears over 120 gives 0.25, logged
			// as 25%. A zero total yields Infinity or NaN rather than an exception.
			rate = clear / charenge;

			PlayerPrefs.SetFloat ("StRate" + (i+1).ToString (), rate);
			Debug.Log("St"+ (i+1) + " == " + rate*100 +"%");
		}

	}
	

}
