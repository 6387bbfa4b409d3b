/*
 * Stage-specific logic that sits beside GameManager. Start caches the managers, and StageStart,
 * sent by GameManager after its delay, caches the room objects and hides the pen, GPen and the
 * beam. Action maps a tapped object's name to a dialogue line, a GameManager prop toggle or the
 * keypad. The keypad collects up to three digit objects under Num; the return button compares them
 * with ClearString and, on a match, sets GameClearFlg so a door tap opens the door. SwitchAction,
 * called back from GameManager.SwitchOnOff, shows the beam only once the pen is in place.
 */
using UnityEngine;
using System.Collections;

public class St1 : MonoBehaviour
{
    private GameManager GM = null;
    private BtnManager BM = null;
    private ItemManager IM = null;

    private GameObject Pen;
    private GameObject GPen;
    private GameObject BlackLight;
    private GameObject Beam;
    private GameObject LightBall;


    /* テンキーにまつわるやつ */
    private GameObject Gimmic_Tenkey;
    private tk2dSprite ClearLamp;
    private tk2dSprite InputSprite;
    private tk2dSprite GInput;
    private GameObject Num;
    private bool GameClearFlg;
    /// <summary>
    /// The x positions of the three digit slots: the newest digit always goes to 70, and older ones
    /// shift to 0 and then -70.
    /// </summary>
    int[] NumPos = new int[]{70, 0, -70};
    /// <summary>
    /// Compared in order with the sprite names of the objects No0, No1 and No2, so each digit
    /// prefab's sprite name must equal its digit.
    /// </summary>
    string[] ClearString = new string[] { "2", "8", "0" };
    private GameObject[] TBtn = new GameObject[10];

    private void Start()
    {
        /* ベース部分のオブジェクトの取得 */
        GM = gameObject.GetComponent<GameManager>(); //基本処理が書かれているGameManagerの取得
        BM = GameObject.Find("BtnManager").GetComponent<BtnManager>(); //ボタンを管理しているオブジェクトの取得
        IM = GameObject.Find("ItemManager").GetComponent<ItemManager>(); //アイテムを管理しているオブジェクトの取得
    }

    private void StageStart()
    {
        Pen = GameObject.Find("Pen");
        GPen = GameObject.Find("GPen");
        BlackLight = GameObject.Find("BlackLight");
        Beam = GameObject.Find("Beam");
        LightBall = GameObject.Find("LightBall");
        /* テンキー部分 */
        Gimmic_Tenkey = GameObject.Find("Gimmic_Tenkey");
        ClearLamp = GameObject.Find("ClearLamp").GetComponent<tk2dSprite>();
        InputSprite = GameObject.Find("Input").GetComponent<tk2dSprite>();
        GInput = GameObject.Find("GInput").GetComponent<tk2dSprite>();

        Num = GameObject.Find("Num");
        for (int i = 0; i < TBtn.Length; i++)
        {
            TBtn[i] = GameObject.Find("TBtn" + i);
        }

        Pen.SetActive(false);
        GPen.SetActive(false);
        Beam.SetActive(false);
    }

    public void Action(string ActionName)
    {
        /* セリフ部分 */
        if (ActionName == "Memo") /* メモをタップしたときの処理 */
        {
            BM.WordDisp(string.Empty, 3);
            return;
        }

        if (ActionName == "Item0")
        {
            BM.WordDisp("1", 7);
            return;
        }
        
        if (ActionName == "Post")
        {
            BM.WordDisp(string.Empty, 17);
            return;
        }

        /* ギミック部分 */
        if (ActionName.Length >= 8 && ActionName.Substring(0, 8) == "RedPeper") /* ギミック部分の置物をタップしたときの処理 */
        {
            GM.RedPeperMove(int.Parse(ActionName.Substring(ActionName.Length - 1)), string.Empty);
            return;
        }

        if (ActionName == "Skull") /* ギミック部分のドクロをタップしたときの処理 */
        {
            GM.SkullChange(string.Empty);
            return;
        }

        if (ActionName == "Switch")
        {
            GM.SwitchOnOff(string.Empty, 0);
            return;
        }

        if (ActionName == "SideTabel")
        {
            GM.SideTabelChange("Item0");
            return;
        }

        if (ActionName == "TableHole")
        {
            TableAction();
            return;
        }

        /* テンキーにまつわるやつ */
        if (ActionName.Length >= 5 && ActionName.Substring(0, 4) == "TBtn")
        {
            TenkyInput(int.Parse(ActionName.Substring(4)));
            return;
        }

        if (ActionName == "ReturnBtn")
        {
            ClearCheck();
            return;
        }

        if (ActionName == "Door")
        {
            // The door opens only after ClearCheck has accepted the code; before that, message 1
            // is shown.
            if (GameClearFlg)
            {
                GM.DoorOpen();
                return;
            }
            else
            {
                BM.WordDisp(string.Empty, 1);
                return;
            }
        }

        if (ActionName == "ClearObj")
        {
            GM.GameClear();
            return;
        }
    }
    
    IEnumerator TutoEnd()
    {
        // The help popup appears only while the TutoRial key holds no value; storing TrueEnd
        // afterwards stops it from showing on later plays.
        if (PlayerPrefs.GetString("TutoRial") == string.Empty)
        {
            yield return new WaitForSeconds(0.5f);
            GameObject.Find("UIManager").SendMessage("HelpPopUpDispFirst");
            PlayerPrefs.SetString("TutoRial", "TrueEnd");
        }
        BM.WordsCollider.collider.enabled = false; //ボタンを押せなくするコライダーを無効化
        GameObject.Find("FirstPlayCollider").SetActive(false);
    }

