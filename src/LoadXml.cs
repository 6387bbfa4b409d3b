/*
 * Downloads a settings XML document when the scene starts and copies each setting into
 * PlayerPrefs, where other scripts such as ToolBarManager and StageManager read them. Awake builds
 * the base request address with OS and app query parameters, and Start then calls LoadingXml,
 * which appends the app version, records the fetch time and loads the document synchronously.
 * Integer settings are stored only when they parse, while string settings are stored as they are.
 */
using UnityEngine;
using System;
using System.Xml;

public class LoadXml : MonoBehaviour {

	
	private string XMLFilePath;
	private string initpath = "init_and.php?";

	private int actadRate;
	private int adEnable;
	private int wallmode;
	private int iconadmode;
	private int BannerMode;
	private int toolpos;
	private int escapeiconmode;
	private int escapewallmode;
	private int reviewdisp;
	private string onPauseAdmode;
	private int updateRag = -1;

	private double jointwaittime;
	
	private XmlDocument doc;
	private XmlNodeList nodeListtext;
	

	void Awake() {
	
		// Awake runs before Start, so the base query is complete before LoadingXml appends the
		// version parameter.
		XMLFilePath = "http://escape-game.example/redroom/"+initpath+"os=android&aid=10105";
	
	}

	void Start() {
		LoadingXml();
	}

