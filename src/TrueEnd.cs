/*
 * Plays the ending: FadeAnime fades out, then Star scales up while Logo fades in. When the logo is
 * done, Next waits 0.5 s and hides the fade sprite. It then sends ReviewPopUp to UIManager, or
 * loads Title if ReviewFin is already stored.
 */
using UnityEngine;
using System.Collections;

public class TrueEnd : MonoBehaviour {
	
	
	tk2dSprite FadeAnime;
	tk2dSprite Logo;
	tk2dSprite Star;
	
	void Start() {
		FadeAnime = GameObject.Find ("FadeAnime").GetComponent<tk2dSprite>();
		Logo = GameObject.Find ("Logo").GetComponent<tk2dSprite>();
		Star = GameObject.Find ("Star").GetComponent<tk2dSprite>();
		
		StartCoroutine (GoAlpha0 (FadeAnime, 1.5f, () => {

			StartCoroutine (GoScale1 (Star, 1f, () => {}));
			StartCoroutine (GoAlpha255 (Logo, 1.5f, () => {StartCoroutine(Next ());}));

		}));
		
	}
	
	IEnumerator Next(){
		yield return new WaitForSeconds (0.5f);
		FadeAnime.gameObject.SetActive (false);
		// An unset ReviewFin reads as empty and triggers the popup.
		if (PlayerPrefs.GetString ("ReviewFin", string.Empty) == string.Empty) {
			GameObject.Find ("UIManager").SendMessage ("ReviewPopUp");
		} else {
			Application.LoadLevel ("Title");
		}
	}
	
	public System.Collections.IEnumerator GoScale1(tk2dSprite sprite, float sec, System.Action cb) {
		
		float aTime = 0f;
		
		while (aTime < sec) {
			// Time advances at half speed, so each helper runs for about twice sec: the 1.5 s
			// fades take about 3 s and the 1 s scale about 2 s.
			aTime += Time.deltaTime/2f;
			// The final step can overshoot, leaving the scale just above 1.
			sprite.scale = new Vector3(aTime/sec,aTime/sec,sprite.scale.z);
			yield return 0;
		}
		
		// cb runs once after the loop, and null is allowed.
		if (cb != null) cb();
		
		yield return 0;
	}
	
	public System.Collections.IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb) {
		
		float aTime = 0f;
		
		while (aTime < sec) {
			aTime += Time.deltaTime/2f;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		
		if (cb != null) cb();
		
		yield return 0;
	}
	
	public System.Collections.IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb) {
		
		float aTime = 0f;
		
		while (aTime < sec) {
			aTime += Time.deltaTime/2f;
			// Alpha falls from 1 toward 0 and may end slightly below 0 on the final frame.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime/sec);
			yield return 0;
		}
		
		if (cb != null) cb();
		
		yield return 0;
	}



}
