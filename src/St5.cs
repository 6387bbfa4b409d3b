/*
 * Runs a stage with several linked puzzles driven by the names passed to Action. A four-digit
 * keypad spawns digit objects under Num, and ReturnBtn checks them against 1-3-9-6. Success sets
 * GameClearFlg, which is what lets the door open. A three-key phone pad checked against 1-1-9
 * reveals a drawer, the "sho_kaki" item puts out the fire and ends the smoke loop, and the
 * "fire_alarm_key" item unlocks the alarm cover and its lever. Once StageStart has set
 * PsyrenBeamDispCheck, Update hides PsyrenBeam while BtnManager reports an open gimmick or item
 * view.
 */
using UnityEngine;
using System.Collections;

public class St5 : MonoBehaviour
{
    GameManager GM;
    BtnManager BM;
    ItemManager IM;
    GameObject PsyrenBeam;
    tk2dSprite FireAlarmCover;
    GameObject FireKeyHole;
    /// <summary>
    /// Set once the alarm cover has been unlocked with the key; after that, taps without the key
    /// toggle the cover.
    /// </summary>
    bool FireAlarmCoverFlg;
    GameObject TenkeyDrawer;
    tk2dSprite GSmokeAnime;
    /// <summary>
    /// Cleared by FireFighting, which makes SmokeAnime stop at its next check.
    /// </summary>
    bool SmokeAnimeFlg = true;
    /// <summary>
    /// Phone keys: slots 0–9 hold "PBtn0"–"PBtn9", slot 10 the asterisk key and slot 11 the enter
    /// key.
    /// </summary>
    GameObject[] PBtn = new GameObject[12];
    /// <summary>
    /// Stays false until StageStart has found PsyrenBeam, so Update does nothing before then.
    /// </summary>
    bool PsyrenBeamDispCheck;
    GameObject Gimmic_Lever;
    GameObject Gimmic_Tenkey;
    tk2dSprite ClearLamp;
    tk2dSprite InputSprite;
    tk2dSprite GInput;
    GameObject Num;
    /// <summary>
    /// Keypad digit buttons "TBtn0"–"TBtn9", which are disabled once the code is solved.
    /// </summary>
    GameObject[] TBtn = new GameObject[10];
    /// <summary>
    /// Local x positions for up to four shown digits. Index 0 (85) is where the newest digit
    /// appears, and higher indices lie further left.
    /// </summary>
    int[] NumPos = new int[] { 85, 30, -25, -80 };
    string[] InputString = new string[4];
    /// <summary>
    /// Compared with the sprite names of the shown digit objects, starting with the first digit
    /// entered.
    /// </summary>
    string[] ClearString = new string[] { "1", "3", "9", "6" };
    /// <summary>
    /// Entered phone keys, where null or empty marks a free slot.
    /// </summary>
    string[] InputPhoneString = new string[3];
    string[] ClearPhoneString = new string[] { "1", "1", "9" };
    bool GameClearFlg;

    void Start()
    {
        GM = this.gameObject.GetComponent<GameManager>();
        BM = GameObject.Find("BtnManager").GetComponent<BtnManager>();
        IM = GameObject.Find("ItemManager").GetComponent<ItemManager>();
    }

    void StageStart()
    {
        PsyrenBeam = GameObject.Find("PsyrenBeam");
        FireAlarmCover = GameObject.Find("FireAlarmCover").GetComponent<tk2dSprite>();
        FireKeyHole = GameObject.Find("FireKeyHole");
        TenkeyDrawer = GameObject.Find("TenkeyDrawer");
        // The drawer stays hidden until DrawerAction shows it after the phone code is accepted.
        TenkeyDrawer.SetActive(false);

        // The loop stops at index 10, filling "PBtn0"–"PBtn9"; the last two slots are set by name
        // below.
        for (int i = 0; i < PBtn.Length - 2; i++)
        {
            PBtn[i] = GameObject.Find("PBtn" + i.ToString());
        }

        PBtn[10] = GameObject.Find("AstariskBtn");
        PBtn[11] = GameObject.Find("EnterBtn");

        Gimmic_Lever = GameObject.Find("Gimmic_Lever");
        Gimmic_Tenkey = GameObject.Find("Gimmic_Tenkey");
        ClearLamp = GameObject.Find("ClearLamp").GetComponent<tk2dSprite>();
        InputSprite = GameObject.Find("Input").GetComponent<tk2dSprite>();
        GInput = GameObject.Find("GInput").GetComponent<tk2dSprite>();
        Num = GameObject.Find("Num");

        for (int i = 0; i < TBtn.Length; i++)
        {
            TBtn[i] = GameObject.Find("TBtn" + i.ToString());
        }

        GSmokeAnime = GameObject.Find("GSmokeAnime").GetComponent<tk2dSprite>();
        // Starts the smoke sprite loop, which keeps restarting itself until SmokeAnimeFlg is
        // cleared.
        StartCoroutine(SmokeAnime());

        PsyrenBeamDispCheck = true;
    }

