/*
 * Runs another stage's puzzles: Action routes each tapped name to GM's shared routines or to this
 * stage's handlers, using objects cached in StageStart. Twelve colour buttons each cycle through
 * five colours, and matching TBtnAnswer on all of them lights the clear lamp and sets
 * GameClearFlg, which the door checks. Removing the four screws with a selected driver sets
 * NailRemoveFlg, and only then can the glass plate be faded out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class St7 : MonoBehaviour {
	GameManager GM;
	BtnManager BM;
	ItemManager IM;
	GameObject Gimmic_Tenkey;
	GameObject[] Nail = new GameObject[4];
	tk2dSprite[] TBtn = new tk2dSprite[12];
	tk2dSprite[] GBtn = new tk2dSprite[12];
	/// <summary>
	/// Colour index per button, from 0 to 4. It indexes the R, G and B arrays together.
	/// </summary>
	int[] TBtnCnt = new int[12];
	/// <summary>
	/// Required colour index per button, by position. For example, TBtn1 needs one tap and TBtn9
	/// needs three.
	/// </summary>
	int[] TBtnAnswer = {1, 0, 2, 0, 0, 2, 0, 1, 3, 0, 0, 3};
	tk2dSprite ClearLamp;
	tk2dSprite InputSprite;
	tk2dSprite GInput;
	GameObject Item1;
	GameObject Item2;
	float[] R = {255/255f, 209/255f, 3/255f, 38/255f, 250/255f};
	float[] G = {255/255f, 39/255f, 53/255f, 150/255f, 130/255f};
	float[] B = {255/255f, 6/255f, 200/255f, 18/255f, 4/255f};
	bool UpPeper;
	int NailRemove;
	bool NailRemoveFlg;
	bool GameClearFlg;

	void Start () {
		GM = gameObject.GetComponent<GameManager>();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager>();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager>();	
	}

	//ステージスタート用関数
	void StageStart(){
		for(int i=0;i<Nail.Length;i++){
			Nail[i] = GameObject.Find ("Nail"+i);
		}
		for(int i=0;i<TBtn.Length;i++){
			TBtn[i] = GameObject.Find ("TBtn"+(i+1)).GetComponent<tk2dSprite>();
			GBtn[i] = GameObject.Find ("GBtn"+(i+1)).GetComponent<tk2dSprite>();
			TBtnCnt[i] = 0;
		}
		Gimmic_Tenkey = GameObject.Find ("Gimmic_Tenkey");
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite>();
		InputSprite = GameObject.Find ("Input").GetComponent<tk2dSprite>();
		GInput = GameObject.Find ("GInput").GetComponent<tk2dSprite>();
		Item1 = GameObject.Find ("Item1");
		Item2 = GameObject.Find ("Item2");
		StartCoroutine (LadderMove ());
	}

	//ハシゴの移動
	IEnumerator LadderMove(){
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("Ladder").transform.localPosition = new Vector3 (100f, 120f, -3.5f);
	}
		

	//アクション用関数
	public void Action(string ActionName){

		//アイテム1,2のセリフ
		if(ActionName == "Item1" || ActionName == "Item2"){
			if(!Item1.activeSelf && !Item2.activeSelf){
				BM.WordDisp ("7", 1);
			}
		}
		//郵便受けのセリフ
		else if(ActionName == "Post"){
			BM.WordDisp (string.Empty, 17);
		}
		//金庫の鍵
		else if(ActionName == "TreasureBoxLock"){
			GameObject.Find ("TreasureBoxLock").SetActive (false);
			GM.TreasureBoxCoverOpen (string.Empty);
			BM.WordDisp (string.Empty, 6);
		}
		//10キーのボタン
		else if(ActionName.Length >= 4 && ActionName.Substring(0, 4) == "TBtn"){
			// The digits after "TBtn" give a 1-based button number, so "TBtn12" reaches
			// TenkeyInput(12) and index 11.
			TenkeyInput (int.Parse (ActionName.Substring (4)));
		}
		//ガラス板
		else if(ActionName == "GlassPlate"){
			if(NailRemoveFlg){
				GlassPlateAction ();
			}
		}
		//ネジ
		else if(ActionName.Length == 5 && ActionName.Substring(0, 4) == "Nail"){
			NailAction (int.Parse (ActionName.Substring (ActionName.Length - 1)));
		}

		//本棚のアクション
		else if(ActionName == "ShelfT0" || ActionName == "ShelfT1"){
			GM.ShelfTAction (string.Empty);
		}
		else if(ActionName == "ShelfB0" || ActionName == "ShelfB1"){
			GM.ShelfBAction (string.Empty);
		}
			
		//レバーの棒
		else if(ActionName == "LeverStick"){
			GM.LeverStickMove ();
		}

		//火災報知機カバー
		else if(ActionName == "FireAlarmCover"){
			GM.FireAlarmCoverAction ("Gimmic_Lever");
		}

		//赤唐辛子
		else if(ActionName.Length >= 8 && ActionName.Substring(0, 8) == "RedPeper"){
			GM.RedPeperMove (int.Parse (ActionName.Substring (ActionName.Length - 1)), string.Empty);
		}

		//ドクロアクション
		else if(ActionName == "Skull"){
			GM.SkullChange ("Item0");
		}

		//スイッチアクション
		else if(ActionName == "Switch"){
			GM.SwitchOnOff (string.Empty, 1);
		}

		//サイドテーブルアクション
		else if(ActionName == "SideTabel"){
			GM.SideTabelChange (string.Empty);
		}

		//テーブルの穴
		else if(ActionName == "TableHole"){
			BM.WordDisp ("06", 0);
		}

		//ドアアクション
		else if(ActionName == "Door"){
			if(GameClearFlg){
				GM.DoorOpen ();
			}
			else{
				BM.WordDisp (string.Empty, 1);
			}
		}

		//クリアオブジェクト
		else if(ActionName == "ClearObj"){
			GM.GameClear ();
		}
	}

	void Update(){
		// Checked every frame until one of the two pepper items is shown in BM. The dialogue then
		// plays once and UpPeper stops further checks.
		if(!UpPeper){
			if(BM.GimmicItemName == "pepper_orange" || BM.GimmicItemName == "pepper_blue"){
				//赤とんがらしを見つける
				BM.WordDisp ("7", 2);
				UpPeper = true;
			}
		}
	}
		

	//10キー入力
	void TenkeyInput(int No){
		SoundManager.Instance.PlaySE ("Tenkey");
		// Wraps after R.Length (5) steps. A button tapped five times returns to colour 0.
		TBtnCnt [No - 1] ++;
		if (TBtnCnt [No - 1] == R.Length) {
			TBtnCnt [No - 1] = 0;
		}
		// The touched button and its GBtn counterpart get the same colour.
		TBtn [No - 1].color = new Color (R [TBtnCnt [No - 1]], G [TBtnCnt [No - 1]], B [TBtnCnt [No - 1]], 1);
		GBtn [No - 1].color = new Color (R [TBtnCnt [No - 1]], G [TBtnCnt [No - 1]], B [TBtnCnt [No - 1]], 1);
		int ClearCnt = 0;
		for (int i = 0; i < TBtnAnswer.Length; i++) {
			if (TBtnCnt[i] == TBtnAnswer[i]) {
				ClearCnt ++;
			}
		}
		// Every button must equal its answer. When solved, all button colliders are disabled,
		// which freezes the combination.
		if (ClearCnt == TBtnAnswer.Length) {
			SoundManager.Instance.PlaySE ("Answer");
			BM.WordDisp (string.Empty, 15);
			ClearLamp.SetSprite ("clear_lamp_02");
			InputSprite.SetSprite ("ten_key_lamp_03");
			GInput.SetSprite ("ten_key_lamp_03");
			Gimmic_Tenkey.collider.enabled = false;
			GameClearFlg = true;
			for(int i=0;i<TBtn.Length;i++){
				TBtn[i].gameObject.collider.enabled = false;
			}
		}
	}

	//フライパンを置いた時に置いたアイテムのコライダー表示
	void GlassPlateAlphaOk(){
		Item1.collider.enabled = true;
		Item2.collider.enabled = true;
	}


	//ガラス板のアクション
	void GlassPlateAction(){
		// Clearing the flag makes further GlassPlate taps do nothing in Action.
		NailRemoveFlg = false;
		GameObject Item = GameObject.Find ("GlassPlate");
		Item.collider.enabled = false;
		GM.GoAlpha ("GlassPlate", 0.3f, 0, true);
	}


	//ネジのアクション
	void NailAction(int No){
		bool DriverFlg = false;
		for(int i=0;i<IM.ItemPush.Length;i++){
			if(IM.ItemPush[i] && IM.SpriteName[i] == "driver"){
				DriverFlg = true;
			}
		}
		if(DriverFlg){
			SoundManager.Instance.PlaySE ("ネジを外す音");
			// Each tap with a driver deactivates one nail and adds one to the count. NailRemoveFlg
			// is set when the count equals Nail.Length, which is 4.
			NailRemove ++;
			Nail [No].SetActive (false);
			if(NailRemove == Nail.Length){
				NailRemoveFlg = true;
			}
		}
	}
}
