/*
 * Runs the puzzles of one stage. Start caches the managers, and StageStart looks up the scene
 * objects. Action routes each tapped object name to a handler, and many of its branches rely on
 * StageStart having run. Entered ten-key digits live as children of Num, named by position, and
 * ClearCheck compares them with ClearString; success sets GameClearFlg, which lets Door open. The
 * three-dial lock opens the treasure box and shows TreasureBoxSprite2, whose four nails need the
 * driver item; once all are out, the box gives a hint.
 */
using UnityEngine;
using System.Collections;

public class St8 : MonoBehaviour {
	GameManager GM;
	BtnManager BM;
	ItemManager IM;

	tk2dSprite SheepSprite;

	GameObject TreasureBoxSprite2;
	GameObject Gimmic_Tenkey;
	tk2dSprite ClearLamp;
	tk2dSprite InputSprite;
	tk2dSprite GInput;
	GameObject Num;

	GameObject[] Nail = new GameObject[4];
	int NailRemove;
	bool NailRemoveFlg;
	GameObject[] TBtn = new GameObject[10];
	/// <summary>
	/// These are the x positions for digits. The newest always sits at index 0 (85) and older ones
	/// step left: with three digits shown, the fourth press puts No2 at 30, No1 at -25 and No0 at
	/// -80.
	/// </summary>
	int[] NumPos = new int[4]{ 85, 30, -25,-80};
	
	GameObject[] LBtn = new GameObject[3];
	tk2dSprite[] LNum = new tk2dSprite[3];
	int[] InputLockNum = new int[3];
	/// <summary>
	/// The target value for each dial, indexed like LBtn0..2 and LNum0..2; every dial starts at 0.
	/// </summary>
	int[] AnswerLockNum = new int[3]{ 5, 6, 4 };
	string[] InputString = new string[4];
	/// <summary>
	/// The expected sprite definition names of the entered digits, in press order.
	/// </summary>
	string[] ClearString = new string[4]{"4","8","5","1"};
	bool GameClearFlg;

	void Start () {
		GM = this.gameObject.GetComponent<GameManager> ();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager> ();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager> ();
	}

	void StageStart () {

		SheepSprite = GameObject.Find("SheepSprite").GetComponent<tk2dSprite>();

		for (int i=0; i<Nail.Length;i++){
			Nail [i] = GameObject.Find ("Nail" + i.ToString());
		}
		
		for (int i=0;i<LBtn.Length;i++){
			LBtn [i] = GameObject.Find ("LBtn" + i.ToString());
			LNum [i] = GameObject.Find ("LNum" + i.ToString()).GetComponent<tk2dSprite>();
		}

		TreasureBoxSprite2 = GameObject.Find ("TreasureBoxSprite2");
		// This stays hidden until the dial lock is solved in LockInput.
		TreasureBoxSprite2.SetActive (false);

		Gimmic_Tenkey =  GameObject.Find ("Gimmic_Tenkey");
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite>();
		InputSprite = GameObject.Find("Input").GetComponent<tk2dSprite>();
		GInput = GameObject.Find("GInput").GetComponent<tk2dSprite>();
		Num = GameObject.Find ("Num");

		for (int i=0;i<TBtn.Length;i++){
			TBtn [i] = GameObject.Find ("TBtn" + i.ToString());
		}
		
		StartCoroutine(LadderMove());
	}
	

	IEnumerator LadderMove(){
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("Ladder").transform.localPosition = new Vector3 (100, 120, -3.5f);
	}