    public void Action(string ActionName)
    {
        if (ActionName == "GSmokeAnime")
        {
            BM.WordDisp("5", 7);
            return;
        }

        if (ActionName == "Item0")
        {
            BM.WordDisp(string.Empty, 14);
            return;
        }

        if (ActionName == "Item1")
        {
            BM.WordDisp("5", 4);
            return;
        }

        if (ActionName == "Gimmic_Oven")
        {
            if (PsyrenBeam.renderer.enabled)
            {
                PsyrenBeam.renderer.enabled = false;
            }
            return;
        }

        if (ActionName == "Gimmic_FireTruck")
        {
            if (PsyrenBeam.renderer.enabled)
            {
                PsyrenBeam.renderer.enabled = false;
            }

            BM.WordDisp("5", 2);
            return;
        }

        if (ActionName == "Item2")
        {
            BM.WordDisp(string.Empty, 18);
            return;
        }

        if (ActionName == "TableSprite")
        {
            BM.WordDisp(string.Empty, 6);
            return;
        }

        if (ActionName == "Post")
        {
            BM.WordDisp(string.Empty, 17);
            return;
        }

        if (ActionName == "TreasureBoxLock")
        {
            // The lock object is deactivated before GM opens the cover.
            GameObject.Find("TreasureBoxLock").SetActive(false);
            GM.TreasureBoxCoverOpen(string.Empty);
            BM.WordDisp(string.Empty, 6);
            return;
        }

        // A name like "TBtn7" sends 7 to TenkyInput. The length check keeps Substring in range,
        // and this test runs before the "PBtn" one.
        if (ActionName.Length >= 5)
        {
            if (ActionName.Substring(0, 4) == "TBtn")
            {
                TenkyInput(int.Parse(ActionName.Substring(4)));
                return;
            }
        }

        if (ActionName == "ReturnBtn")
        {
            ClearCheck();
            return;
        }

        if (ActionName.Length >= 5)
        {
            if (ActionName.Substring(0, 4) == "PBtn")
            {
                // Phone digits go on as strings. The asterisk key sends "a", which matches none of
                // "1", "1", "9", so any entry containing it fails.
                TenkeyPhoneInput(ActionName.Substring(4));
                return;
            }
        }

        if (ActionName == "AstariskBtn")
        {
            TenkeyPhoneInput("a");
            return;
        }

        if (ActionName == "EnterBtn")
        {
            TenkeyPhoneEnter();
            return;
        }

        if (ActionName == "Gimmic_PhoneTenkey")
        {
            // The phone keys become tappable only after a 0.1 s wait.
            StartCoroutine(PBtnCollider(true));
            return;
        }

        if (ActionName == "FireAnime")
        {
            FireFighting();
            return;
        }

        if (ActionName == "ShelfT0" ||
            ActionName == "ShelfT1")
        {
            GM.ShelfTAction(string.Empty);
            return;
        }

        if (ActionName == "ShelfB0" ||
            ActionName == "ShelfB1")
        {
            GM.ShelfBAction(string.Empty);
            return;
        }

        if (ActionName == "LeverStick")
        {
            GM.LeverStickMove();
            return;
        }

        if (ActionName.Length >= 8)
        {
            if (ActionName.Substring(0, 8) == "RedPeper")
            {
                GM.RedPeperMove(int.Parse(ActionName.Substring(ActionName.Length - 1)), string.Empty);
                return;
            }
        }

        if (ActionName == "FireAlarmCover")
        {
            FireAlarmCoverAction();
            return;
        }

        if (ActionName == "Skull")
        {
            GM.SkullChange(string.Empty);
            return;
        }

        if (ActionName == "Switch")
        {
            GM.SwitchOnOff(string.Empty, 1);
            return;
        }

        if (ActionName == "SideTabel")
        {
            GM.SideTabelChange(string.Empty);
            return;
        }

        if (ActionName == "Door")
        {
            // The door opens only after the keypad is solved; before that, DoorTap chooses the
            // message.
            if (GameClearFlg)
            {
                GM.DoorOpen();
            }
            else
            {
                DoorTap();
            }
            return;
        }

        if (ActionName == "ClearObj")
        {
            GM.GameClear();
            return;
        }
    }

