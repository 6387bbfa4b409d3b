/*
 * Runs the stage with the tilt keypad, the fire and the key lock. StageStart caches scene objects
 * and starts the smoke loop, and only then sets PsyrenBeamDispCheck, so Update leaves PsyrenBeam
 * alone until it has been found. While the Tenkey gimmick is open, Update turns device tilt into
 * TBtnPushFlg. TenkyInput scores each of the four buttons by whether the device was tilted its way
 * when pressed. Action routes tap names to handlers, item checks read the selected slot in
 * ItemManager, and a correct keypad sets GameClearFlg so Door opens.
 */
using UnityEngine;
using System.Collections;

public class St9 : MonoBehaviour {
	GameManager GM;
	BtnManager BM;
	ItemManager IM;

	GameObject PsyrenBeam;
	tk2dSprite FireAlarmCover;
	GameObject Gimmic_Lever;
	tk2dSprite GSmokeAnime;
	/// <summary>
	/// FireFighting clears this to end the smoke loop.
	/// </summary>
	bool SmokeAnimeFlg = true;
	bool PsyrenBeamDispCheck;

	GameObject Gimmic_Tenkey;
	tk2dSprite ClearLamp;
	GameObject[] TBtn = new GameObject[4];
	int ClearNum;
	bool GameClearFlg;

	bool AccelerationFlg = true;
	/// <summary>
	/// Update sets these from tilt: 0 for x above 0.5, 1 for y below -0.5, 2 for x below -0.5, and
	/// 3 for y above 0.5.
	/// </summary>
	bool[] TBtnPushFlg = new bool[4];

	tk2dSprite[] InputSprite = new tk2dSprite[4];
	tk2dSprite[] GInput = new tk2dSprite[4];

	void Start () {
		GM = this.gameObject.GetComponent<GameManager> ();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager> ();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager> ();
	}

	void StageStart () {
	
		PsyrenBeam = GameObject.Find ("PsyrenBeam");

		FireAlarmCover =  GameObject.Find ("FireAlarmCover").GetComponent<tk2dSprite>();
		Gimmic_Lever =  GameObject.Find ("Gimmic_Lever");

		for (int i=0;i<TBtn.Length;i++){
			TBtn [i] = GameObject.Find ("TBtn" + i.ToString());
		}
		Gimmic_Tenkey =  GameObject.Find ("Gimmic_Tenkey");
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite>();

		for (int i=0;i<InputSprite.Length;i++){
			InputSprite [i] = GameObject.Find ("Input" + i.ToString()).GetComponent<tk2dSprite>();
			GInput [i] = GameObject.Find ("GInput" + i.ToString()).GetComponent<tk2dSprite>();
		}

		GSmokeAnime =  GameObject.Find ("GSmokeAnime").GetComponent<tk2dSprite>();

		StartCoroutine(SmokeAnime());
		StartCoroutine(LadderMove());
		PsyrenBeamDispCheck = true;
	}
	
	/// <summary>
	/// Each pass waits 4 s, calls GM.GoAlpha with 0, and waits 2 s. It then swaps between
	/// smoke_01_x50 and smoke_02_x50, calls GoAlpha with 255 and restarts itself. If SmokeAnimeFlg
	/// was cleared in the meantime, it stops after the fade-out step.
	/// </summary>
	IEnumerator SmokeAnime(){
		yield return new WaitForSeconds (4);

		string SpriteNo = "1";

		if (GSmokeAnime.GetCurrentSpriteDef ().name == "smoke_01_x50") {
			SpriteNo = "2";
		}

		GM.GoAlpha ("GSmokeAnime", 1, 0,false);
		yield return new WaitForSeconds (2);
		
		if (!SmokeAnimeFlg) {
			yield break;		
		}

		GSmokeAnime.SetSprite ("smoke_0" + SpriteNo + "_x50");
		GM.GoAlpha ("GSmokeAnime", 1, 255,false);
		StartCoroutine(SmokeAnime());		
		
	}

	IEnumerator LadderMove(){
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("Ladder").transform.localPosition = new Vector3 (100, 120, -3.5f);
	}