	public void Action(string ActionName){//アクションを振り分け


		//=========問題のヒント========

		if (ActionName == "HintObj") {
			BM.WordDisp ("8", 1);
		}
		if (ActionName == "TableSprite") {
			BM.WordDisp (string.Empty, 6);
		}
		if (ActionName == "Post") {
			BM.WordDisp (string.Empty, 17);		
		}

		//=========数字キー========
		if (ActionName.Length>=5){
			// Names such as TBtn7 carry the digit after the four-letter prefix; the length check
			// keeps Substring in range.
			if (ActionName.Substring (0, 4) == "TBtn") {
				TenkyInput (int.Parse (ActionName.Substring (4)));
			}
		}
		if (ActionName == "ReturnBtn") {
			ClearCheck();
		}

		
		//=========数字ロック==========
		
		if (ActionName.Length>=4){
			// Only the last character is read, so dial indices must be single digits.
			if (ActionName.Substring (0, 4) == "LBtn") {
				StartCoroutine(LockInput (int.Parse (ActionName.Substring (ActionName.Length - 1))));
			}		
		}

		//=========ネジ==========
		if (ActionName.Length==5){
			// Together with the exact length of 5, this matches Nail0 to Nail9, but only indices
			// 0..3 exist in Nail.
			if (ActionName.Substring (0, 4) == "Nail") {
				NailAction(int.Parse (ActionName.Substring (ActionName.Length - 1)));
			}		
		}

		if (ActionName == "TreasureBoxSprite2") {
			// The box gives its hint only after all four nails are out.
			if(NailRemoveFlg){
				BM.GimmicAction("Hint");
			}
		}
	
		//=========羊==========
		if(ActionName == "SheepSprite"){
			// SheepChange renames the sheep to HintObj, so later taps on it reach the HintObj
			// branch above instead.
			SheepChange();
		}

			//===========Gimmic アクション===========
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
			GM.FireAlarmCoverAction("Gimmic_Lever");
		}		
		if (ActionName.Length>=8){
			if (ActionName.Substring (0, 8) == "RedPeper") {
				GM.RedPeperMove(int.Parse (ActionName.Substring (ActionName.Length - 1)),string.Empty);		
			}				
		}
		if (ActionName == "Skull"){
			GM.SkullChange("Item0");
		}
		if (ActionName == "Switch"){
			GM.SwitchOnOff(string.Empty,1);
		}
		if (ActionName == "SideTabel"){
			GM.SideTabelChange(string.Empty);
		}
		if (ActionName == "Door"){
			// GameClearFlg is set only by a correct ten-key entry in ClearCheck.
			if (GameClearFlg){
			GM.DoorOpen();
			} else {	
			BM.WordDisp (string.Empty, 1);
			}
		}
		

