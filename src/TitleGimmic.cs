/*
 * Animates the title-screen props. Each left click or touch casts a ray from the main camera. A
 * hit on Skull toggles its sprite, and a hit on RedPeper0 or RedPeper1 makes that pepper wobble.
 */
using UnityEngine;

public class TitleGimmic : MonoBehaviour {
	
	tk2dSprite Skull;
	GameObject[] RedPeper = new GameObject[2];
	
	void Start () {
		Skull = GameObject.Find("Skull").GetComponent<tk2dSprite>();
		
		for(int i=0; i<RedPeper.Length;i++){
			RedPeper [i] = GameObject.Find ("RedPeper" + i.ToString());
		}
	}
	
	void Update () {
		if (Input.GetMouseButtonDown (0)) {//ギミック画面
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity)){
				string hitName =hit.transform.name;
				
				if (hitName == "Skull") {
					Singleton<SoundManager>.Instance.PlaySE ("Btn");
					SkullChange ();
				}
				if (hitName == "RedPeper0") {
					Singleton<SoundManager>.Instance.PlaySE ("Btn");
					RedPeperMove (0);
				}
				if (hitName == "RedPeper1") {
					Singleton<SoundManager>.Instance.PlaySE ("Btn");
					RedPeperMove (1);
				}
			}
		}
	}
	
	void SkullChange(){
		
		// Toggles between the two skull sprites; any other current sprite switches to skull_x100.
		if (Skull.GetCurrentSpriteDef ().name == "skull_x100") {
			Skull.SetSprite ("skull_02_x100");
		} else {
			Skull.SetSprite ("skull_x100");
			
		}
	}
	
	
	public void RedPeperMove (int No) {
		
		Singleton<SoundManager>.Instance.PlaySE ("Btn");
		// The collider stays off for the whole wobble so taps can't start overlapping tweens; it
		// is re-enabled in the last onComplete.
		RedPeper [No].gameObject.collider.enabled = false;
		// Three chained tweens rotate to 8°, then -6°, then back to 0°, taking 0.2 + 0.45 + 0.25 =
		// 0.9 s.
		Go.to (RedPeper[No].transform, 0.2f, new GoTweenConfig ()
		       .rotation (new Vector3 (0, 0, 8))
		       .onComplete((c)=>{
			Go.to (RedPeper[No].transform, 0.45f, new GoTweenConfig ()
			       .rotation (new Vector3 (0, 0, -6))
			       .onComplete((d)=>{
				Go.to (RedPeper[No].transform, 0.25f, new GoTweenConfig ()
				       .rotation (new Vector3 (0, 0, 0))
				       .onComplete((e)=>{
					RedPeper[No].gameObject.collider.enabled = true;
				}));
			})); 		
		}));      
	}
}
