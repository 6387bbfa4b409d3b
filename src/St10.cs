/*
 * Runs one stage's puzzles. Action takes the name of a tapped object and sends it either to shared
 * handlers on GameManager and BtnManager or to this stage's own puzzles. StageStart caches the
 * scene objects these handlers use. Three card items go onto a twelve-key pad, and placing card j
 * on key 0, q on key 2 and k on key 5 sets GameClearFlg, which the Door branch checks. A
 * four-digit lock opens the treasure box, and using the sho_kaki item on the hook plays a timed
 * light sequence.
 */
using UnityEngine;
using System.Collections;

public class St10 : MonoBehaviour {
	private GameManager GM;
	private BtnManager BM;
	private ItemManager IM;
	private tk2dSprite FireAlarmCover;
	private GameObject Gimmic_Lever;
	private tk2dSprite Pic;
	private tk2dSprite UpPic;
	private GameObject Item2;
	private GameObject HookShokaki;
	private GameObject LightCover;
	private tk2dSprite GroundLight;
	private GameObject Gimmic_Tenkey;
	private tk2dSprite ClearLamp;
	private tk2dSprite InputSprite;
	private tk2dSprite GInput;

	private GameObject HookCollider;

	private bool GameClearFlg;
	private GameObject[] LBtn = new GameObject[4];
	private tk2dSprite[] LNum = new tk2dSprite[4];
	private GameObject[] TBtn = new GameObject[12];
	private GameObject[] ItemCard = new GameObject[3];
	private string[] InputString = new string[3];
	/// <summary>
	/// The key each card must sit on, indexed like ItemCard: card 0 on TBtn0, card 1 on TBtn2 and
	/// card 2 on TBtn5.
	/// </summary>
	private string[] AnswerString = new string[]{"0","2","5"};

	void Start () {
		GM = this.gameObject.GetComponent<GameManager> ();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager> ();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager> ();
	}

	private void StageStart () {
		FireAlarmCover = GameObject.Find ("FireAlarmCover").GetComponent<tk2dSprite> ();
		Gimmic_Lever = GameObject.Find ("Gimmic_Lever");
		Pic = GameObject.Find ("Pic").GetComponent<tk2dSprite> ();
		UpPic = GameObject.Find ("UpPic").GetComponent<tk2dSprite> ();
		for (int i = 0; i < LBtn.Length; i++) {
			LBtn[i] = GameObject.Find ("LBtn" + i.ToString ());
			LNum[i] = GameObject.Find ("LNum" + i.ToString ()).GetComponent<tk2dSprite> ();
		}
		Item2 = GameObject.Find ("Item2");
		GameObject RedPeper0 = GameObject.Find ("RedPeper0");
		RedPeper0.renderer.enabled = false;
		RedPeper0.collider.enabled = false;
		// HookShokaki, the cards and HookCollider are cached before being deactivated, because
		// GameObject.Find does not return inactive objects.
		HookShokaki = GameObject.Find ("HookShokaki");
		HookShokaki.SetActive (false);
		LightCover = GameObject.Find ("LightCover");
		GroundLight = GameObject.Find ("GroundLight").GetComponent<tk2dSprite> ();
		for (int i = 0; i < TBtn.Length; i++) {
			TBtn[i] = GameObject.Find ("TBtn" + i.ToString ());
		}
		for (int i = 0; i < ItemCard.Length; i++) {
			// The cards are the objects Item11 to Item13, hidden until TenkyInput places one.
			ItemCard[i] = GameObject.Find ("Item" + (i + 11).ToString ());
			ItemCard[i].SetActive (false);
		}
		Gimmic_Tenkey = GameObject.Find ("Gimmic_Tenkey");
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite> ();
		InputSprite = GameObject.Find ("Input").GetComponent<tk2dSprite> ();
		GInput = GameObject.Find ("GInput").GetComponent<tk2dSprite> ();
		StartCoroutine (LadderMove ());

		HookCollider = GameObject.Find ("HookCollider");
		HookCollider.SetActive (false);
	}

	private IEnumerator LadderMove () {
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("Ladder").transform.localPosition = new Vector3 (100, 120, -3.5f);
	}