	public void Action(string ActionName){//アクションを振り分け
		// Item and hint taps return at once, skipping all later checks.
		if (ActionName == "Item0") {
			BM.WordDisp (string.Empty, 14);
			return;
		}

		if (ActionName == "Item1") {
			BM.WordDisp ("5", 4);
			return;
		}

		if (ActionName == "GSmokeAnime") {
			BM.WordDisp ("5", 7);
			return;
		}

		if (ActionName == "TableSprite") {
			BM.WordDisp(string.Empty, 6);
			return;
		}
		if (ActionName == "Post") {
			BM.WordDisp (string.Empty, 17);
			return;
		}

		//=========数字キー========
		if (ActionName.Length>=5){
			if (ActionName.Substring (0, 4) == "TBtn") {
				TenkyInput (int.Parse (ActionName.Substring (4)));
			}
		}		

		
		//=========かわった鍵穴==========
		
		if (ActionName == "LockBase") {
			StartCoroutine(LockRelease ());		
		}

		//===========Gimmic アクション===========
		if (ActionName == "FireAnime"){
			FireFighting();
		}
		if (ActionName == "ShelfT0" || ActionName == "ShelfT1"){
			GM.ShelfTAction(string.Empty);
		}
		if (ActionName == "ShelfB0" || ActionName == "ShelfB1"){
			GM.ShelfBAction(string.Empty);
		}		
		if(ActionName == "LeverStick"){
			GM.LeverStickMove();
		}		
		if(ActionName == "FireAlarmCover"){
			FireAlarmCoverAction();
		}	
		if (ActionName.Length>=8){
			if (ActionName.Substring (0, 8) == "RedPeper") {
				GM.RedPeperMove(int.Parse (ActionName.Substring (ActionName.Length - 1)),string.Empty);		
			}			
		}
		if (ActionName == "Skull"){
			GM.SkullChange(string.Empty);
		}		
		if (ActionName == "Switch"){
			GM.SwitchOnOff(string.Empty,1);
		}
		if (ActionName == "SideTabel"){
			GM.SideTabelChange(string.Empty);
		}	
		if (ActionName == "Door"){
			if (GameClearFlg){
				GM.DoorOpen();
			} else {	
				DoorTap();
			}
		}

		//=======クリア処理=========
		if (ActionName == "ClearObj"){
			GM.GameClear();
		}		
	}

	IEnumerator RateUnDisp(){
		yield return new WaitForSeconds (0.2f);
		BM.WordDisp ("5", 1);
		yield return new WaitForSeconds (0.2f);
		GameObject.Find ("TextCollider").SetActive (false);
	}


	/// <summary>
	/// The door's message depends on whether the key is the selected item.
	/// </summary>
	void DoorTap(){
		bool KeyFlg = false;

		for (int i=0; i<IM.ItemPush.Length; i++) {
			if (IM.ItemPush[i] && IM.SpriteName[i] == "key"){
				KeyFlg = true;		
			}
		}

		if (KeyFlg) {
			BM.WordDisp ("5", 5);
		} else {
			BM.WordDisp (string.Empty, 1);
		}
	}

	void Update(){
		if (AccelerationFlg){
			if (BM.GimmicName == "Tenkey") {
				Vector3 dir = Input.acceleration;
				
				// The flags use hysteresis. An axis past ±0.5 sets its flag, but both flags of
				// that axis clear only once it is back inside ±0.3. For example, x at 0.6 sets
				// flag 0, 0.4 keeps it, and 0.2 clears flags 0 and 2.
				if (dir.x > 0.5){
					TBtnPushFlg[0] = true;
				}
				if (dir.y < -0.5){
					TBtnPushFlg[1] = true;
				}
				if (dir.x < -0.5){
					TBtnPushFlg[2] = true;
				}
				if (dir.y > 0.5){
					TBtnPushFlg[3] = true;
				}
				
				if (dir.x < 0.3 && dir.x > -0.3){
					TBtnPushFlg[0] = false;
					TBtnPushFlg[2] = false;
				}	
				if (dir.y < 0.3 && dir.y > -0.3){
					TBtnPushFlg[1] = false;
					TBtnPushFlg[3] = false;
				}		
			}			
		}

		if (!PsyrenBeamDispCheck) {
			return;		
		}

		// The beam is hidden while any gimmick or gimmick item view is open and shown again when
		// both names are empty. The renderer is changed only when its state differs.
		if (BM.GimmicName != string.Empty || BM.GimmicItemName != string.Empty) {
			if (PsyrenBeam.renderer.enabled){
				PsyrenBeam.renderer.enabled = false;
			}		
		} else if (BM.GimmicName == string.Empty && BM.GimmicItemName == string.Empty){
			if (PsyrenBeam.renderer.enabled == false) {
				PsyrenBeam.renderer.enabled = true;		
			}		
		}
	}

	//==========数字キー==========

	void TenkyInput(int No){
		Singleton<SoundManager>.Instance.PlaySE ("Tenkey");
		// Each button takes one press; its disabled collider also marks it as entered.
		TBtn [No].collider.enabled = false;

		// A press is correct only if the device is tilted that button's way at the moment of the
		// press.
		if (TBtnPushFlg [No]) {
			InputSprite [No].SetSprite ("ten_key_lamp_03");
			GInput [No].SetSprite ("ten_key_lamp_03");
			ClearNum ++;
		} else {
			InputSprite [No].SetSprite ("ten_key_lamp_02");
			GInput [No].SetSprite ("ten_key_lamp_02");
		}

		int EndOfInput = 0;

		for (int i=0; i<TBtn.Length; i++) {
			if (TBtn[i].collider.enabled == false) {
				EndOfInput ++;
			}
		}

		// Scoring waits until all four buttons are pressed, and press order doesn't matter. For
		// example, three tilted presses and one level press give ClearNum 3 and lead to NotClear.
		if (EndOfInput == TBtn.Length) {
			if (ClearNum == TBtn.Length) {
				Singleton<SoundManager>.Instance.PlaySE ("Answer");
				BM.WordDisp(string.Empty, 15);
				ClearLamp.SetSprite("clear_lamp_02");
				Gimmic_Tenkey.collider.enabled = false;
				GameClearFlg = true;
				GameObject.Find ("ReturnBtn").collider.enabled = false;
			} else {
				NotClear();
			}
		}
	}

