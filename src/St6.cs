/*
 * Runs one stage's puzzles: Action receives a tapped object's name and routes it either to shared
 * scene routines on GM or to this stage's own handlers, which check the item selected in IM before
 * changing the scene. StageStart looks up and caches the scene objects that every handler and
 * coroutine uses, so it has to run before any of them. The puzzles share state through flags. The
 * slit lock sets ChargerComplete[1] and the outlet sets ChargerComplete[0]. The next screen change
 * after both are set upgrades the charger and sets BatteryFlg. That flag then decides which
 * collider the battery cover exposes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class St6 : MonoBehaviour {
	GameManager GM;
	BtnManager BM;
	ItemManager IM;
	GameObject Item1;
	GameObject UpPic;
	GameObject Pic;
	/// <summary>
	/// Slit, Slider and HoleBus are filled by name with an index suffix in StageStart (Slit0–Slit3,
	/// HoleBus0–HoleBus2).
	/// </summary>
	GameObject[] Slit = new GameObject[4];
	GameObject[] Slider = new GameObject[4];
	/// <summary>
	/// Local y position for each slider setting. It is indexed by InputLockNum values, which run 0
	/// to 3.
	/// </summary>
	int[] SliderYPos = { -90, -30, 30, 90 };
	/// <summary>
	/// Target setting for each slit. The lock opens only when every InputLockNum entry equals the
	/// entry here.
	/// </summary>
	int[] AnswerLockNum = { 1, 3, 2, 3 };
	int[] InputLockNum = new int[4];
	tk2dSprite Item6;
	tk2dSprite ChargerLamp;
	tk2dSprite ChargerBattery;
	GameObject ChargerBatteryCover;
	/// <summary>
	/// Closed position of the battery cover, taken once in StageStart. ChargerBatteryCoverAction
	/// compares against it to tell open from closed.
	/// </summary>
	Vector3 ChargerBatteryCoverPos;
	GameObject Concent;
	tk2dSprite DentCharger;
	GameObject GConcent;
	tk2dSprite GCharger;
	GameObject[] Bus = new GameObject[2];
	GameObject BusCover;
	GameObject BusBattery;
	GameObject BusNail;
	tk2dSprite[] HoleBus = new tk2dSprite[3];
	tk2dSprite Flash;
	bool BatteryFlg;
	/// <summary>
	/// Index 0 is set by ConcentAction and index 1 by the solved slit lock. ScreenChange acts only
	/// when both are true.
	/// </summary>
	bool[] ChargerComplete = new bool[2];
	tk2dSprite ClearLamp;
	bool Item1FallFlg = true;
	int RedPeperCnt;
	/// <summary>
	/// Counts screen changes made after both charger steps are done, so the upgrade in ScreenChange
	/// runs on the first of them only.
	/// </summary>
	int ChargerCompleteCnt;
	bool DriverFlg;
	bool BusBatteryFlg;
	bool GameClearFlg;

	void Start () {
		// Only the manager references are cached here. Scene objects are looked up in StageStart.
		GM = gameObject.GetComponent<GameManager>();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager>();
		IM = GameObject.Find ("ItemManager").GetComponent<ItemManager>();	
	}

	//ステージスタート用関数
	void StageStart(){
		ClearLamp = GameObject.Find ("ClearLamp").GetComponent<tk2dSprite>();
		Item1 = GameObject.Find ("Item1");
		UpPic = GameObject.Find ("UpPic");
		Pic = GameObject.Find ("Pic");

		ChargerLamp = GameObject.Find ("ChargerLamp").GetComponent<tk2dSprite>();
		ChargerBattery = GameObject.Find ("ChargerBattery").GetComponent<tk2dSprite>();
		ChargerBatteryCover = GameObject.Find ("ChargerBatteryCover");
		// Stored before the cover is ever moved, so it holds the closed position.
		ChargerBatteryCoverPos = ChargerBatteryCover.transform.localPosition;

		Concent = GameObject.Find ("Concent");
		DentCharger = GameObject.Find ("DentCharger").GetComponent<tk2dSprite>();
		GConcent = GameObject.Find ("GConcent");
		GCharger = GameObject.Find ("GCharger").GetComponent<tk2dSprite>();
		for (int i=0; i<Slit.Length; i++) {
			Slit [i] = GameObject.Find ("Slit" + i);
			Slider [i] = GameObject.Find ("Slider" + i);
		}

		Bus [0] = GameObject.Find("Bus0");
		Bus [1] = GameObject.Find ("Bus1");
		BusCover = GameObject.Find("BusCover");
		BusBattery  = GameObject.Find ("BusBattery");
		BusNail = GameObject.Find ("BusNail");
		// Bus1 starts hidden. BusAction swaps which of the two is active.
		Bus [1].SetActive (false);
		for (int i = 0; i < HoleBus.Length; i++) {
			HoleBus [i] = GameObject.Find ("HoleBus"+i).GetComponent<tk2dSprite>();
		}
		Item6 = GameObject.Find ("Item6").GetComponent<tk2dSprite>();
		Flash = GameObject.Find ("Flash").GetComponent<tk2dSprite>();
		// FlashRight restarts itself, so this single start keeps it running for the rest of the
		// stage.
		StartCoroutine (FlashRight ());
		StartCoroutine (LadderMove ());
	}

	//反射光の点滅
	IEnumerator FlashRight(){
		yield return new WaitForSeconds (2.5f);
		// Calls GM.GoAlpha with 0, waits 1.2 s, then calls it with 255. Each full cycle, including
		// the 2.5 s lead-in, takes 3.7 s.
		GM.GoAlpha ("Flash", 1f, 0, false);
		yield return new WaitForSeconds (1.2f);
		GM.GoAlpha ("Flash", 1f, 255, false);
		// Starts a fresh copy instead of looping, so the cycle never ends while this component
		// runs.
		StartCoroutine (FlashRight ());
	}

	//ハシゴの移動
	IEnumerator LadderMove(){
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("Ladder").transform.localPosition = new Vector3 (100f, 120f, -3.5f);
	}
		

	//アクション用関数
	public void Action(string ActionName){

		//書類のセリフ
		if(ActionName == "Item6"){
			BM.WordDisp(string.Empty, 14);
		}

		//お菓子のセリフ
		else if(ActionName == "Item5"){
			BM.WordDisp ("6", 3);
		}

		//ペンのセリフ
		else if(ActionName == "Item0"){
			BM.WordDisp ("6", 2);
		}

		//テーブルのセリフ
		else if(ActionName == "TableSprite"){
			BM.WordDisp(string.Empty, 6);
		}

		//郵便受けのセリフ
		else if(ActionName == "Post"){
			BM.WordDisp (string.Empty, 17);
		}

		//上につながる穴のアニメーション
		else if(ActionName == "UpHole"){
			StartCoroutine (HoleBusAnimation ());
		}

		//チャージャーの完成形
		else if(ActionName == "DummyItem4"){
			BM.GimmicItemClose ();
			// Replaces the selected charger_s02_x100 item with the completed one: the dummy is
			// renamed to Item4 before ItemGet(4) runs, and clearing BatteryFlg makes the cover
			// expose ChargerBattery again.
			IM.UseItemViewDisable ("charger_s02_x100");
			GameObject.Find ("DummyItem4").name = "Item4";
			IM.ItemGet (4);
			BatteryFlg = false;
		}
		else if(ActionName == "Item3"){
			GCharger.gameObject.SetActive (false);
		}

		//画面変転ボタン
		else if(ActionName == "BtnLeft" || ActionName == "BtnRight" || ActionName == "BtnCloseSecret"){
			ScreenChange ();
		}

		//バスのバッテリーアクション
		else if(ActionName == "BusBattery"){
			BusBatteryAction ();
		}

		//バスのカバーのアクション
		else if(ActionName == "BusCover"){
			BusCoverAction ();
		}

		//バスアクション
		else if(ActionName == "Bus0" || ActionName == "Bus1"){
			// Passes the last character, "0" or "1", to pick which bus shows next.
			BusAction (ActionName.Substring (ActionName.Length - 1));
		}

		//スリット鍵のアクション
		else if(ActionName.Length >= 4 && ActionName.Substring(0, 4) == "Slit"){
			// The digit after "Slit" is the slit index, so Slit2 changes InputLockNum[2].
			StartCoroutine(LockInput(int.Parse(ActionName.Substring(ActionName.Length - 1))));
		}

		//コンセントのアクション
		else if(ActionName == "Concent"){
			StartCoroutine (ConcentAction ());
		}

		//電池とチャージャーをはめる動作
		else if(ActionName == "ChargerBattery"){
			ChargerBatteryAction ();
		}

		//ビスアクション
		else if(ActionName == "ChargerBatteryCover"){
			ChargerBatteryCoverAction ();
		}

		//絵を見る動作
		else if(ActionName == "UpPic"){
			StartCoroutine (UpPicAction());
		}

		//本棚のアクション
		else if(ActionName == "ShelfT0" || ActionName == "ShelfT1"){
			GM.ShelfTAction ("Item0");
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
			// The last character selects the pepper. Only pepper 2 passes "Item1" to
			// GM.RedPeperMove.
			int i = int.Parse (ActionName.Substring (ActionName.Length - 1));
			if (i == 2) {
				GM.RedPeperMove (i, "Item1");
			} else {
				GM.RedPeperMove (i, string.Empty);
			}
		}

		//ドクロアクション
		else if(ActionName == "Skull"){
			GM.SkullChange (string.Empty);
		}

		//スイッチアクション
		else if(ActionName == "Switch"){
			GM.SwitchOnOff (string.Empty, 1);
		}

		//サイドテーブルアクション
		else if(ActionName == "SideTabel"){
			GM.SideTabelChange (string.Empty);
		}

		//ドアアクション
		else if(ActionName == "Door"){
			DoorTap();
		}

		//クリアオブジェクト
		else if(ActionName == "ClearObj"){
			GM.GameClear ();
		}
	}

	//ドアのタップ時処理
	void DoorTap(){
		bool ItemPushFlg = false;
		// Any selected slot holding "key" is enough. The loop does not stop at the first match.
		for(int i=0;i<IM.ItemPush.Length;i++){
			if(IM.ItemPush[i] && IM.SpriteName[i] == "key"){
				ItemPushFlg = true;
			}
		}
		if(ItemPushFlg){//key持ってドアタップしてるか
			GM.DoorOpen ();
			IM.UseItemViewDisable ("key");
			ClearLamp.SetSprite ("clear_lamp_02");
		}
		else{
			BM.WordDisp (string.Empty, 1);
		}
	}

	//画面変転
	void ScreenChange(){
		// Nothing happens until both charger steps are done. Then only the first call, when the
		// counter reaches 1, swaps in the charger_s02_x100 sprites and disables the outlet.
		if (ChargerComplete [0] && ChargerComplete [1]) {
			ChargerCompleteCnt++;
			if(ChargerCompleteCnt == 1){
				// Renaming makes later taps on this object reach Action as "Item3".
				DentCharger.gameObject.name = "Item3";
				DentCharger.SetSprite ("charger_s02_x100");
				GCharger.SetSprite ("charger_s02_x100");
				BatteryFlg = true;
				Concent.collider.enabled = false;
			}
		}
	}

	//穴を通るバスのアニメーション
	IEnumerator HoleBusAnimation(){
		// Needs both a selected "bus" item and a battery already fitted by BusBatteryAction.
		// Otherwise a line of dialogue is shown instead.
		bool BusFlg = false;
		for(int i=0;i<IM.ItemPush.Length;i++){
			if (IM.ItemPush [i] && IM.SpriteName [i] == "bus") {
				BusFlg = true;
			}
		}
		if (BusFlg && BusBatteryFlg) {
			// Disabling the hole first stops a second tap from restarting the sequence while it
			// plays.
			GameObject.Find ("UpHole").collider.enabled = false;
			IM.UseItemViewDisable ("bus");
			// Each HoleBus frame gets GoAlpha 255 over 0.7 s, waits 0.9 s, then GoAlpha 0. There
			// is a 1.2 s gap before the next frame, so the whole run lasts about 5 s.
			GM.GoAlpha ("HoleBus0", 0.7f, 255,false);
			yield return new WaitForSeconds (0.9f);
			GM.GoAlpha ("HoleBus0", 1f, 0,false);
			yield return new WaitForSeconds (1.2f);
			GM.GoAlpha ("HoleBus1", 0.7f, 255,false);
			Flash.renderer.enabled = false;
			yield return new WaitForSeconds (0.9f);
			GM.GoAlpha ("HoleBus1", 1f, 0,false);
			yield return new WaitForSeconds (1.2f);
			GM.GoAlpha ("HoleBus2", 0.7f, 255,false);
			GM.GoAlpha ("Item6", 0.7f, 255, false);
			yield return new WaitForSeconds (0.9f);
			// Item6 becomes tappable only after the last frame has had time to show.
			Item6.gameObject.collider.enabled = true;
		} else {
			BM.WordDisp ("6", 1);
		}
	}

	//バスバッテリーアクション
	void BusBatteryAction(){
		// This local hides the BatteryFlg field, so the charger state is left untouched here.
		bool BatteryFlg =false;
		for(int i=0;i<IM.ItemPush.Length;i++){
			if(IM.ItemPush[i] && IM.SpriteName[i] == "battery1"){
				BatteryFlg = true;
			}
		}
		if (BatteryFlg) {
			IM.UseItemViewDisable ("battery1");
			BusBattery.renderer.enabled = true;
			BusBatteryFlg = true;
		}
	}

	//バスカバーアクション
	void BusCoverAction(){
		// DriverFlg is a field, so once a driver has been selected here it stays true for later
		// taps.
		for(int i=0;i<IM.ItemPush.Length;i++){
			if(IM.ItemPush[i] && IM.SpriteName[i] == "driver"){
				DriverFlg = true;
			}
		}
		// The first tap with the driver removes the screw. After that, every tap toggles the cover
		// whether or not a driver is selected.
		if(DriverFlg && BusNail.renderer.enabled){
			SoundManager.Instance.PlaySE ("ネジを外す音");
			BusNail.renderer.enabled = false;
			BM.WordDisp ("6", 4);
		}
		else if(!BusNail.renderer.enabled){
			// The cover counts as closed when its y is exactly 47. Opening moves it to (120, 180)
			// and makes the battery slot tappable; any other y closes it back to (-10, 47).
			if(BusCover.transform.localPosition.y == 47){
				BusCover.transform.localPosition = new Vector3(120f, 180f, -3f);
				BusBattery.collider.enabled = true;
			}
			else{
				BusCover.transform.localPosition = new Vector3(-10f, 47f, -3f);
				BusBattery.collider.enabled = false;
			}
		}
	}

	//バスアクション
	void BusAction(string No){
		if(No == "0"){
			Bus [0].SetActive (false);
			Bus [1].SetActive (true);
		}
		else{
			Bus [0].SetActive (true);
			Bus [1].SetActive (false);
		}
	}

	//スリット鍵のタップ処理
	IEnumerator LockInput(int No){
		SoundManager.Instance.PlaySE ("Tenkey");
		// Each tap moves the slit one setting and wraps after the fourth. For example, 3 becomes
		// 4, is reset to 0, and the slider goes to y -90.
		InputLockNum [No] ++;
		if(InputLockNum [No] == InputLockNum.Length){
			InputLockNum [No] = 0;
		}
		Vector3 SliderPos = Slider [No].transform.localPosition;
		SliderPos.y = SliderYPos [InputLockNum [No]];
		Slider [No].transform.localPosition = SliderPos;
		int ClearNum = 0;
		// Counts how many slits match AnswerLockNum. All four must match, so the target y values
		// are -30, 90, 30 and 90.
		for(int i=0;i<AnswerLockNum.Length;i++){
			if(AnswerLockNum[i] == InputLockNum[i]){
				ClearNum ++;
			}
		}
		if(ClearNum == AnswerLockNum.Length){
			SoundManager.Instance.PlaySE ("Answer");
			for(int i=0;i<Slit.Length;i++){
				// Locks every slit so the solved combination cannot be changed during the opening
				// sequence.
				Slit [i].collider.enabled = false;
			}
			yield return new WaitForSeconds (0.4f);
			GameObject.Find ("LockBar").transform.localPosition = new Vector3 (-50f, 160f, 0.5f);
			GameObject.Find ("LockBase").transform.localRotation = Quaternion.Euler(0f, 0f, 10f);
			GameObject.Find ("Gimmic_TreasureBoxLock").SetActive (false);
			// BM.Btn[2] is disabled while the lock animates. It is not re-enabled in this method.
			BM.Btn [2].collider.enabled = false;
			yield return new WaitForSeconds (0.4f);
			BM.GimmicAction ("TreasureBox");
			yield return new WaitForSeconds (0.4f);
			GM.TreasureBoxCoverOpen ("Item2");
			ChargerComplete[1] = true;
		}
	}

	//電池カバーを開けるアクション
	void ChargerBatteryCoverAction(){
		// Blocks taps until the tween finishes, so the cover cannot be reversed halfway.
		ChargerBatteryCover.collider.enabled = false;
		// If the cover's y equals the stored closed y, the cover opens to y 120. Any other y
		// closes it.
		if(ChargerBatteryCoverPos.y == ChargerBatteryCover.transform.localPosition.y){
			Vector3 targetPosition = ChargerBatteryCoverPos;
			targetPosition.y = 120f;
			Go.to( ChargerBatteryCover.transform, 0.6f, new GoTweenConfig()
				.localPosition( targetPosition)
				.onComplete( c => {
					ChargerBatteryCover.collider.enabled = true;
					// BatteryFlg decides what the open cover exposes: the finished charger
					// (DummyItem4) or the empty battery slot.
					if(BatteryFlg){
						GameObject.Find ("DummyItem4").collider.enabled = true;
					}
					else{
						ChargerBattery.gameObject.collider.enabled = true;
					}
					
				})
			);
		}
		else{
			// These colliders are disabled right away, before the cover slides back, so nothing
			// behind it can be tapped while it closes.
			if(BatteryFlg){
				GameObject.Find ("DummyItem4").collider.enabled = false;
			}
			else{
				ChargerBattery.gameObject.collider.enabled = false;
			}
			Go.to( ChargerBatteryCover.transform, 0.6f, new GoTweenConfig()
				.localPosition( ChargerBatteryCoverPos)
				.onComplete( c => {
					ChargerBatteryCover.collider.enabled = true;
				})
			);
		}
	}


	//コンセントのアクション
	IEnumerator ConcentAction(){
		bool DentChargerFlg = false;
		for(int i=0;i<IM.ItemPush.Length;i++){
			// Requires the charger that ChargerBatteryAction renamed to charger_s02_x100.
			if(IM.ItemPush[i] && IM.SpriteName[i] == "charger_s02_x100"){
				DentChargerFlg = true;
			}
		}
		if (DentChargerFlg) {
			IM.UseItemViewDisable ("charger_s02_x100");
			DentCharger.gameObject.renderer.enabled = true;
			DentCharger.gameObject.collider.enabled = true;
			GCharger.gameObject.renderer.enabled = true;
			ChargerBattery.gameObject.collider.enabled = false;
			// Snaps the cover to its closed position, matching the disabled battery-slot collider
			// above.
			ChargerBatteryCover.transform.localPosition = ChargerBatteryCoverPos;
			yield return new WaitForSeconds (0.3f);
			DentCharger.SetSprite ("charger_s03_x100");
			GCharger.SetSprite ("charger_s03_x100");
			// Marks the first half of the charger condition that ScreenChange waits for.
			ChargerComplete [0] = true;
		}
	}

	//絵を見る動作開始
	IEnumerator UpPicAction(){
		yield return new WaitForSeconds (0.2f);
		UpPic.collider.enabled = false;
		BM.Btn [2].collider.enabled = false;
		// Each tween starts the next from its onComplete: rotate to 5, -5, 5, -5 degrees, then
		// call GoAlpha and slide to y -400. Only the last step restores input and reveals the
		// outlet.
		Go.to( UpPic.transform, 0.2f, new GoTweenConfig()
			.localRotation( new Vector3(0,0,5) )
			.onComplete( a => {
				Go.to( UpPic.transform, 0.4f, new GoTweenConfig()
					.localRotation( new Vector3(0,0,-5) )
					.onComplete( b => {
						Go.to( UpPic.transform, 0.4f, new GoTweenConfig()
							.localRotation( new Vector3(0,0,5) )
							.onComplete( c => {
								Go.to( UpPic.transform, 0.4f, new GoTweenConfig()
									.localRotation( new Vector3(0,0,-5) )
									.onComplete( d => {
										GM.GoAlpha ("UpPic", 1f, 0, false);
										Go.to( UpPic.transform, 0.7f, new GoTweenConfig()
											.localPosition( new Vector3(0,-400,-1) )
											.onComplete( e => {
												Concent.collider.enabled = true;
												Pic.SetActive (false);
												BM.Btn [2].collider.enabled = true;
												GConcent.renderer.enabled = true;
											})
										);
									})
								);
							})
						);
					})
				);
			})
		);
	}

	//チャージャーのバッテリーの動作パターン
	void ChargerBatteryAction(){
		bool NecessaryFlg = false;
		int No = 0;
		// No ends up as the last selected slot holding charger_s01_x100. The battery only needs to
		// be selected in some slot.
		for (int i = 0; i < IM.ItemPush.Length; i++) {
			if (IM.ItemPush [i] && IM.SpriteName [i] == "charger_s01_x100") {
				No = i;
			}
			if (IM.ItemPush [i] && IM.SpriteName [i] == "battery") {
				NecessaryFlg = true;
			}
		}
		if (NecessaryFlg) {
			IM.UseItemViewDisable ("battery");
			ChargerBattery.gameObject.collider.enabled = false;
			ChargerBattery.gameObject.renderer.enabled = true;
			// Changes the inventory entry in place, so the same slot now reports charger_s02_x100
			// to ConcentAction.
			IM.SpriteName [No] = "charger_s02_x100";
			IM.UseItemSprite [No].SetSprite ("charger_s02_x100");
			// The scene object is renamed to match, so later Find calls by the new name reach it.
			GameObject.Find ("charger_s01_x100").name = "charger_s02_x100";
		}
	}

	//赤唐辛子に反応
	void RedPeperItem(){
		// Item1FallFlg lets Item1 drop only once. Its collider is enabled after the 0.5 s tween
		// reaches (250, -120).
		if(Item1FallFlg){
			Item1FallFlg = false;
			Item1.renderer.enabled = true;
			Go.to( Item1.transform, 0.5f, new GoTweenConfig()
				.localPosition( new Vector3(250f, -120f, -6f) )
				.onComplete( c => {
					Item1.collider.enabled = true;
				})
			);
		}
	}
}