	/// <summary>
	/// Branch order matters here. The exact names Item0 to Item3 are caught before the
	/// six-character Item test, so only names such as Item11 to Item13 reach ItemCardGet. TBtn keys
	/// parse every character after the prefix, so TBtn11 gives 11. LBtn and RedPeper use only the
	/// last character.
	/// </summary>
	public void Action (string ActionName) {
		if (ActionName == "Item0" || ActionName == "Item2" || ActionName == "Item3") {
			BM.WordDisp ("10", 1);
		} else if (ActionName == "Item1") {
			BM.WordDisp ("5", 4);
		} else if (ActionName == "TableSprite") {
			BM.WordDisp (string.Empty, 6);
		} else if (ActionName == "Post") {
			BM.WordDisp (string.Empty, 17);
		} else if (ActionName.Length == 6 && ActionName.Substring (0, 4) == "Item") {
			StartCoroutine (ItemCardGet (ActionName));
		} else if (ActionName.Length >= 5 && ActionName.Substring (0, 4) == "TBtn") {
			TenkyInput (int.Parse (ActionName.Substring (4)));
		} else if (ActionName == "Hook") {
			StartCoroutine (HookAction ());
		} else if (ActionName == "OvenSprite") {
			OvenSpriteAction ();
		} else if (ActionName.Length >= 4 && ActionName.Substring (0, 4) == "LBtn") {
			StartCoroutine (LockInput (int.Parse (ActionName.Substring (ActionName.Length - 1))));
		} else if (ActionName == "FireAlarmCover") {
			FireAlarmCoverAction ();
		} else if (ActionName == "UpPic") {
			UpPicAction ();
		} else if (ActionName == "ShelfT0" || ActionName == "ShelfT1") {
			GM.ShelfTAction ("Gimmic_Memo1");
		} else if (ActionName == "ShelfB0" || ActionName == "ShelfB1") {
			GM.ShelfBAction (string.Empty);
		} else if (ActionName == "LeverStick") {
			GM.LeverStickMove ();
		} else if (ActionName.Length >= 8 && ActionName.Substring (0, 8) == "RedPeper") {
			GM.RedPeperMove (int.Parse (ActionName.Substring (ActionName.Length - 1)), string.Empty);
		} else if (ActionName == "Skull") {
			GM.SkullChange ("Item0");
		} else if (ActionName == "Switch") {
			GM.SwitchOnOff (string.Empty, 1);
		} else if (ActionName == "SideTabel") {
			GM.SideTabelChange (string.Empty);
		} else if (ActionName == "TableHole") {
			BM.WordDisp ("06", 0);
		} else if (ActionName == "Door") {
			if (GameClearFlg == true) {
				GM.DoorOpen ();
			} else {
				BM.WordDisp (string.Empty, 1);
			}
		} else if (ActionName == "ClearObj") {
			GM.GameClear2 ();
		}
	}

	/// <summary>
	/// Takes a placed card back off its key. The last digit minus one gives the index, so Item12
	/// gives 1. The key's collider is re-enabled and the card is parented to TBtn11. The card stays
	/// active, so ClearCheck still counts it but reads 11 as its key.
	/// </summary>
	private IEnumerator ItemCardGet (string Name) {
		int No = int.Parse (Name.Substring (Name.Length - 1)) - 1;
		ItemCard[No].transform.parent.gameObject.collider.enabled = true;
		ItemCard[No].transform.parent = TBtn[TBtn.Length - 1].transform;
		yield break;
	}

	/// <summary>
	/// A key that already holds a card only plays the sound. Otherwise the first selected item
	/// whose sprite name starts with card is used, and its last letter picks the card: j gives 0, q
	/// gives 1, k gives 2, and any other letter leaves 0. With no card selected, nothing happens.
	/// </summary>
	private void TenkyInput (int No) {
		if (TBtn[No].transform.childCount != 0) {
			Singleton<SoundManager>.Instance.PlaySE ("Tenkey");
			return;
		}

		string ItemName = string.Empty;
		int ItemCheck = 0;
		for (int i = 0; i < IM.ItemPush.Length; i++) {
			if (IM.ItemPush[i] == false) {continue;}
			if (IM.SpriteName[i].Substring (0, 4) == "card") {
				ItemName = IM.SpriteName[i];
				if (ItemName.Substring (ItemName.Length - 1) == "j") {ItemCheck = 0;}
				if (ItemName.Substring (ItemName.Length - 1) == "q") {ItemCheck = 1;}
				if (ItemName.Substring (ItemName.Length - 1) == "k") {ItemCheck = 2;}
				break;
			}
		}
		if (ItemName != string.Empty) {
			Singleton<SoundManager>.Instance.PlaySE ("Tenkey");
			IM.UseItemViewDisable (ItemName);

			// Parenting the card to the key makes the childCount test above reject this key until
			// ItemCardGet moves the card away.
			ItemCard[ItemCheck].transform.parent = TBtn[No].transform;
			TBtn[No].collider.enabled = false;
			ItemCard[ItemCheck].transform.localPosition = new Vector3 (1.5f, -2, -1f);
			ItemCard[ItemCheck].SetActive (true);
			ClearCheck ();
		}
	}