		//=======クリア処理=========
		if (ActionName == "ClearObj"){
			GM.GameClear();
		}	
	}

	//==========数字キー==========

	void TenkyInput(int No){
		Singleton<SoundManager>.Instance.PlaySE ("Tenkey");
		// The child count of Num is the number of digits entered so far. At four digits, further
		// presses only play the sound.
		int NumChildNum = Num.transform.childCount;

		if (NumChildNum == ClearString.Length) {
			return;
		}

		// The prefab is chosen by digit, but the instance is renamed by position, so No0 is always
		// the first press. ClearCheck and NotClear find digits by these names.
		GameObject newNum = (GameObject)Instantiate(Resources.Load("No" + No.ToString()));
		newNum.transform.parent = Num.transform;
		newNum.name = "No" + NumChildNum.ToString ();
		newNum.transform.localPosition = new Vector3 (NumPos [0], 0, -1);

		// The first digit needs no shifting.
		if (NumChildNum == 0) {
			return;
		}

		for (int i=0; i<NumChildNum; i++) {
			GameObject.Find ("No" + i.ToString ()).transform.localPosition = new Vector3 (NumPos [NumChildNum - i], 0, -1);
		}

	}

	void ClearCheck(){
		int NumChildNum = Num.transform.childCount;

		// An entry of fewer than four digits counts as a wrong answer.
		if (NumChildNum != ClearString.Length) {
			NotClear();
			return;
		}

		int ClearNum = 0;
		for (int i=0; i<ClearString.Length; i++) {
			// Reading No0..No3 checks the digits in press order, and each sprite definition name
			// must equal the expected digit string.
			string NumName = GameObject.Find("No" + i.ToString()).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
			if (ClearString[i] == NumName){
				ClearNum ++;
			}
		}		

		if (ClearNum != ClearString.Length) {
			NotClear();
			return;
		}

		//正解処理
		Singleton<SoundManager>.Instance.PlaySE ("Answer");
		BM.WordDisp(string.Empty, 15);
		ClearLamp.SetSprite("clear_lamp_02");
		InputSprite.SetSprite("ten_key_lamp_03");
		GInput.SetSprite("ten_key_lamp_03");
		// The keypad, its return key and every digit button are disabled so the solved code can't
		// be changed.
		Gimmic_Tenkey.collider.enabled = false;
		GameClearFlg = true;
		GameObject.Find ("ReturnBtn").collider.enabled = false;

		for (int i=0;i<TBtn.Length;i++){
			TBtn[i].gameObject.collider.enabled = false;
		}
	}

	void NotClear (){
		int NumChildNum = Num.transform.childCount;

		//不正解
		Singleton<SoundManager>.Instance.PlaySE ("NotAnswer");
		InputSprite.SetSprite("ten_key_lamp_02");
		GInput.SetSprite("ten_key_lamp_02");
		BM.WordDisp (string.Empty, 2);
		
		// Format restores the lamps after one second. Meanwhile the digit objects are destroyed
		// (Unity applies Destroy at the end of the frame), which empties the input for the next
		// try.
		StartCoroutine (Format ());
		
		for (int i=0; i<NumChildNum; i++) {
			Destroy(GameObject.Find("No" + i.ToString()));
		}
	}

	IEnumerator Format () {
		InputSprite.SetSprite("ten_key_lamp_02");
		GInput.SetSprite("ten_key_lamp_02");
		// The close button stays disabled during the one-second wait so the message can't be
		// dismissed early. Afterwards the message backdrop is hidden and Btn[2] is shown and
		// enabled again.
		BM.WordsClose.collider.enabled = false;
		yield return new WaitForSeconds (1);
		BM.WordsClose.collider.enabled = true;
		BM.WordsBg.SetActive (false);
		BM.Btn [2].collider.enabled = true;
		BM.Btn [2].renderer.enabled = true;
		InputSprite.SetSprite("ten_key_lamp_01");
		GInput.SetSprite("ten_key_lamp_01");
	}
	
	//==========ネジ==========


	void NailAction(int No){
		bool DriverFlg = false;
		for (int i=0; i<IM.ItemPush.Length; i++) {
			// Any selected item slot whose sprite is driver counts; without one, the tap does
			// nothing.
			if (IM.ItemPush[i] && IM.SpriteName[i] == "driver"){
				DriverFlg = true;		
			}
		}

		if (DriverFlg) {
			Singleton<SoundManager>.Instance.PlaySE ("ネジを外す音");
			// Each removed nail is deactivated. When the count reaches Nail.Length (4), the box
			// hint unlocks.
			NailRemove ++;
			Nail [No].SetActive (false);
			if (NailRemove == Nail.Length) {
				NailRemoveFlg = true;
			} 
		}
	}
	

	//==========数字ロック==========

	IEnumerator LockInput(int No){
		Singleton<SoundManager>.Instance.PlaySE ("Tenkey");

		// A dial's first tap only reveals its digit (0) without changing it.
		if (LNum [No].gameObject.renderer.enabled == false) {
			LNum [No].gameObject.renderer.enabled = true;
			yield break;
		}

		InputLockNum [No]++;
		// Digits wrap from 9 back to 0.
		if (InputLockNum [No] == 10) {
			InputLockNum [No] = 0;		
		}

		LNum [No].SetSprite (InputLockNum [No].ToString ());

		int ClearNum = 0;

		// Every tap rechecks all three dials, not just the one that changed.
		for (int i=0;i<AnswerLockNum.Length;i++){
			if (AnswerLockNum[i] == InputLockNum[i]){
				ClearNum ++;
			}
		}
		
		//正解処理
		if (ClearNum == AnswerLockNum.Length) {
			Singleton<SoundManager>.Instance.PlaySE ("Answer");
			// On success the dials are locked. Then, in 0.4 s steps, the lock is moved aside, the
			// box view opens and the lid opens. Finally TreasureBoxSprite2 is revealed for the
			// nails.
			for (int i=0;i<LBtn.Length;i++){
				LBtn[i].collider.enabled = false;
			}
			yield return new WaitForSeconds(0.4f);
			GameObject.Find ("LockBar").transform.localPosition = new Vector3 (-50, 160, 0.5f); 
			GameObject.Find ("LockBase").transform.localRotation = Quaternion.Euler (0, 0, 10);
			GameObject.Find ("Gimmic_TreasureBoxLock").SetActive (false);
			BM.Btn [2].collider.enabled = false;
			yield return new WaitForSeconds(0.4f);
			BM.GimmicAction("TreasureBox");
			yield return new WaitForSeconds(0.4f);
			GM.TreasureBoxCoverOpen(string.Empty);
			TreasureBoxSprite2.SetActive(true);
		}

	}	
	
	//==========羊==========
	void SheepChange(){
		// Only the first sprite is swapped; after that this check fails and later taps change
		// nothing here.
		if (SheepSprite.GetCurrentSpriteDef ().name == "up_sheep01_x50") {
			SheepSprite.SetSprite ("up_sheep02_x50");
			SheepSprite.gameObject.name = "HintObj";
		}	
	}

}
