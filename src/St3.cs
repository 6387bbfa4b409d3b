/*
 * Runs a stage in which eight skull parts are rotated to a target pattern, using glass_s2 on the
 * memo reveals a hint, and a skull key opens the door. Action sends tapped names to these handlers
 * or to shared GameManager and BtnManager ones. StageStart caches the Skull, Parts, memo, Item2
 * and lamp objects the handlers use.
 */
using UnityEngine;
using System.Collections;

public class St3 : MonoBehaviour {
	private GameManager GM;
	private BtnManager BM;
	private ItemManager IM;

	private GameObject[] Skull = new GameObject[8];
	private GameObject[] Parts = new GameObject[8];
	private tk2dSprite MemoHint;
	private GameObject Item2;
	private tk2dSprite ClearLamp;

	/// <summary>
	/// Each InputNum entry is an index into AngleType, so it runs from 0 to 4 and maps to rotations
	/// of 0, 45, 90, -90 and -45 degrees about z.
	/// </summary>
	private int[] AngleType = new int[]{0,45,90,-90,-45};
	private int[] InputNum = new int[]{1,0,4,0,0,0,0,0};
	private int[] AnswerNum = new int[]{0,3,0,3,4,2,2,3};
	private bool GameClearFlg;

	void Start () {
		GM = this.gameObject.GetComponent<GameManager> ();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager> ();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager> ();
	}

	private void StageStart () {
		for (int i = 0; i < Skull.Length; i++) {
			Skull[i] = GameObject.Find ("Skull" + i.ToString ());
			Parts[i] = GameObject.Find ("Parts" + i.ToString ());
		}
		MemoHint = GameObject.Find ("MemoHint").GetComponent<tk2dSprite> ();
		Item2 = GameObject.Find ("Item2");
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite> ();
	}

	public void Action (string ActionName) {
		if (ActionName == "TableSprite") {
			BM.WordDisp (string.Empty, 6);
		} else if (ActionName == "Post") {
			BM.WordDisp (string.Empty, 17);
		} else if (ActionName == "Item0") {
			BM.WordDisp ("3", 1);
		} else if (ActionName == "Item1") {
			BM.WordDisp (string.Empty, 18);
		} else if (ActionName == "UpMemo2") {
			BM.WordDisp ("3", 3);
		} else if (ActionName == "Item2") {
			BM.GimmicClose ();
			GameObject.Find ("Gimmic_Skull").SetActive (false);
			BM.WordDisp (string.Empty, 14);
		} else if (ActionName.Length >= 5 && ActionName.Substring (0, 5) == "Skull") {
			SkullChange (int.Parse (ActionName.Substring (ActionName.Length - 1)));
		} else if (ActionName == "UpMemo") {
			StartCoroutine (MemoAction ());
		} else if (ActionName.Length >= 8 && ActionName.Substring (0, 8) == "RedPeper") {
			GM.RedPeperMove (int.Parse (ActionName.Substring (ActionName.Length - 1)), string.Empty);
		} else if (ActionName == "Switch") {
			GM.SwitchOnOff (string.Empty, 1);
		} else if (ActionName == "SideTabel") {
			GM.SideTabelChange (string.Empty);
		} else if (ActionName == "Door") {
			DoorTap ();
		} else if (ActionName == "ClearObj") {
			GM.GameClear ();
		}
	}

	/// <summary>
	/// Accepts the key in either of the first two item slots.
	/// </summary>
	private void DoorTap () {
		bool GameClearFlg = false;
		if (IM.ItemPush[0] == true && IM.SpriteName[0] == "up_skull_headkey") {GameClearFlg = true;}
		if (IM.ItemPush[1] == true && IM.SpriteName[1] == "up_skull_headkey") {GameClearFlg = true;}
		if (GameClearFlg == true) {
			GM.DoorOpen ();
			IM.UseItemViewDisable ("up_skull_headkey");
			ClearLamp.SetSprite ("clear_lamp_02");
		} else {
			BM.WordDisp (string.Empty, 1);
		}
	}

	private void ClearOk () {
		Singleton<SoundManager>.Instance.PlaySE ("Answer");
		Vector3 ItemPos = Item2.transform.localPosition;
		ItemPos.y = ItemPos.y + 20;
		Item2.transform.localPosition = ItemPos;
		Item2.collider.enabled = true;
	}

	/// <summary>
	/// Each tap advances one part to its next angle, wrapping after index 4. Example: part 0 starts
	/// at 1 (45 degrees) and needs four taps, through 2, 3 and 4, to reach its answer of 0. When
	/// all eight parts match, ClearOk runs and every skull stops taking taps.
	/// </summary>
	private void SkullChange (int No) {
		Singleton<SoundManager>.Instance.PlaySE ("Tenkey");
		InputNum[No]++;
		if (InputNum[No] == AngleType.Length) {InputNum[No] = 0;}
		Parts[No].transform.localRotation = Quaternion.Euler (0, 0, AngleType[InputNum[No]]);
		int ClearNum = 0;
		for (int i = 0; i < InputNum.Length; i++) {
			if (InputNum[i] == AnswerNum[i]) {ClearNum++;}
		}
		if (ClearNum == InputNum.Length) {
			ClearOk ();
			for (int i = 0; i < Skull.Length; i++) {
				Skull[i].collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// Needs glass_s2 in slot 0 or 1. The close collider is off for 1.5 s, so the first message
	/// stays up. Renaming UpMemo to UpMemo2 sends later taps to the Action branch that only shows
	/// message 3.
	/// </summary>
	private IEnumerator MemoAction () {
		bool glassflg = false;
		if (IM.ItemPush[0] == true && IM.SpriteName[0] == "glass_s2") {glassflg = true;}
		if (IM.ItemPush[1] == true && IM.SpriteName[1] == "glass_s2") {glassflg = true;}
		if (glassflg == true) {
			IM.UseItemViewDisable ("glass_s2");
			BM.WordDisp ("3", 2);
			GM.GoAlpha("MemoHint", 1, 255, false);
			BM.WordsClose.collider.enabled = false;
			yield return new WaitForSeconds (1.5f);
			BM.WordDisp ("3", 3);
			BM.WordsClose.collider.enabled = true;
			GameObject.Find ("UpMemo").name = "UpMemo2";
		}
	}
}