	void LoadingXml(){
    
		
		// The version is written first so that the value read back and appended next is the
		// current constant.
		PlayerPrefs.SetString("version",Constans.APPLI.VERSION);
    
	    XMLFilePath += "&version="+PlayerPrefs.GetString("version");
	
		Debug.Log("LoadXml==XMLFilePath:" + XMLFilePath);
		
		Debug.Log("LoadXml:before_15min=" +DateTime.Now.AddMinutes(updateRag).ToString());
		Debug.Log("LoadXml:prefsdate=" +DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime","01/01/2000 00:00:00")));
		Debug.Log("compeaaaaaaaaaa="+DateTime.Compare(DateTime.Now.AddMinutes(updateRag), DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime","01/01/2000 00:00:00"))));
		if(DateTime.Compare(DateTime.Now.AddMinutes(updateRag), DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime","01/01/2000 00:00:00")))<0)
		{
			Debug.Log(" LoadXml:dont update");
		}
		else{
			Debug.Log("LoadXml:start update");
		}
		// The time is stored with the current culture's DateTime format, and the reads above parse
		// it back with DateTime.Parse.
		PlayerPrefs.SetString("getSettingXmlTime",DateTime.Now.ToString());//メモリ内の時間取得。アップデート条件判定用
	
	    doc = new XmlDocument();
	    // With no resolver, external resources such as DTDs referenced by the document are not
	    // fetched.
	    doc.XmlResolver = null;
		
	    // Load blocks until the download and parse finish; a network or parse failure throws, and
	    // none of the settings below are stored.
	    doc.Load( XMLFilePath);
  		
	    // Each lookup uses only the first matching child of the root settings element; if the
	    // element is absent, the indexer returns null, InnerText throws, and the later settings
	    // are not stored.
	    nodeListtext = doc.SelectNodes( "settings/actadrate" );//actadrate
    
	    // A value that fails to parse leaves the previously stored PlayerPrefs value in place.
	    if(int.TryParse(nodeListtext[0].InnerText,out actadRate)){  
		
		    PlayerPrefs.SetInt("actadRate",actadRate);
	    }   
	    nodeListtext = doc.SelectNodes( "settings/actadpackage" );//actadpackage
	    
	    // String settings are stored verbatim, including an empty element text.
	    PlayerPrefs.SetString("actadPackage",nodeListtext[0].InnerText);
	    
	    nodeListtext = doc.SelectNodes( "settings/lineurl" );//lineurl
	    
	    PlayerPrefs.SetString("lineurl",nodeListtext[0].InnerText);
	    
	    nodeListtext = doc.SelectNodes( "settings/reviewurl" );//reviewurl
	    
	    PlayerPrefs.SetString("reviewurl",nodeListtext[0].InnerText);
	    
	    
	    nodeListtext = doc.SelectNodes( "settings/adenable" );//adenable
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out adEnable)){  
	    
		    PlayerPrefs.SetInt("adEnable",adEnable);
	    }
	    
	    nodeListtext = doc.SelectNodes( "settings/wallmode" );//wallmode
	    
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out wallmode)){  
		
		    PlayerPrefs.SetInt("WallMode",wallmode);
	    }  
	    
	    nodeListtext = doc.SelectNodes( "settings/iconadmode" );//IconAdMode
	    
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out iconadmode)){  
		
		    PlayerPrefs.SetInt("IconAdMode",iconadmode);
	    }  
	    
	    
	    nodeListtext = doc.SelectNodes( "settings/BannerMode" );//BannerMode
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out BannerMode)){  
		
		    PlayerPrefs.SetInt("BannerMode",BannerMode);
	    }  
	    
	    nodeListtext = doc.SelectNodes( "settings/onPauseAdmode" );//onPauseAdmode
	    
	    
	    
		PlayerPrefs.SetString("onPauseAdmode",nodeListtext[0].InnerText);
		 
		 nodeListtext = doc.SelectNodes( "settings/escapeiconmode" );//escapeiconmode
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out escapeiconmode)){  
	    
		    PlayerPrefs.SetInt("escapeiconmode",escapeiconmode);
	    }
	    
	       nodeListtext = doc.SelectNodes( "settings/reviewdisp" );//reviewdisp
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out reviewdisp)){  
	    
		    PlayerPrefs.SetInt("reviewdisp",reviewdisp);
	    }
	    
	    
	    nodeListtext = doc.SelectNodes( "settings/escapewallmode" );//escapewallmode
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out escapewallmode)){  
	    
		    PlayerPrefs.SetInt("escapewallmode",escapewallmode);
	    }
	    
	    nodeListtext = doc.SelectNodes( "settings/ToolPos" );//ToolPos
	    
	    if(int.TryParse(nodeListtext[0].InnerText,out toolpos)){  
	    
		    PlayerPrefs.SetInt("ToolPos",toolpos);
	    }
	    
	    nodeListtext = doc.SelectNodes( "settings/jointwaittime" );//jointwaittime
	    
	    // The value is parsed as a double in the current culture and then narrowed to float,
	    // because PlayerPrefs holds only floats.
	    if(double.TryParse(nodeListtext[0].InnerText,out jointwaittime)){  
	    
		    PlayerPrefs.SetFloat("jointwaittime",(float)jointwaittime);
	    }
	    
		
	    // These logs read values back from PlayerPrefs, so a setting that failed to parse shows
	    // its earlier stored value or the default 0.
	    Debug.Log("actadRate="+PlayerPrefs.GetInt("actadRate"));
	    Debug.Log("actadPackage="+PlayerPrefs.GetString("actadPackage"));
	    Debug.Log("lineurl="+PlayerPrefs.GetString("lineurl"));
	    Debug.Log("reviewurl="+PlayerPrefs.GetString("reviewurl"));
	    Debug.Log("adEnable="+PlayerPrefs.GetInt("adEnable"));
	    Debug.Log("WallMode="+PlayerPrefs.GetInt("WallMode"));
	    Debug.Log("IconAdMode="+PlayerPrefs.GetInt("IconAdMode"));
	    Debug.Log("BannerMode="+PlayerPrefs.GetInt("BannerMode"));
	    Debug.Log("escapeiconmode="+PlayerPrefs.GetInt("escapeiconmode"));
	    Debug.Log("escapewallmode="+PlayerPrefs.GetInt("escapewallmode"));
	 	Debug.Log("ToolPos="+PlayerPrefs.GetInt("ToolPos"));
	    Debug.Log("reviewdisp="+PlayerPrefs.GetInt("reviewdisp"));
	    Debug.Log("onPauseAdmode="+PlayerPrefs.GetString("onPauseAdmode"));
	    Debug.Log("jointwaittime="+PlayerPrefs.GetFloat("jointwaittime"));
	    
	    
	
	}
}
