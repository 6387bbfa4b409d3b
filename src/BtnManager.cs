/*
 * Handles taps for an escape-room stage. Each mouse-down is raycast, and the hit object's name
 * picks the action: getting or using items, turning between walls, opening close-up gimmic views,
 * advancing dialogue or sliding the menu. The name is then also sent to GameManager's Action.
 * Walls are moved instead of the camera, with the wall now shown swapped into a saved centre
 * position. Close-ups, dialogue and the secret room hide the navigation buttons in Btn, and
 * closing them brings the buttons back.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BtnManager : MonoBehaviour {

	private GameObject GM;
	private ItemManager IM;
	private AdManager AM;
	/// <summary>
	/// Number of the stage 1 dialogue line now shown. It starts at 1, and WordChange closes the
	/// dialogue when the count reaches 6.
	/// </summary>
	private int WordChangeCnt = 1;

	private bool GimmicUpChangeFlg = false;
	/// <summary>
	/// Name of a gimmic view that was closed to make room for an item close-up. GimmicItemClose
	/// reopens it and then clears this.
	/// </summary>
	public string GimmicUpChangeName;

	// ギミック関連
	private GameObject Gimmic;
	private GameObject[] GimmicChild;
	private int GimmicChildNum;
	/// <summary>
	/// Start world positions of the Gimmic children, in the same order as GimmicChild, used to put
	/// a close-up back when it closes.
	/// </summary>
	private Vector3[] GimmicChildPos;
	private GameObject GimmicNowChoice;
	/// <summary>
	/// True while a gimmic close-up is open, so that closing the dialogue closes the close-up too.
	/// </summary>
	private bool GimmicUpFlg = false;
	public string GimmicName;

	// ギミック(アイテム)関連
	private GameObject GimmicItem;
	private GameObject[] GimmicItemChild;
	private int GimmicItemChildNum;
	private Vector3[] GimmicItemChildPos;
	private GameObject GimmicItemNowChoice;
	private bool GimmicItemUpFlg = false;
	public string GimmicItemName;
	private tk2dSprite ZoomBtn;
	/// <summary>
	/// True while the zoom button is in its pressed state; the next zoom action resets it.
	/// </summary>
	public bool ZoomBtnPush = false;

	// ボタン表示用
	public GameObject[] Btn;

	// メニュー表示用
	private GameObject Menu;
	private GameObject BtnMenu;
	public GameObject MenuBG;
	/// <summary>
	/// Local position of the menu background at start, which is where it slides back to on close.
	/// </summary>
	private Vector3 MenuBGPos;

	/// ステージ移動用
	// ステージの数
	private GameObject[] StageSet;
	/// <summary>
	/// Start local positions of BG0 to BG3. Only the BG0 entry is read later, as the spot where
	/// close-ups are placed.
	/// </summary>
	private Vector3[] StagePos;
	/// <summary>
	/// Copy of the current wall index from Constans.Stage, refreshed after each move and read by
	/// StageMove as the wall to centre.
	/// </summary>
	public int StagetState;
	private Vector3 TempCenterPos;

	// セリフ(あなた誰)表示用
	public GameObject WordsBg;
	public GameObject WordsClose;
	public GameObject WordsCollider;
	private tk2dSprite WordsText;

	/// <summary>
	/// Taken from the scene name from its third character on, so a scene named "XX12" gives 12.
	/// </summary>
	private int NowStage;

	IEnumerator Start () {
		WordsBg = GameObject.Find("WordsBg");
		WordsClose = GameObject.Find("WordsClose");
		WordsCollider = GameObject.Find("WordsCollider");
		WordsText = GameObject.Find("WordsText").GetComponent<tk2dSprite>();

		WordsClose.SetActive (false);
		WordsBg.SetActive(false);

		// ステージ番号を取得
		NowStage = int.Parse(Application.loadedLevelName.Substring(2));

		//ステージ表示変数
		StagetState = 0;

		GM = GameObject.Find("GameManager");
		IM = GameObject.Find("ItemManager").GetComponent<ItemManager>();

		AM = GameObject.Find ("Ad").GetComponent<AdManager> ();

		Gimmic = GameObject.Find ("Gimmic");
		GimmicItem = GameObject.Find("GimmicItem");

		Menu = GameObject.Find ("Menu");
		BtnMenu = GameObject.Find ("BtnMenu");

		MenuBG = GameObject.Find ("MenuBG");
		MenuBGPos = MenuBG.transform.localPosition;

		// カメラ移動用
		StageSet = new GameObject[Constans.Stage.MaxStNum];
		StagePos = new Vector3[Constans.Stage.MaxStNum];
		for(int i=0;i < StageSet.Length;i++){
			// Stages below 5 have no BG3 object, so the lookup stops there and StageSet[3] stays
			// null.
			if( NowStage < 5 && i == Constans.Stage.Bg3 ) break;
			StageSet[i] = GameObject.Find("BG"+i); 
			StagePos[i]  = StageSet[i].transform.localPosition; 
		}
		// Local position of BG0 at start; whichever wall is currently shown is moved here.
		TempCenterPos = StageSet [Constans.Stage.Bg0].transform.localPosition;

		// ステージ移動変数
		Constans.Stage.SetStageState(Constans.Stage.Bg0);

		tk2dSprite[] StageNumSprite = new tk2dSprite[2];
		for(int i=0;i < StageNumSprite.Length;i++){
			StageNumSprite[i] = GameObject.Find("StageNum"+i).GetComponent<tk2dSprite>();
		}
		// Two digit sprites: stage 7 shows "0" and "7", and stage 12 shows 12/10%10 = 1 and 12%10
		// = 2. From 100 up, only the last two digits show.
		if(NowStage < 10){
			StageNumSprite[0].SetSprite("0");
			StageNumSprite[1].SetSprite(NowStage.ToString());
		}
		else{
			StageNumSprite[0].SetSprite(((NowStage/10)%10).ToString());
			StageNumSprite[1].SetSprite(((NowStage/1)%10).ToString());
		}

		yield return new WaitForSeconds(0.2f);
		// Menu is hidden only after Menu and MenuBG were found, because GameObject.Find does not
		// return inactive objects. For the same reason, Btn[2] to Btn[4] are found before they are
		// deactivated.
		Menu.SetActive (false);

		ZoomBtn = GameObject.Find("ZoomBtn").GetComponent<tk2dSprite>();
		
		// Index order matters, since later code refers to these by number: 0 left, 1 right, 2
		// gimmic close, 3 item close, 4 secret-room close.
		Btn = new GameObject[Constans.Stage.MaxBtNum];
		Btn[0] = GameObject.Find("BtnLeft");
		Btn[1] = GameObject.Find("BtnRight");
		Btn[2] = GameObject.Find("BtnClose");
		Btn[3] = GameObject.Find("BtnClose2");
		Btn[4] = GameObject.Find("BtnCloseSecret");
		Btn[2].SetActive(false);
		Btn[3].SetActive(false);
		Btn[4].SetActive(false);

		yield return new WaitForSeconds(0.2f);


		GimmicUpChangeName = string.Empty;
		GimmicName = string.Empty;
		// Child positions are saved once, after both waits, and put back whenever a close-up
		// closes.
		GimmicChildNum = Gimmic.transform.childCount;
		GimmicChild = new GameObject[GimmicChildNum];
		GimmicChildPos = new Vector3[GimmicChildNum];
		
		for (int i = 0; i < GimmicChildNum; i++) {
			GimmicChild [i] = Gimmic.transform.GetChild (i).gameObject;
			GimmicChildPos[i] = GimmicChild[i].transform.position;
		}

		GimmicItemName = string.Empty;
		GimmicItemChildNum = GimmicItem.transform.childCount;
		GimmicItemChild = new GameObject[GimmicItemChildNum];
		GimmicItemChildPos = new Vector3[GimmicItemChildNum];
		
		for (int i = 0; i < GimmicItemChildNum; i++) {
			GimmicItemChild [i] = GimmicItem.transform.GetChild (i).gameObject;
			GimmicItemChildPos[i] = GimmicItemChild[i].transform.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Only the first collider the ray hits is handled.
			if(Physics.Raycast(ray, out hit))
			{
				string HitTransformName = hit.transform.name;

				// A name such as "Item3" picks up item 3; the text after "Item" is parsed as the
				// item number.
				if(HitTransformName.Length >= 5 && HitTransformName.Substring(0,4) == "Item")
				{
					IM.ItemGet( int.Parse( hit.transform.name.Substring(4) ) );
				}

				// Only 8-character names such as "UseItem2" match, so item numbers here are one
				// digit.
				if(HitTransformName.Length == 8 && HitTransformName.Substring(0,7) == "UseItem")
				{
					IM.UseItem( int.Parse( hit.transform.name.Substring(7) ) );
				}
				if(HitTransformName == "BtnLeft"){
					SoundManager.Instance.PlaySE("Btn");
					ArrowMove("Left");
				}
				if(HitTransformName == "BtnRight"){
					SoundManager.Instance.PlaySE("Btn");
					ArrowMove("Right");
				}
				if(HitTransformName == "BtnClose"){
					SoundManager.Instance.PlaySE("Btn");
					GimmicClose();
				}

				if(HitTransformName == "Ladder"){
					SoundManager.Instance.PlaySE("Btn");
					SecretRoom(true);
				}
				if(HitTransformName == "BtnCloseSecret"){
					SoundManager.Instance.PlaySE("Btn");
					SecretRoom(false);
				}
				
				if(HitTransformName == "WordsClose"){
					SoundManager.Instance.PlaySE("Btn");
					WordUnDisp();
					// Closing the dialogue also closes whichever close-up was opened along with
					// it.
					if(GimmicUpFlg){
						GimmicClose();
						GimmicUpFlg = false;
					}
					if(GimmicItemUpFlg){
						GimmicItemClose();
						GimmicItemUpFlg = false;
					}
				}

				// Tapping the text advances the dialogue only on stage 1.
				if(hit.transform.name == "WordsCollider" && NowStage == 1){
					SoundManager.Instance.PlaySE("Btn");
					StartCoroutine(WordChange());
				}

				if(HitTransformName == "BtnMenu"){
					SoundManager.Instance.PlaySE("Btn");
					MenuDisp();
				}

				if(HitTransformName == "MenuCloseBtn"){
					SoundManager.Instance.PlaySE("Btn");
					MenuUnDisp();
				}

				if(HitTransformName == "ZoomBtn"){
					GimmicItemAction();
				}

				if(HitTransformName == "BtnClose2"){
					SoundManager.Instance.PlaySE("Btn");
					if(WordsBg.activeSelf){
						WordUnDisp();
					}
					if(GimmicItemName != string.Empty){
						GimmicItemClose();
					}
				}

				// ギミック登録
				if( HitTransformName.Substring(0,2) == "Gi"){
					GimmicAction(hit.transform.name.Substring(7));
				}

				// Every hit, handled above or not, is also passed by name to the GameManager's
				// Action handler after the local handling.
				GM.SendMessage("Action",hit.transform.name);
			}
		}
	}


	/// <summary>
	/// The wall index is read before it changes, so StageMove can send the old wall out of the
	/// centre. Opening hides every button except the secret-room close. Leaving re-enables them but
	/// reactivates only the right arrow, matching ArrowMove, which hides the left arrow at BG1.
	/// </summary>
	public void SecretRoom(bool Disp){
		int TempStageState = Constans.Stage.GetStageState();

		if(Disp){
			for(int i=0;i < Btn.Length;i++){
				Btn[i].renderer.enabled = false;
				Btn[i].collider.enabled = false;
			}
			Btn[0].SetActive(false);
			Btn[1].SetActive(false);
			
			Btn[4].renderer.enabled = true;
			Btn[4].collider.enabled = true;
			Btn[4].SetActive(true);
			Constans.Stage.SetStageState(Constans.Stage.Bg3);
			StagetState = Constans.Stage.GetStageState();
			StageMove(TempStageState);
		}
		else{
			for(int i=0;i < Btn.Length;i++){
				Btn[i].renderer.enabled = true;
				Btn[i].collider.enabled = true;
			}
			Btn[1].SetActive(true);
			Btn[4].renderer.enabled = false;
			Btn[4].collider.enabled = false;
			Btn[4].SetActive(false);
			Constans.Stage.SetStageState(Constans.Stage.Bg1);
			StagetState = Constans.Stage.GetStageState();
			StageMove(TempStageState);
		}
	}

	/// <summary>
	/// The collider is off for 0.3 s after each tap, so one tap advances one line. On the tap that
	/// brings the count to 6, the dialogue closes, TutoEnd is sent to GameManager and the collider
	/// stays off.
	/// </summary>
	IEnumerator WordChange(){

		GameObject WordsCollider = GameObject.Find("WordsCollider");
		WordsCollider.collider.enabled = false;

		WordChangeCnt++;

		if(WordChangeCnt == 6){
			WordUnDisp();
			GM.SendMessage("TutoEnd");
			yield break;
		}

		WordsText.SetSprite("serifu_st01_"+WordChangeCnt);

		yield return new WaitForSeconds(0.3f);

		WordsCollider.collider.enabled = true;

	}

	/// <summary>
	/// Sprite names: an empty stno gives serifu_&lt;textno&gt;, "1" is padded to
	/// serifu_st01_&lt;textno&gt;, and "12" gives serifu_st12_&lt;textno&gt;.
	/// </summary>
	public void WordDisp(string stno,int textno){

		for(int i=0;i < Btn.Length;i++){
			Btn[i].renderer.enabled = false;
			Btn[i].collider.enabled = false;
		}
		WordsClose.SetActive(true);

		if(stno == string.Empty){
			WordsText.SetSprite("serifu_"+textno);
		}
		else if(stno.Length == 1){
			WordsText.SetSprite("serifu_st0"+stno+"_"+textno);
		}
		else{
			WordsText.SetSprite("serifu_st"+stno+"_"+textno);
		}
		WordsBg.SetActive(true);
	}

	public void WordUnDisp(){
		for(int i=0;i < Btn.Length;i++){
			Btn[i].renderer.enabled = true;
			Btn[i].collider.enabled = true;
		}
		
		if(WordsClose.activeSelf){
			WordsClose.SetActive(false);
		}

		WordsBg.SetActive(false);

	}

	/// <summary>
	/// If a close-up is already open, it is closed and the method runs again with the same name,
	/// which then finds GimmicName empty. The matching child moves to BG0's saved position. The
	/// close button is shown even when no child matches.
	/// </summary>
	public void GimmicAction(string Name){

		if(WordsBg.activeSelf){
			WordUnDisp();
		}

		GimmicUpFlg = true;
		for(int i=0;i < Btn.Length;i++){
			Btn[i].renderer.enabled = false;
			Btn[i].collider.enabled = false;
		}
		if(GimmicName != string.Empty){
			GimmicClose();
			GimmicAction(Name);
		}
		
		for (int i = 0; i < GimmicChild.Length; i++) {
			if(Name == GimmicChild[i].name){
				GimmicName = Name;
				GimmicNowChoice = GimmicChild[i];
				// ギミック画面移動
				GimmicChild[i].transform.position = new Vector3(StagePos[Constans.Stage.Bg0].x,StagePos[Constans.Stage.Bg0].y,GimmicChild[i].transform.position.z);
				break;
			}
		}
		Btn[2].renderer.enabled = true;
		Btn[2].collider.enabled = true;
		Btn[2].SetActive(true);
		
	}
	/// <summary>
	/// Puts the chosen child back at its saved start position and clears the choice, so the next
	/// GimmicAction opens fresh.
	/// </summary>
	public void GimmicClose(){
		
		GimmicUpFlg = false;
		for(int i=0;i < Btn.Length;i++){
			Btn[i].renderer.enabled = true;
			Btn[i].collider.enabled = true;
		}
		Btn[2].renderer.enabled = false;
		Btn[2].collider.enabled = false;
		Btn[2].SetActive(false);
		for (int i = 0; i < GimmicChild.Length; i++) {
			if(GimmicNowChoice.name == GimmicChild[i].name){
				GimmicName = string.Empty;
				GimmicNowChoice = null;
				// 座標初期化
				GimmicChild[i].transform.position = GimmicChildPos[i];
				break;
			}
		}
	}

	/// <summary>
	/// Acts only when some item is held and some slot is pressed. When the zoom button is not
	/// pressed, it closes the dialogue and any gimmic view, remembering that view's name. It then
	/// opens the GimmicItem child whose name matches the pressed item's sprite. When the zoom
	/// button is pressed, it unpresses every slot and closes what is open.
	/// </summary>
	public void GimmicItemAction(){
		
		// アイテムを持っているかどうか
		bool OwnItemFlg = false;
		for (int i = 0; i < IM.SpriteName.Length; i++) {
			if(IM.SpriteName[i] != string.Empty){
				OwnItemFlg = true;
				break;
			}
		}
		// アイテムを持っていなければ無効
		if(!OwnItemFlg)return;

		// アイテムボタンが押されているかどうか
		bool ItemBtnPushFlg = false;
		for (int i = 0; i < IM.SpriteName.Length; i++) {
			if(IM.ItemPush[i]){
				ItemBtnPushFlg = true;
				break;
			}
		}
		// アイテムボタンが押されていなければ無効
		if(!ItemBtnPushFlg)return;

		string ItemName = string.Empty;

		if(!ZoomBtnPush){
			
			// 台詞が開いていたら閉じる
			if(WordsBg.activeSelf){
				WordUnDisp();
			}
			// ギミックが開いていたら閉じる
			if(GimmicName != string.Empty){
				GimmicUpChangeName = GimmicName;
				GimmicClose();
			}
			
			ZoomBtn.SetSprite("btn_zoom_02");
			ZoomBtn.collider.enabled = false;
			ZoomBtnPush = true;

			// アイテムの名前取得
			for(int i=0;i < IM.ItemPushNo.Length;i++){
				// ItemPushNo holds the pressed slot's item number, with 0 meaning none. The
				// UseItem object with that number supplies the sprite name.
				if(IM.ItemPushNo[i] != 0){
					tk2dSprite ItemSprite = GameObject.Find("UseItem"+ IM.ItemPushNo[i]).GetComponent<tk2dSprite>();
					ItemName = ItemSprite.GetCurrentSpriteDef().name;
					break;
				}
			}

			// With no item number set, the zoom button stays pressed and nothing opens.
			if(ItemName == string.Empty)return;

			GimmicItemUpFlg = true;
			for(int i=0;i < Btn.Length;i++){
				Btn[i].renderer.enabled = false;
				Btn[i].collider.enabled = false;
			}
			if(GimmicItemName != string.Empty){
				GimmicItemClose();
			}
			
			for (int i = 0; i < GimmicItemChild.Length; i++) {
				if(ItemName == GimmicItemChild[i].name){
					GimmicItemName = ItemName;
					GimmicItemNowChoice = GimmicItemChild[i];
					// ギミック画面移動
					GimmicItemChild[i].transform.position = new Vector3(StagePos[Constans.Stage.Bg0].x,StagePos[Constans.Stage.Bg0].y,GimmicItemChild[i].transform.position.z);
					break;
				}
			}
			Btn[3].renderer.enabled = true;
			Btn[3].collider.enabled = true;
			Btn[3].SetActive(true);
		}
		else{
			ZoomBtn.SetSprite("btn_zoom_01");
			ZoomBtn.collider.enabled = true;
			ZoomBtnPush = false;

			for(int i=0;i < IM.ItemPush.Length;i++){
				IM.ItemPush[i] = false;
				IM.ItemPushNo[i] = 0;
				IM.UseItemBoxSprite[i].SetSprite("item_box_off");
			}

			if(WordsBg.activeSelf){
				WordUnDisp();
			}
			if(GimmicItemName != string.Empty){
				GimmicItemClose();
			}
		}
			

	}
	/// <summary>
	/// Also resets the zoom button. If an item close-up replaced a gimmic view, that view is
	/// reopened here.
	/// </summary>
	public void GimmicItemClose(){
		
		GimmicItemUpFlg = false;
		for(int i=0;i < Btn.Length;i++){
			Btn[i].renderer.enabled = true;
			Btn[i].collider.enabled = true;
		}
		Btn[3].renderer.enabled = false;
		Btn[3].collider.enabled = false;
		Btn[3].SetActive(false);

		ZoomBtn.SetSprite("btn_zoom_01");
		ZoomBtn.collider.enabled = true;
		ZoomBtnPush = false;

		for (int i = 0; i < GimmicItemChild.Length; i++) {
			if(GimmicItemNowChoice.name == GimmicItemChild[i].name){
				GimmicItemName = string.Empty;
				GimmicItemNowChoice = null;
				// 座標初期化
				GimmicItemChild[i].transform.position = GimmicItemChildPos[i];
				break;
			}
		}

		if(GimmicUpChangeName != string.Empty){
			GimmicAction(GimmicUpChangeName);
			GimmicUpChangeName = string.Empty;
		}
	}
	/// <summary>
	/// Closes the item close-up only if it is the one named.
	/// </summary>
	public void GimmicItemNotChoice(string ChoiceName){
		if(GimmicItemName != string.Empty){
			if(GimmicItemName == ChoiceName){
				GimmicItemClose();
			}
		}
	}

	private void MenuDisp(){
	
		Menu.SetActive(true);
		BtnMenu.SetActive(false);

		// Find returns null once MoreApp is inactive, so later calls skip this.
		if(PlayerPrefs.GetInt("adEnable") == 0 && GameObject.Find("MoreApp")){
			GameObject.Find("MoreApp").SetActive(false);
		}

		// Slides the menu background to local x 67 over 0.3 s, keeping its y and z.
		Go.to(MenuBG.transform, 0.3f, new GoTweenConfig().localPosition(
			new Vector3(67,MenuBGPos.y,MenuBGPos.z),
			false
			).onComplete(
			c =>{
		}));

	}
	
	private void MenuUnDisp(){

		// Slides back to the saved start position, and only when the tween completes hides the
		// menu and shows the menu button.
		Go.to(MenuBG.transform, 0.3f, new GoTweenConfig().localPosition(
			MenuBGPos,
			false
			).onComplete(
			c=>{
				Menu.SetActive(false);
				BtnMenu.SetActive(true);
		}));


	}

	private void BtnMenuDisp(){
		BtnMenu.SetActive(true);
	}

	/// <summary>
	/// Left adds one and Right subtracts one, wrapping over BG0 to BG2: Left from BG2 goes to BG0,
	/// and Right from BG0 goes to BG2. At BG1 the left arrow is hidden, at BG2 the right arrow is
	/// hidden, and at BG0 both are shown.
	/// </summary>
	public void ArrowMove(string Vectol){
		int TempStageState = Constans.Stage.GetStageState();
		
		int MoveStageState = 0;

		if(Vectol == "Left"){
			MoveStageState = TempStageState+1;
			if(MoveStageState == Constans.Stage.Bg3){
				MoveStageState = Constans.Stage.Bg0;	
			}
		}
		if(Vectol == "Right"){
			MoveStageState = TempStageState-1;
			if(MoveStageState == -1){
				MoveStageState = Constans.Stage.Bg2;
			}
		}

		Constans.Stage.SetStageState(MoveStageState);

		if(MoveStageState == Constans.Stage.Bg0){
			if(!Btn[0].activeSelf){
				Btn[0].SetActive(true);
			}
			if(!Btn[1].activeSelf){
				Btn[1].SetActive(true);
			}
		}
		
		if(MoveStageState == Constans.Stage.Bg1){
			if(Btn[0].activeSelf){
				Btn[0].SetActive(false);
			}
		}

		if(MoveStageState == Constans.Stage.Bg2){
			if(Btn[1].activeSelf){
				Btn[1].SetActive(false);
			}
		}
		
		StagetState = Constans.Stage.GetStageState();

		StageMove(TempStageState);
		
	}

	/// <summary>
	/// Expects the previous wall to be at the centre. It takes the new wall's spot, and the new
	/// wall moves to the centre: going from BG0 to BG1 puts BG0 where BG1 was and BG1 at the
	/// centre.
	/// </summary>
	private void StageMove(int prevstage){
		StageSet [prevstage].transform.localPosition = StageSet [StagetState].transform.localPosition;
		StageSet [StagetState].transform.localPosition = TempCenterPos;
	}





}