    void Update()
    {
        if (!PsyrenBeamDispCheck)
        {
            return;
        }

        // Checked every frame: the beam's renderer is off while either name is non-empty, and it
        // comes back on once both are empty.
        if (BM.GimmicName != string.Empty ||
            BM.GimmicItemName != string.Empty)
        {
            if (PsyrenBeam.renderer.enabled)
            {
                PsyrenBeam.renderer.enabled = false;
            }
        }
        else if (BM.GimmicName == string.Empty &&
            BM.GimmicItemName == string.Empty &&
            !PsyrenBeam.renderer.enabled)
        {
            PsyrenBeam.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Waits 0.2 s, shows message 5/1, then after another 0.2 s deactivates the object named
    /// "TextCollider".
    /// </summary>
    IEnumerator RateUnDisp()
    {
        yield return new WaitForSeconds(0.2f);
        BM.WordDisp("5", 1);
        yield return new WaitForSeconds(0.2f);
        GameObject.Find("TextCollider").SetActive(false);
    }

    /// <summary>
    /// With "fire_alarm_key" selected in any item slot the door shows message 5/5; otherwise it
    /// shows message 1.
    /// </summary>
    void DoorTap()
    {
        bool ItemGetFlg = false;

        for (int i = 0; i < IM.ItemPush.Length; i++)
        {
            if (IM.ItemPush[i])
            {
                if (IM.SpriteName[i] == "fire_alarm_key")
                {
                    ItemGetFlg = true;
                }
            }
        }

        if (ItemGetFlg)
        {
            BM.WordDisp("5", 5);
        }
        else
        {
            BM.WordDisp(string.Empty, 1);
        }
    }

    /// <summary>
    /// Each cycle waits 4 s and picks the other sprite: from "smoke_01_x50" it moves to
    /// "smoke_02_x50", and from anything else to "smoke_01_x50". It calls GoAlpha with 0, waits 2
    /// s, swaps the sprite and calls GoAlpha with 255, then starts a fresh copy of itself while
    /// this one ends.
    /// </summary>
    IEnumerator SmokeAnime()
    {
        yield return new WaitForSeconds(4f);

        string SpriteNo = "1";

        if (GSmokeAnime.GetCurrentSpriteDef().name == "smoke_01_x50")
        {
            SpriteNo = "2";
        }

        GM.GoAlpha("GSmokeAnime", 1f, 0, false);
        yield return new WaitForSeconds(2f);

        // The flag is read after the wait, so if FireFighting ran in the meantime the smoke is
        // neither swapped nor brought back.
        if (!SmokeAnimeFlg)
        {
            yield break;
        }

        GSmokeAnime.SetSprite("smoke_0" + SpriteNo + "_x50");
        GM.GoAlpha("GSmokeAnime", 1f, 255, false);

        StartCoroutine(SmokeAnime());
    }

    void TenkyInput(int No)
    {
        Singleton<SoundManager>.Instance.PlaySE("Tenkey");

        int Count = Num.transform.childCount;

        // Once four digits are shown, further presses only play the sound.
        if (Count == ClearString.Length)
        {
            return;
        }

        // The prefab is chosen by digit, but the instance is named by position ("No" + Count). As
        // a result "No0" is the first digit entered, which ClearCheck and NotClear rely on.
        GameObject obj = (GameObject)Instantiate(Resources.Load("No" + No.ToString()));
        obj.transform.parent = Num.transform;
        obj.name = "No" + Count.ToString();
        obj.transform.localPosition = new Vector3(NumPos[0], 0, -1);

        if (Count == 0)
        {
            return;
        }

        // This shifts the older digits left. Trace for entering 1, 3, 9: when 9 arrives Count is
        // 2, so No2 goes to 85, No1 to NumPos[1] = 30 and No0 to NumPos[2] = -25.
        for (int i = 0; i < Count; i++)
        {
            GameObject.Find("No" + i.ToString()).transform.localPosition = new Vector3(NumPos[Count - i], 0, -1);
        }
    }

    void ClearCheck()
    {
        int i = 0;
        int Count = Num.transform.childCount;

        // Fewer than four digits counts as a wrong answer.
        if (Count != ClearString.Length)
        {
            NotClear();
            return;
        }

        int ClearCnt = 0;

        for (i = 0; i < ClearString.Length; i++)
        {
            // The digit is read from each object's sprite definition name, so this works only if
            // those names are the digit strings themselves.
            string ObjectName = GameObject.Find("No" + i.ToString()).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
            if (ClearString[i] == ObjectName)
            {
                ClearCnt++;
            }
        }

        if (ClearCnt != ClearString.Length)
        {
            NotClear();
            return;
        }

        Singleton<SoundManager>.Instance.PlaySE("Answer");
        BM.WordDisp(string.Empty, 15);
        ClearLamp.SetSprite("clear_lamp_02");
        InputSprite.SetSprite("ten_key_lamp_03");
        GInput.SetSprite("ten_key_lamp_03");
        Gimmic_Tenkey.collider.enabled = false;
        GameClearFlg = true;

        // Turning off the return and digit keys keeps the solved code from being entered again.
        GameObject.Find("ReturnBtn").collider.enabled = false;
        for (i = 0; i < TBtn.Length; i++)
        {
            TBtn[i].gameObject.collider.enabled = false;
        }
    }

    void NotClear()
    {
        int i = 0;
        // Count is read first so that every shown digit, No0 through No(Count-1), is removed and
        // the next entry starts again at position 0.
        int Count = Num.transform.childCount;

        Singleton<SoundManager>.Instance.PlaySE("NotAnswer");
        InputSprite.SetSprite("ten_key_lamp_02");
        GInput.SetSprite("ten_key_lamp_02");
        BM.WordDisp(string.Empty, 2);
        StartCoroutine(Format());

        for (i = 0; i < Count; i++)
        {
            Destroy(GameObject.Find("No" + i.ToString()));
        }
    }

    /// <summary>
    /// Enables Btn[2] and the FireHint collider, shows message 5/6 and deactivates the beam object
    /// altogether.
    /// </summary>
    void FireHintAlphaOk()
    {
        BM.Btn[2].collider.enabled = true;
        BM.WordDisp("5", 6);
        GameObject.Find("FireHint").collider.enabled = true;
        PsyrenBeam.SetActive(false);
    }

    void FireFighting()
    {
        bool FireFightingFlg = false;

        // Any item slot holding a selected "sho_kaki" is accepted; without one, tapping the fire
        // does nothing.
        for (int i = 0; i < IM.ItemPush.Length; i++)
        {
            if (IM.ItemPush[i])
            {
                if (IM.SpriteName[i] == "sho_kaki")
                {
                    FireFightingFlg = true;
                }
            }
        }

        if (FireFightingFlg)
        {
            // Btn[2] is switched off here, and FireHintAlphaOk is the method that switches it back
            // on.
            BM.Btn[2].collider.enabled = false;
            IM.UseItemViewDisable("sho_kaki");
            GameObject.Find("FireAnime").collider.enabled = false;
            GM.GoAlpha("FireAnime", 1f, 0, false);
            GM.GoAlpha("GFireAnime", 1f, 0, false);
            GM.GoAlpha("FireHint", 1.2f, 255, true);
            GSmokeAnime.gameObject.collider.enabled = false;
            // This stops SmokeAnime at its next flag check and leaves the smoke faded out.
            SmokeAnimeFlg = false;
        }
    }

    void TenkeyPhoneInput(string No)
    {
        Singleton<SoundManager>.Instance.PlaySE("Tenkey");

        // The key fills the first free slot. Once all three are full, further keys are ignored
        // apart from the sound.
        for (int i = 0; i < InputPhoneString.Length; i++)
        {
            if (InputPhoneString[i] == null ||
                InputPhoneString[i] == string.Empty)
            {
                InputPhoneString[i] = No;
                break;
            }
        }
    }

    void TenkeyPhoneEnter()
    {
        Singleton<SoundManager>.Instance.PlaySE("Tenkey");

        int i = 0;
        int Count = 0;
        int ClearCnt = 0;

        // The entry must fill all three slots and then match 1, 1, 9 position by position. For
        // example, "1", "9", "1" gives ClearCnt 1 and fails.
        for (i = 0; i < InputPhoneString.Length; i++)
        {
            if (InputPhoneString[i] != null &&
                InputPhoneString[i] != string.Empty)
            {
                Count++;
            }
        }

        if (Count != ClearPhoneString.Length)
        {
            TenkeyPhoneNotClear();
            return;
        }

        for (i = 0; i < InputPhoneString.Length; i++)
        {
            if (InputPhoneString[i] == ClearPhoneString[i])
            {
                ClearCnt++;
            }
        }

        if (ClearCnt != ClearPhoneString.Length)
        {
            TenkeyPhoneNotClear();
            return;
        }

        // The phone's collider is turned off so it cannot be used again; the entered keys are not
        // cleared.
        GameObject.Find("Gimmic_PhoneTenkey").collider.enabled = false;
        StartCoroutine(DrawerAction());
    }

    IEnumerator DrawerAction()
    {
        // Btn[2] is held off across both waits and set off again after BM.GimmicAction("Phone").
        // It comes back on only once the drawer is shown.
        BM.Btn[2].collider.enabled = false;
        yield return new WaitForSeconds(0.5f);
        BM.GimmicAction("Phone");
        BM.Btn[2].collider.enabled = false;
        yield return new WaitForSeconds(0.5f);
        Singleton<SoundManager>.Instance.PlaySE("キャッシャー01");
        TenkeyDrawer.SetActive(true);
        BM.Btn[2].collider.enabled = true;
    }

    void TenkeyPhoneNotClear()
    {
        Singleton<SoundManager>.Instance.PlaySE("NotAnswer");
        BM.WordDisp(string.Empty, 2);

        for (int i = 0; i < InputPhoneString.Length; i++)
        {
            // Slots are reset to null, which TenkeyPhoneInput treats as free.
            InputPhoneString[i] = null;
        }

        StartCoroutine(Format());
    }

    /// <summary>
    /// Both keypads use this after a failure. The lamp changes are skipped once GameClearFlg is
    /// set, so a phone mistake after the door code is solved leaves the clear lamp (03) as it is.
    /// For one second the message cannot be closed; after that the box is hidden and Btn[2] is
    /// restored.
    /// </summary>
    IEnumerator Format()
    {
        if (!GameClearFlg)
        {
            InputSprite.SetSprite("ten_key_lamp_02");
            GInput.SetSprite("ten_key_lamp_02");
        }

        BM.WordsClose.collider.enabled = false;
        yield return new WaitForSeconds(1f);
        BM.WordsClose.collider.enabled = true;
        BM.WordsBg.SetActive(false);
        BM.Btn[2].collider.enabled = true;
        BM.Btn[2].renderer.enabled = true;

        if (!GameClearFlg)
        {
            InputSprite.SetSprite("ten_key_lamp_01");
            GInput.SetSprite("ten_key_lamp_01");
        }
    }

    IEnumerator PBtnCollider(bool flg)
    {
        // With true the keys are enabled after a 0.1 s wait; with false they are disabled at once.
        if (flg)
        {
            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < PBtn.Length; i++)
            {
                PBtn[i].collider.enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < PBtn.Length; i++)
            {
                PBtn[i].collider.enabled = false;
            }
        }
    }

    void FireAlarmCoverAction()
    {
        bool GetItemCheck = false;

        for (int i = 0; i < IM.ItemPush.Length; i++)
        {
            if (IM.ItemPush[i])
            {
                if (IM.SpriteName[i] == "fire_alarm_key")
                {
                    GetItemCheck = true;
                }
            }
        }

        // With the key selected, the key is used up, the cover is changed through GM, the keyhole
        // is hidden and the lever is revealed and made tappable.
        if (GetItemCheck)
        {
            IM.UseItemViewDisable("fire_alarm_key");
            GM.FireAlarmCoverAction("Item1");
            FireKeyHole.SetActive(false);
            Gimmic_Lever.renderer.enabled = true;
            Gimmic_Lever.collider.enabled = true;
            FireAlarmCoverFlg = true;
        }
        else
        {
            // Without the key but after unlocking, each tap changes the cover through GM and then
            // reads its sprite. "fire_alarm_cover_01" shows the keyhole and hides the lever, and
            // any other sprite does the opposite.
            if (FireAlarmCoverFlg)
            {
                GM.FireAlarmCoverAction("Item1");

                if (FireAlarmCover.GetCurrentSpriteDef().name == "fire_alarm_cover_01")
                {
                    FireKeyHole.SetActive(true);
                    Gimmic_Lever.renderer.enabled = false;
                    Gimmic_Lever.collider.enabled = false;
                }
                else
                {
                    FireKeyHole.SetActive(false);
                    Gimmic_Lever.renderer.enabled = true;
                    Gimmic_Lever.collider.enabled = true;
                }
            }
            else
            {
                // If the cover was never unlocked, tapping it only shows message 4.
                BM.WordDisp(string.Empty, 4);
            }
        }
    }
}
