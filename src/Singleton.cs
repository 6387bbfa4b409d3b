/*
 * Generic base that finds the scene's component of type T the first time Instance is read and
 * caches it in a static field, separate for each T; if none exists, it logs an error and returns
 * null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour{

	//Tをプロパティ化
	static T instance = null;

	//	staticプロパティ宣言
  	public static T Instance{
    	get{
    		if(instance == null){			                                            
                instance = (T) FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.LogError(typeof(T) + "is nothing");
                }
    		}

    		return instance;
    	}
  	}	
}