	void NotClear (){

		//不正解
		Singleton<SoundManager>.Instance.PlaySE ("NotAnswer");
		BM.WordDisp (string.Empty, 2);

		// ClearNum is reset here so the next round counts from zero; Format re-enables the buttons
		// after one second.
		ClearNum = 0;
		StartCoroutine (Format ());
	}
	
	IEnumerator Format () {
		for (int i=0; i<InputSprite.Length; i++) {
			InputSprite[i].SetSprite("ten_key_lamp_02");
			GInput[i].SetSprite("ten_key_lamp_02");
		}
		BM.WordsClose.collider.enabled = false;
		yield return new WaitForSeconds (1);
		BM.WordsClose.collider.enabled = true;
		BM.WordsBg.SetActive (false);
		BM.Btn [2].collider.enabled = true;
		BM.Btn [2].renderer.enabled = true;
		
		for (int i=0; i<InputSprite.Length; i++) {
			InputSprite[i].SetSprite("ten_key_lamp_01");
			GInput[i].SetSprite("ten_key_lamp_01");
		}

		// Re-enabling the colliders also resets the entered count that TenkyInput derives from
		// them.
		for (int i=0;i<TBtn.Length;i++){
			TBtn[i].gameObject.collider.enabled = true;
		}
	}

	IEnumerator LockRelease () {
		
		bool KeyFlg = false;
		
		// Only a selected key opens the lock. The key view is then disabled and the box opens in
		// 0.4 s steps, with its cover opened using Item2.
		for (int i=0; i<IM.ItemPush.Length; i++) {
			if (IM.ItemPush[i] && IM.SpriteName[i] == "key"){
				KeyFlg = true;
			}
		}

		if (KeyFlg) {
			IM.UseItemViewDisable ("key");
			yield return new WaitForSeconds(0.4f);
			GameObject.Find ("LockBar").transform.localPosition = new Vector3 (-50, 160, 0.5f); 
			GameObject.Find ("LockBase").transform.localRotation = Quaternion.Euler (0, 0, 10);
			GameObject.Find ("Gimmic_TreasureBoxLock").SetActive (false);			
			BM.Btn [2].collider.enabled = false;
			yield return new WaitForSeconds(0.4f);
			BM.GimmicAction("TreasureBox");
			yield return new WaitForSeconds(0.4f);
			GM.TreasureBoxCoverOpen("Item2");
		}
	}

	void Item0AlphaOk(){
		BM.WordDisp ("5", 6);
		GameObject.Find ("Item0").collider.enabled = true;
		// Deactivating PsyrenBeam keeps it out of view for good, since Update only toggles its
		// renderer.
		PsyrenBeam.SetActive (false);
	}
	
	void FireFighting(){
		bool FireFightingFlg = false;
		
		for (int i=0; i<IM.ItemPush.Length; i++) {
			// This needs the sho_kaki item selected. It fades out the fire and its gimmick copy,
			// fades Item0 in, and clears SmokeAnimeFlg so the smoke loop exits at its next check.
			if (IM.ItemPush[i] && IM.SpriteName[i] == "sho_kaki"){
				FireFightingFlg = true;
			}
		}

		if (FireFightingFlg) {
			IM.UseItemViewDisable ("sho_kaki");
			GameObject.Find ("FireAnime").collider.enabled = false;
			GM.GoAlpha ("FireAnime", 1, 0,false);
			GM.GoAlpha ("GFireAnime", 1, 0,false);
			GM.GoAlpha ("Item0", 1.2f, 255, true);
			GSmokeAnime.gameObject.collider.enabled = false;
			SmokeAnimeFlg = false;
		}
	}
	
	void FireAlarmCoverAction () {
		
		GM.FireAlarmCoverAction ("Item1");
		
		// After GM toggles the cover, the lever's visibility and tapability follow the cover
		// sprite; the lever is hidden while the sprite is fire_alarm_cover_01.
		if (FireAlarmCover.GetCurrentSpriteDef ().name == "fire_alarm_cover_01") {
			Gimmic_Lever.renderer.enabled = false;
			Gimmic_Lever.collider.enabled = false;
		} else {
			Gimmic_Lever.renderer.enabled = true;
			Gimmic_Lever.collider.enabled = true;
		}
		
	}
}
