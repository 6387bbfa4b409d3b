/*
 * Sets up a scene according to its name. On a stage scene it reports the first attempt to the
 * server, shows the stage number in digit sprites and finds the fade and ad objects. Save reports
 * the first clear, then uses escapewallmode to choose between showing the large banner with Joint
 * and activating JointAct with the escape_wall_on message. TrueEnd reports an all-clear, and
 * StageSelect skips setup.
 */
using System;
using UnityEngine;
using System.Collections;  
using System.Collections.Generic;  

public class StageManager : MonoBehaviour {
	
	AdManager AM;

		
	string ApplicationName;//ゲーム名	
	int ClearStage;//クリアしたステージ
	int NowStage;//現在のゲーム
	tk2dSprite FadeAnime;
	GameObject[] Item = new GameObject[5];
	//StageClear
	GameObject JointObj;
	GameObject JointActObj;
	GameObject Map;
	string AllClear = string.Empty;
	static Dictionary<string, int> ef;

	// Use this for initialization
	void Start () {
		ClearStage = PlayerPrefs.GetInt("ClearStage",0);
		ApplicationName = Application.loadedLevelName.Substring(0,2);
		switch(Application.loadedLevelName){
		case "TrueEnd":
			AllClear = "all";
			StartCoroutine("logToServer");
			break;
			case "StageSelect":
				break;
				default:
				NowStage = int.Parse(Application.loadedLevelName.Substring(2));
				
				// The CharengeStage key is set before the post, so each stage is reported only
				// once per device, even if the request fails.
				if(PlayerPrefs.GetString("CharengeStage"+NowStage.ToString(),string.Empty)==string.Empty){
					PlayerPrefs.SetString("CharengeStage"+NowStage.ToString(),"End");
					StartCoroutine(logToCharengeServer());
				}
				
				
				tk2dSprite[] StageNum = new tk2dSprite[4];
				for (int i = 0; i < StageNum.Length; i++)
				{
					StageNum[i] = GameObject.Find("ClearNum" + i.ToString()).GetComponent<tk2dSprite>();
				}
				// Stage 7 puts "7" in ClearNum1 and ClearNum3 and leaves ClearNum0 and ClearNum2
				// untouched; stage 12 puts "1" in ClearNum0 and ClearNum2 and "2" in ClearNum1 and
				// ClearNum3.
				if (NowStage < 10)
				{
					StageNum[1].SetSprite(NowStage.ToString());
					StageNum[3].SetSprite(NowStage.ToString());
				}
				else
				{
					StageNum[0].SetSprite(((NowStage / 10) % 10).ToString());
					StageNum[1].SetSprite(((NowStage / 1) % 10).ToString());
					StageNum[2].SetSprite(((NowStage / 10) % 10).ToString());
					StageNum[3].SetSprite(((NowStage / 1) % 10).ToString());
				}
				FadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();	
				AM = GameObject.Find("Ad").GetComponent<AdManager>();
				JointObj = GameObject.Find("Joint");
				// Joint and JointAct are found while still active, because Find skips inactive
				// objects, then hidden until Save re-enables one of them.
				JointObj.SetActive(false);
				JointActObj = GameObject.Find("JointAct");
				JointActObj.SetActive(false);
				
				break;
		}
		
	}
	
		IEnumerator logToCharengeServer(){
		WWWForm form = new WWWForm();
		form.AddField("myHash", PlayerPrefs.GetInt("myHash"));
		form.AddField("os",PlayerPrefs.GetInt("os"));
		form.AddField("charengestage", NowStage);			
		WWW www = new WWW("http://escape-game.example/redroom/charenge_update.php",form);			
		yield return www;
		
	}
	
	
	IEnumerator logToServer(){
		
		WWWForm form = new WWWForm();
		form.AddField("myHash", PlayerPrefs.GetInt("myHash"));
		form.AddField("os",PlayerPrefs.GetInt("os"));
		// A stage scene sends its number; TrueEnd, where AllClear is set, sends "all".
		if(AllClear == string.Empty)
		{
			form.AddField("clearstage", NowStage);
		}
		else
		{
			form.AddField("clearstage", AllClear);
		}
		
		WWW www = new WWW("http://escape-game.example/redroom/clear_update.php",form);			
		yield return www;
	}
	
	void Save(){

		// The ClearStage key for the stage makes the clear report happen only once per stage.
		if(PlayerPrefs.GetString("ClearStage"+NowStage.ToString(),string.Empty)==string.Empty){
			PlayerPrefs.SetString("ClearStage"+NowStage.ToString(),"Clear");
			StartCoroutine("logToServer");
		}
		
		// The last stage skips the banner and wall choice.
		if(NowStage!=Constans.APPLI.MaxStageNum)
		{
			int wallmode = PlayerPrefs.GetInt("escapewallmode");
				bool disp = false;
	
        if( wallmode == 0){//出る
        	disp = true;
        }else if(wallmode==1){//奇数流す
        	if(NowStage%2==0)
        	{//偶数
        		
        	}else
        	{//奇数
        		disp =true;
        	}
        }else if(wallmode==2){//3の倍数流す
        	if(NowStage%3==0)
        	{
        		
        	}else
        	{
        		disp =true;
        	}
        	
        }else if(wallmode>=3){
        	// Random.Range with ints excludes its maximum, so temp is 0..9; wallmode 3 shows the
        	// banner about 70% of the time, 10 or more never, and a negative mode matches no
        	// branch and uses JointAct.
        	int temp = UnityEngine.Random.Range(0,10);
			if(temp<wallmode){        		
				
			}else
			{
				disp =true;
			}	
        }
        if(disp)
        {
			AM.BigBannerShow();
			JointObj.SetActive(true);
			
        }else
        {
			JointActObj.SetActive(true);
			JointActObj.SendMessage("escape_wall_on");
        }
			// The fade sprite is made fully opaque black.
			FadeAnime.color = new Color(0, 0, 0, 1);	
		
       
		}
        
	}
	
	/// <summary>
	/// Same fade timing as SeceneChange.GoAlpha255: alpha reaches 1 after about twice sec seconds,
	/// then the callback runs.
	/// </summary>
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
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
