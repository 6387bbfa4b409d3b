/*
 * Runs a stage built around four actions: shaking the device opens a bottle, the opened bottle is
 * poured into a glass, a button item opens a drawer, and a key held in the first slot opens the
 * door. Action sends tapped names to these handlers or to shared GameManager and BtnManager ones.
 * StageStart caches the scene objects, and the Corona flags carry state from Update to
 * GlassAction.
 */
using UnityEngine;
using System.Collections;

public class St2 : MonoBehaviour {
	private GameManager GM;
	private BtnManager BM;
	private ItemManager IM;

	private GameObject Corona;
	private tk2dSprite[] Bubble = new tk2dSprite[3];
	private tk2dSprite CoronaBeer;
	private GameObject CoronaCap;
	private GameObject Item1;
	private GameObject ItemBtn;
	private GameObject TenkeyBlk;
	private GameObject TenkeyDrawer;
	private tk2dSprite ClearLamp;

	private bool ShakeFlg = true;
	private bool ShakeCheckFlg = true;
	private int CheckCnt;
	private bool CoronaOpenFlg;
	private bool GameClearFlg;

	void Start () {
		GM = this.gameObject.GetComponent<GameManager> ();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager> ();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager> ();
	}


	private void StageStart () {
		Corona = GameObject.Find ("Corona");
		for (int i = 0; i < Bubble.Length; i++) {
			Bubble[i] = GameObject.Find ("Bubble" + i.ToString ()).GetComponent<tk2dSprite> ();
		}
		CoronaBeer = GameObject.Find ("CoronaBeer").GetComponent<tk2dSprite> ();
		CoronaCap = GameObject.Find ("CoronaCap");
		Item1 = GameObject.Find ("Item1");
		ItemBtn = GameObject.Find ("ItemBtn");
		TenkeyBlk = GameObject.Find ("TenkeyBlk");
		TenkeyDrawer = GameObject.Find ("TenkeyDrawer");
		// The drawer is cached before being deactivated, since GameObject.Find does not return
		// inactive objects. DrawerAction turns it back on.
		TenkeyDrawer.SetActive (false);
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite> ();
	}

	public void Action (string ActionName) {
		if (ActionName == "Item1") {
			BM.WordDisp ("2", 1);
		} else if (ActionName == "Item2") {
			BM.WordDisp (string.Empty, 14);
		} else if (ActionName == "TableSprite") {
			BM.WordDisp (string.Empty, 6);
		} else if (ActionName == "DummyBtn") {
			TenkeyAction ();
		} else if (ActionName == "GlassSprite") {
			GlassAction ();
		} else if (ActionName == "Post") {
			BM.WordDisp (string.Empty, 17);
		} else if (ActionName.Length >= 8 && ActionName.Substring (0, 8) == "RedPeper") {
			GM.RedPeperMove (int.Parse (ActionName.Substring (ActionName.Length - 1)), string.Empty);
		} else if (ActionName == "Skull") {
			GM.SkullChange (string.Empty);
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
	/// Checks only the first item slot for the key.
	/// </summary>
	private void DoorTap () {
		bool GameClearFlg = false;
		if (IM.ItemPush[0] == true && IM.SpriteName[0] == "key") {GameClearFlg = true;}
		if (GameClearFlg == true) {
			GM.DoorOpen ();
			IM.UseItemViewDisable ("key");
			ClearLamp.SetSprite ("clear_lamp_02");
		} else {
			BM.WordDisp (string.Empty, 1);
		}
	}

	/// <summary>
	/// Button 2's collider stays off through both half-second waits and after GimmicAction. It
	/// comes back on only once the drawer is shown.
	/// </summary>
	private IEnumerator DrawerAction () {
		BM.Btn[2].collider.enabled = false;
		yield return new WaitForSeconds (0.5f);
		BM.GimmicAction ("Phone");
		BM.Btn[2].collider.enabled = false;
		yield return new WaitForSeconds (0.5f);
		Singleton<SoundManager>.Instance.PlaySE ("キャッシャー01");
		TenkeyDrawer.SetActive (true);
		BM.Btn[2].collider.enabled = true;
	}

	private void TenkeyAction () {
		if (IM.ItemPush[0] == true && IM.SpriteName[0] == "item_btn_5") {
			Singleton<SoundManager>.Instance.PlaySE ("switch01");
			GameObject.Find ("DummyBtn").SetActive (false);
			IM.UseItemViewDisable ("item_btn_5");
			TenkeyBlk.SetActive (false);
			StartCoroutine (DrawerAction ());
		}
	}

	private IEnumerator Bubble0Waittime () {
		yield return new WaitForSeconds (2.5f);
		Item1.collider.enabled = true;
	}

	/// <summary>
	/// Fades Bubble0 out over 1.5 s and enables Item1's collider 2.5 s later, after the fade ends.
	/// </summary>
	private void Bubble0AlphaOk () {
		ItemBtn.renderer.enabled = true;
		GM.GoAlpha("Bubble0", 1.5f, 0, false);
		StartCoroutine (Bubble0Waittime ());
	}

	private void GlassAction () {
		// Needs the bottle selected in slot 0 and already opened. Clearing CoronaOpenFlg and the
		// glass collider makes the pour happen once.
		if (IM.ItemPush[0] == true && IM.SpriteName[0] == "corona_x100" && CoronaOpenFlg == true) {
			GameObject.Find ("GlassSprite").collider.enabled = false;
			GM.GoClipRect("GlassBeer", 0.8f, 1, false);
			GM.GoClipRect("GBeer", 0.8f, 1, false);
			GM.GoAlpha("Bubble0", 1, 255, true);
			IM.UseItemViewDisable ("corona_x100");
			CoronaOpenFlg = false;
		}
	}

	private void CoronaOpen () {
		Singleton<SoundManager>.Instance.PlaySE ("栓抜き");
		ShakeFlg = false;
		CoronaBeer.SetSprite ("up_corona_beer02");
		Go.to (CoronaCap.transform, 0.1f, new GoTweenConfig().localPosition (new Vector3 (100, 360, -1), false).localRotation (new Vector3 (0, 0, 330), false).onComplete (c => {
		}));
		Bubble[2].gameObject.renderer.enabled = true;
		CoronaOpenFlg = true;
		GM.GoAlpha("Bubble1", 0.8f, 0, false);
		GM.GoAlpha("Bubble2", 0.8f, 0, false);
		GM.GoAlpha("CoronaCap", 0.8f, 0, false);
	}

	/// <summary>
	/// Counts shakes only while corona_x100 is the gimmic item and the bottle is not yet open. A
	/// shake is x acceleration above 0.5 while armed, and a tilt below -0.5 re-arms it.
	/// ShakeCheckFlg starts true, so the device must first tilt negative. Count 2 shows a bubble, 3
	/// changes it, and 5 calls CoronaOpen, which clears ShakeFlg and stops counting.
	/// </summary>
	void Update () {
		if (BM.GimmicItemName == "corona_x100" && ShakeFlg == true) {
			Vector3 Accele = Input.acceleration;
			if (Accele.x > 0.5f && ShakeCheckFlg == false) {
				CheckCnt++;
				ShakeCheckFlg = true;
				if (CheckCnt == 2) {
					Bubble[1].gameObject.renderer.enabled = true;
				}
				if (CheckCnt == 3) {
					Bubble[1].SetSprite ("up_corona_bubble02");
				}
				if (CheckCnt == 5) {
					CoronaOpen ();
				}
			}
			if (Accele.x < -0.5f && ShakeCheckFlg == true) {
				ShakeCheckFlg = false;
			}
		}
	}
}