	/// <summary>
	/// Returns early unless all three cards are active. Example: with j on TBtn0, q on TBtn2 and k
	/// on TBtn5, the parent names give 0, 2 and 5, which all match AnswerString. The cards and the
	/// pad then become untappable.
	/// </summary>
	private void ClearCheck () {
		int ActiveNum = 0;
		for (int i = 0; i < ItemCard.Length; i++) {
			if (ItemCard[i].activeSelf == true) {ActiveNum++;}
		}
		if (ActiveNum != ItemCard.Length) {return;}

		int ClearNum = 0;
		for (int i = 0; i < ItemCard.Length; i++) {
			string BtnName = ItemCard[i].transform.parent.gameObject.name;
			InputString[i] = BtnName.Substring (4);
			if (InputString[i] == AnswerString[i]) {ClearNum++;}
		}

		if (ClearNum == ItemCard.Length) {
			Singleton<SoundManager>.Instance.PlaySE ("Answer");
			for (int i = 0; i < ItemCard.Length; i++) {
				ItemCard[i].collider.enabled = false;
			}
			BM.WordDisp (string.Empty, 15);
			ClearLamp.SetSprite ("clear_lamp_02");
			InputSprite.SetSprite ("ten_key_lamp_03");
			GInput.SetSprite ("ten_key_lamp_03");
			Gimmic_Tenkey.collider.enabled = false;
			GameClearFlg = true;
		}
	}

	/// <summary>
	/// Runs only if sho_kaki is among the selected items, and every slot is scanned. The waits
	/// total 8.6 seconds. The hook drops 100 units in 0.8 s, the lights fade out, GroundLight swaps
	/// its sprite and fades back in, and then the messages and the secret-room view close.
	/// HookCollider is active only during this span.
	/// </summary>
	private IEnumerator HookAction () {
		bool ShokakiFlg = false;
		for (int i = 0; i < IM.ItemPush.Length; i++) {
			if (IM.ItemPush[i] == false) {continue;}
			if (IM.SpriteName[i] == "sho_kaki") {ShokakiFlg = true;}
		}
		if (ShokakiFlg == true) {
			HookCollider.SetActive (true);
			BM.Btn[0].collider.enabled = false;
			BM.Btn[0].renderer.enabled = false;
			BM.Btn[1].collider.enabled = false;
			BM.Btn[1].renderer.enabled = false;
			IM.UseItemViewDisable ("sho_kaki");
			HookShokaki.SetActive (true);
			GameObject Hook = GameObject.Find ("Hook");
			Vector3 HookPos = Hook.transform.localPosition;
			Go.to (Hook.transform, 0.8f, new GoTweenConfig().localPosition (new Vector3 (HookPos.x, HookPos.y - 100f, HookPos.z), false).onComplete (c => {
				BM.WordDisp ("10", 3);
				// Hiding WordsClose leaves the message to be closed by the WordUnDisp call after
				// the 1.8 s wait.
				BM.WordsClose.SetActive (false);
			}));
			yield return new WaitForSeconds (1.8f);
			BM.WordUnDisp();
			BM.SecretRoom (true);
			BM.Btn[4].SetActive (false);
			yield return new WaitForSeconds (0.8f);
			Vector3 LightCoverPos = LightCover.transform.localPosition;
			Go.to(LightCover.transform, 1.0f, new GoTweenConfig().localPosition(new Vector3 (LightCoverPos.x, -6, LightCoverPos.z), false).onComplete (c => {
			}));
			GM.GoAlpha("GroundLight", 0.8f, 0, false);
			GM.GoAlpha("WindowLight", 0.8f, 0, false);
			yield return new WaitForSeconds (1.5f);
			// The sprite is swapped while GroundLight is faded to 0, so the change appears during
			// the fade back in.
			GroundLight.SetSprite ("window_lights02_x50");
			GM.GoAlpha("GroundLight", 1.0f, 255, false);
			GM.GoAlpha("WindowLight", 1.0f, 255, false);
			yield return new WaitForSeconds (1.5f);
			BM.WordDisp ("10", 4);
			BM.WordsClose.SetActive (false);
			yield return new WaitForSeconds (1.5f);
			BM.WordUnDisp();
			yield return new WaitForSeconds (1.5f);
			BM.SecretRoom (false);
			BM.Btn[4].SetActive (false);
			HookCollider.SetActive (false);
		}
	}