    IEnumerator RateUnDisp()
    {
        yield return new WaitForSeconds(0.2f);
        BM.WordDisp("1", 1);
        BM.WordsClose.SetActive(false);
        GameObject.Find("TextCollider").SetActive(false);
    }

    private void TenkyInput(int No)
    {
        Singleton<SoundManager>.Instance.PlaySE("Tenkey");
        /* 既に数字が出現していた場合の処理開始 */
        int NumCount = Num.transform.childCount;
        // Counting children before adding the new one caps input at three digits; a fourth press
        // plays the sound and is ignored.
        if (NumCount == ClearString.Length)
        {
            return;
        }
        GameObject Num0 = (GameObject)Instantiate(Resources.Load("No" + No));
        Num0.transform.parent = Num.transform;
        // Children are named by arrival order, so the first digit is always No0, the next No1 and
        // the last No2.
        Num0.name = "No" + NumCount;
        Num0.transform.localPosition = new Vector3(NumPos[0], 0f, -1f);

        if (NumCount == 0)
        {
            return;
        }
        // Trace: after the second press, No0 moves to NumPos[1] = 0. After the third press, No0
        // moves to -70 and No1 to 0, so the digits read left to right in entry order.
        for (int i = 0; i < NumCount; i++)
        {
            GameObject.Find("No" + i).transform.localPosition = new Vector3(NumPos[NumCount - i], 0f, -1f);
        }
    }

    private void ClearCheck()
    {
        int NumCount = Num.transform.childCount;
        
        // Too few digits fails at once; three digits must then each match ClearString at the same
        // position.
        if (NumCount != ClearString.Length)
        {
            NotClear();
            return;
        }

        int ClearInCount = 0;
        for (int i = 0; i < ClearString.Length; i++)
        {
            string SpriteName = GameObject.Find("No" + i).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
            if (ClearString[i] == SpriteName)
            {
                ClearInCount += 1;
            }
        }

        if (ClearInCount != ClearString.Length)
        {
            NotClear();
            return;
        }

        Singleton<SoundManager>.Instance.PlaySE("Answer");
        BM.WordDisp(string.Empty, 15);
        ClearLamp.SetSprite("clear_lamp_02");
        InputSprite.SetSprite("ten_key_lamp_03");
        GInput.SetSprite("ten_key_lamp_03");
        // On success, the keypad collider, the return button and all ten key colliders are turned
        // off, so the accepted code cannot be changed.
        Gimmic_Tenkey.collider.enabled = false;
        GameClearFlg = true;

        GameObject.Find("ReturnBtn").collider.enabled = false;
        for (int i = 0; i < TBtn.Length; i++)
        {
            TBtn[i].gameObject.collider.enabled = false;
        }
    }

    private void NotClear()
    {
        int NumCount = Num.transform.childCount;
        Singleton<SoundManager>.Instance.PlaySE("NotAnswer");
        InputSprite.SetSprite("ten_key_lamp_02");
        GInput.SetSprite("ten_key_lamp_02");
        BM.WordDisp(string.Empty, 2);
        StartCoroutine(Format());
        // Destroys every entered digit so the next attempt starts again from No0; Destroy is
        // deferred, but the names are only looked up within this loop.
        for (int i = 0; i < NumCount; i++)
        {
            Destroy(GameObject.Find("No" + i));
        }
    }

    IEnumerator Format()
    {
        // The close button is blocked for 1 s so the error message stays up, and then the lamps
        // are reset to their idle sprite.
        BM.WordsClose.collider.enabled = false; //閉じるボタンのコライダーを消す
        yield return new WaitForSeconds(1.0f);
        BM.WordsClose.collider.enabled = true;
        BM.WordsBg.SetActive(false);
        BM.Btn[2].collider.enabled = true;
        BM.Btn[2].renderer.enabled = true;
        InputSprite.SetSprite("ten_key_lamp_01");
        GInput.SetSprite("ten_key_lamp_01");
    }

    private void SwitchAction(bool Flg)
    {
        // The beam follows the switch only while the pen is placed; otherwise the message has no
        // effect.
        if (Pen.activeSelf)
        {
            if (Flg)
            {
                Beam.SetActive(true);
            }
            else
            {
                Beam.SetActive(false);
            }
        }
    }

    private void TableAction()
    {
        // Placing the pen requires slot 0 of IM.ItemPush to be set and IM.SpriteName[0] to be
        // "pen_light"; the beam appears at once only if the black light is already on.
        if (IM.ItemPush[0])
        {
            if (IM.SpriteName[0] == "pen_light")
            {
                IM.UseItemViewDisable("pen_light");
                Pen.SetActive(true);
                GPen.SetActive(true);
                if (BlackLight.renderer.enabled)
                {
                    Beam.SetActive(true);
                }
                BM.WordDisp("1", 8);
                return;
            }
        }
        // Message 6 is shown only while the pen has not been placed, so tapping the table hole
        // after placing it does nothing.
        if (!Pen.activeSelf)
        {
            BM.WordDisp("1", 6);
        }
    }

    private void Update()
    {
        if (LightBall)
        {
            // PingPong(Time.time × 5, 1080) sweeps the angle from 0 to 1080 degrees over 216 s and
            // back again; at Time.time = 10 the angle is 50 degrees.
            LightBall.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.PingPong(Time.time * 5.0f, 1080.0f));
        }
    }
}
