/*
 * Handles scene changes and the saved count of cleared stages. Start shows clear markers on
 * StageSelect, Save raises ClearStage, and the coroutines load Title, StageSelect, a chosen stage,
 * the same stage again or the next one. All of them share the Screenchenge flag, so only the first
 * request in a scene takes effect.
 */
using UnityEngine;
using System.Collections;

public class SeceneChange : MonoBehaviour {

	int ClearStage;
	bool Screenchenge = false;
	
	tk2dSprite FadeAnime;
	// Use this for initialization
	void Start () {
		// FadeAnime is found only outside Title and StageSelect, so Retry_Secene and Next_Secene
		// need a scene that has it.
		if(Application.loadedLevelName!="Title"&&Application.loadedLevelName!="StageSelect")
		{
			FadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();		
		}
		ClearStage = PlayerPrefs.GetInt("ClearStage",0);
		Debug.Log("お前のクリアしたステージ数は"+ClearStage);
		if(Application.loadedLevelName=="StageSelect")
		{
			GameObject[] Clear = new GameObject[Constans.APPLI.MaxStageNum];
			for (int i = 0; i < Clear.Length; i++)
			{
				Clear[i] = GameObject.Find("Clear" + (i + 1).ToString());
				// With ClearStage 3, for example, Clear1 to Clear3 are shown.
				if (ClearStage >= (i+1))
				{
					Clear[i].renderer.enabled = true;
				}
			}
		}
		

	}
	
	void Save(){
		// The stage number comes from the level name after its first two characters, and the saved
		// value only rises: with 5 stored, clearing st3 leaves 5.
		if(ClearStage<int.Parse(Application.loadedLevelName.Substring(2)))
		{
			int StageName = int.Parse(Application.loadedLevelName.Substring(2));
			Debug.Log("セーブしちゃうぞ"+StageName);
			PlayerPrefs.SetInt("ClearStage", StageName);
		}
	}
	
	IEnumerator Title()
	{
		// The flag is set before the wait, so repeated taps during the 0.3 s delay are ignored.
		if(Screenchenge) yield break;
		 
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		
		Screenchenge=true;
		yield return new WaitForSeconds(0.3f); 
		Application.LoadLevel("Title");
	}

	IEnumerator Select()
	{
		if(Screenchenge) yield break;
		  
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		
		Screenchenge=true;
		yield return new WaitForSeconds(0.3f); 
		Application.LoadLevel("StageSelect");
	}
	
	IEnumerator Select_Secene(string stno)//ステージ選択時に特定のシーンへ移動
	{
		if(Screenchenge) yield break;
		  
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		
		Screenchenge=true;
		yield return new WaitForSeconds(0.3f); 
		
		// From st9 this always loads st10, whatever stno says.
		if(Application.loadedLevelName=="st9")
		{
			Application.LoadLevel("st10");
			yield break;
		}
		
		// Only one stage beyond the highest cleared one may be entered: with ClearStage 2, st3
		// loads and st4 is refused, and the flag is reset so another choice still works.
		if(ClearStage+1<int.Parse(stno.Substring(2)))//クリアしていないステージには行けない
		{
			Screenchenge=false;
			yield break;
		}
		Application.LoadLevel(stno);
	}
	
	IEnumerator Retry_Secene()//ゲーム上で、リトライする時にシーン操作
	{
		if(Screenchenge) yield break;
		  
		Screenchenge=true;
		StartCoroutine(GoAlpha255(FadeAnime,1.5f,()=>{
			Application.LoadLevel(Application.loadedLevel);
		}));
	}
	
	IEnumerator Next_Secene()//ゲーム上で、ステージクリア時にシーン操作
	{
		if(Screenchenge) yield break;
		ClearStage = PlayerPrefs.GetInt("ClearStage",0);
		Screenchenge=true;
		StartCoroutine(GoAlpha255(FadeAnime,1.5f,()=>{
			// After stage 10 the fade ends without loading another scene.
			if(Application.loadedLevelName!="st10")
			{
				Application.LoadLevel(Application.loadedLevel+1);
			}
			
		}));
	}
	
    /// <summary>
    /// aTime grows by half the frame time, and alpha is aTime/sec, so sec 1.5 takes about 3
    /// seconds; the callback runs after alpha reaches 1.
    /// </summary>
    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)//フェードイン（白からフェードアウト）
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;
    }
}