	/// <summary>
	/// Item2's collider is enabled only when the tween completes, so it cannot be tapped while it
	/// moves.
	/// </summary>
	private void Dust2AlphaOk () {
		BM.WordDisp ("10", 2);
		Item2.renderer.enabled = true;
		Go.to(Item2.transform, 0.8f, new GoTweenConfig().localPosition(new Vector3 (70, -150, -1f), false).onComplete (c => {
			Item2.collider.enabled = true;
		}));
	}

	/// <summary>
	/// Disabling the oven's collider makes this run once. Only Dust2's fade passes true as the last
	/// GoAlpha argument.
	/// </summary>
	private void OvenSpriteAction () {
		bool ItemFlg = false;
		for (int i = 0; i < IM.ItemPush.Length; i++) {
			if (IM.ItemPush[i] == false) {continue;}
			if (IM.SpriteName[i] == "oven_brush_x50") {ItemFlg = true;}
		}
		if (ItemFlg == true) {
			GameObject.Find ("OvenSprite").collider.enabled = false;
			IM.UseItemViewDisable ("oven_brush_x50");
			GM.GoAlpha("Dust0", 1f, 0, false);
			GM.GoAlpha("Dust1", 1f, 0, false);
			GM.GoAlpha("Dust2", 1f, 0, true);
		}
	}

	private int[] InputLockNum = new int[4];
	private int[] AnswerLockNum = new int[]{1,0,0,3};
	/// <summary>
	/// The wheel index is the last character of the button name, so LBtn3 gives 3. The first tap on
	/// a hidden digit only reveals it, and later taps add one, wrapping 9 to 0. Example: wheel 3
	/// needs the revealing tap plus three more. The check compares stored digits only, so a
	/// still-hidden wheel counts as 0.
	/// </summary>
	private IEnumerator LockInput (int No) {
		tk2dSprite SettingNum = LNum[No];

		Singleton<SoundManager>.Instance.PlaySE ("Tenkey");

		if (SettingNum.gameObject.renderer.enabled == false) {
			SettingNum.gameObject.renderer.enabled = true;
			yield break;
		}

		InputLockNum[No]++;
		// Digits cycle 0 to 9, then wrap to 0.
		if (InputLockNum[No] == 10) {InputLockNum[No] = 0;}
		SettingNum.SetSprite (InputLockNum[No].ToString());
		int ClearNum = 0;
		for (int i = 0; i < AnswerLockNum.Length; i++) {
			if (AnswerLockNum[i] == InputLockNum[i]) {ClearNum++;}
		}

		if (ClearNum == AnswerLockNum.Length) {
			Singleton<SoundManager>.Instance.PlaySE ("Answer");
			// The wheel buttons are disabled before the 0.4 s steps that open the lock and the
			// box, so the answer cannot change mid-sequence.
			for (int i = 0; i < LBtn.Length; i++) {
				LBtn[i].collider.enabled = false;
			}
			yield return new WaitForSeconds (0.4f);
			GameObject.Find ("LockBar").transform.localPosition = new Vector3 (-50, 160, 0.5f);
			GameObject.Find ("LockBase").transform.localRotation = Quaternion.Euler(0, 0, 10);
			GameObject.Find ("Gimmic_TreasureBoxLock").SetActive (false);
			BM.Btn[2].collider.enabled = false;
			yield return new WaitForSeconds (0.4f);
			BM.GimmicAction ("TreasureBox");
			yield return new WaitForSeconds (0.4f);
			GM.TreasureBoxCoverOpen ("Item3");
			GameObject.Find ("Item4").collider.enabled = true;
			GameObject.Find ("Item4").renderer.enabled = true;
		}
	}

	/// <summary>
	/// GM.FireAlarmCoverAction runs first, and the lever then follows the cover's current sprite.
	/// It is hidden and untappable while the sprite is fire_alarm_cover_01, and shown otherwise.
	/// </summary>
	private void FireAlarmCoverAction () {
		GM.FireAlarmCoverAction ("Item1");
		if (FireAlarmCover.GetCurrentSpriteDef().name == "fire_alarm_cover_01") {
			Gimmic_Lever.renderer.enabled = false;
			Gimmic_Lever.collider.enabled = false;
		}else {
			Gimmic_Lever.renderer.enabled = true;
			Gimmic_Lever.collider.enabled = true;
		}
	}

	/// <summary>
	/// Swaps only from up_pic_x50, so later taps have no effect.
	/// </summary>
	private void UpPicAction () {
		if (UpPic.GetCurrentSpriteDef().name == "up_pic_x50") {
			Pic.SetSprite ("up_pic02_x50");
			UpPic.SetSprite ("up_pic02_x50");
		}
	}
}
