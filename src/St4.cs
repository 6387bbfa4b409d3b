/*
 * Runs one stage's puzzles. Start caches the game, button and item managers, StageStart looks up
 * the scene objects, and Action routes each tapped name to a message, a GameManager call or a
 * puzzle handler. The arrow keypad fills a four-slot buffer with "L" or "R". Once the buffer is
 * full, a correct code lights the clear lamp and sets GameClearFlg, which is what lets the door
 * open; a wrong one resets through NotClear and the Format coroutine. The table plate takes three
 * hammer hits, and the animation event handler re-enables its collider after each animation.
 */
using UnityEngine;
using System.Collections;

public class St4 : MonoBehaviour
{
    GameManager GM;
    BtnManager BM;
    ItemManager IM;
    tk2dSprite ClearLamp;
    tk2dSpriteAnimator TablePlate;
    /// <summary>
    /// Hammer hits on the table plate so far; the third hit plays the breaking animation.
    /// </summary>
    int TableHummerCnt;
    /// <summary>
    /// Counts "LoopSection" events while the sway clip plays; it goes back to 0 after the second
    /// one.
    /// </summary>
    int TablePlateCnt;
    GameObject Gimmic_Tenkey;
    tk2dSprite InputSprite;
    tk2dSprite GInput;
    tk2dSprite GTablePlate;
    /// <summary>
    /// Left and right arrow buttons; their colliders are switched off once the code is solved.
    /// </summary>
    GameObject[] TBtn = new GameObject[2];
    /// <summary>
    /// Entered arrows in order, where an empty string marks a free slot.
    /// </summary>
    string[] InputString = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
    string[] AnswerString = new string[4] { "L", "R", "R", "L" };
    bool GameClearFlg;

    void Start()
    {
        GM = this.gameObject.GetComponent<GameManager>();
        BM = GameObject.Find("BtnManager").GetComponent<BtnManager>();
        IM = GameObject.Find("ItemManager").GetComponent<ItemManager>();
    }

    void StageStart()
    {
        TBtn[0] = GameObject.Find("TBtnL");
        TBtn[1] = GameObject.Find("TBtnR");

        Gimmic_Tenkey = GameObject.Find("Gimmic_Tenkey");
        ClearLamp = GameObject.Find("ClearLamp").GetComponent<tk2dSprite>();
        InputSprite = GameObject.Find("Input").GetComponent<tk2dSprite>();
        GInput = GameObject.Find("GInput").GetComponent<tk2dSprite>();

        TablePlate = GameObject.Find("TablePlate").GetComponent<tk2dSpriteAnimator>();
        // Without this hook the plate's collider, which is disabled on every hit, would not come
        // back on when its animation reaches the marked frames.
        TablePlate.AnimationEventTriggered = HandledAnimationEvent;
        GTablePlate = GameObject.Find("GTablePlate").GetComponent<tk2dSprite>();
    }

    void HandledAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo)
    {
        // One sway passes two "LoopSection" markers before the plate stops and can be hit again.
        if (clip.name == "TablePlateSway")
        {
            tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
            if (frame.eventInfo == "LoopSection")
            {
                TablePlateCnt++;
                if (TablePlateCnt == 2)
                {
                    TablePlateCnt = 0;
                    TablePlate.gameObject.collider.enabled = true;
                    TablePlate.Play("TablePlateStop");
                }
            }
        }
        if (clip.name == "TablePlate")
        {
            tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
            // The new name matches the "Gimmic_Dent" case in Action instead of "TablePlate", so
            // the broken plate only answers with message 16.
            if (frame.eventInfo == "End")
            {
                TablePlate.gameObject.collider.enabled = true;
                TablePlate.gameObject.name = "Gimmic_Dent";
                GTablePlate.SetSprite("up_table_plate05");
            }
        }
    }

    public void Action(string ActionName)
    {
        if (ActionName == "BtnClose")
        {
            // Closing the keypad drops any partial entry, so the next press starts again at slot
            // 0.
            for (int i = 0; i < InputString.Length; i++)
            {
                InputString[i] = string.Empty;
            }
            return;
        }

        if (ActionName == "Gimmic_Dent")
        {
            BM.WordDisp(string.Empty, 16);
            return;
        }

        if (ActionName == "UpMemo")
        {
            BM.WordDisp(string.Empty, 3);
            return;
        }

        if (ActionName == "Item0")
        {
            BM.WordDisp("4", 1);
            return;
        }

        if (ActionName == "Item1")
        {
            BM.WordDisp(string.Empty, 18);
            return;
        }
        
        if (ActionName == "Post")
        {
            BM.WordDisp(string.Empty, 17);
            return;
        }

        // Arrow buttons are "TBtnL" and "TBtnR". The length check keeps Substring(0, 4) in range,
        // and the last character is the arrow passed on.
        if (ActionName.Length == 5)
        {
            if (ActionName.Substring(0, 4) == "TBtn")
            {
                TenkeyInput(ActionName.Substring(ActionName.Length - 1));
                return;
            }
        }

        if (ActionName == "TablePlate")
        {
            TablePlateAction();
            return;
        }

        // For a name like "RedPeper2", the trailing digit (2) is passed to GM.RedPeperMove.
        if (ActionName.Length >= 8)
        {
            if (ActionName.Substring(0, 8) == "RedPeper")
            {
                GM.RedPeperMove(int.Parse(ActionName.Substring(ActionName.Length - 1)), string.Empty);
                return;
            }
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
            GM.SideTabelChange("Item0");
            return;
        }

        if (ActionName == "Door")
        {
            // The door opens only after the keypad is solved; before that it shows message 1.
            if (GameClearFlg)
            {
                GM.DoorOpen();
            }
            else
            {
                BM.WordDisp(string.Empty, 1);
            }
            return;
        }

        if (ActionName == "ClearObj")
        {
            GM.GameClear();
            return;
        }
    }

    void TenkeyInput(string Arrow)
    {
        Singleton<SoundManager>.Instance.PlaySE("Tenkey");

        int i = 0;
        int ClearCnt = 0;

        // Puts Arrow into the first free slot and leaves i at that slot, or at 4 when every slot
        // is already taken.
        for (i = 0; i < InputString.Length; i++)
        {
            if (InputString[i] == string.Empty)
            {
                InputString[i] = Arrow;
                break;
            }
        }

        // Only the press that fills the last slot (i == 3) is checked. For example, the third
        // press leaves i = 2 and returns.
        if (i != InputString.Length - 1)
        {
            return;
        }

        // Each position is compared with "L", "R", "R", "L", and all four must match.
        for (i = 0; i < InputString.Length; i++)
        {
            if (InputString[i] == AnswerString[i])
            {
                ClearCnt++;
            }
        }

        if (ClearCnt == InputString.Length)
        {
            Singleton<SoundManager>.Instance.PlaySE("Answer");
            BM.WordDisp(string.Empty, 15);
            ClearLamp.SetSprite("clear_lamp_02");
            InputSprite.SetSprite("ten_key_lamp_03");
            GInput.SetSprite("ten_key_lamp_03");
            // Turning off the keypad and arrow colliders keeps the solved code from being entered
            // again.
            Gimmic_Tenkey.collider.enabled = false;
            GameClearFlg = true;

            for (int j = 0; j < TBtn.Length; j++)
            {
                TBtn[j].gameObject.collider.enabled = false;
            }
        }
        else
        {
            NotClear();
        }
    }

    /// <summary>
    /// Shows the red lamp (02) and message 2, then empties the buffer so that the next four presses
    /// form a fresh attempt.
    /// </summary>
    void NotClear()
    {
        Singleton<SoundManager>.Instance.PlaySE("NotAnswer");
        InputSprite.SetSprite("ten_key_lamp_02");
        GInput.SetSprite("ten_key_lamp_02");
        BM.WordDisp(string.Empty, 2);
        StartCoroutine(Format());

        for (int i = 0; i < InputString.Length; i++)
        {
            InputString[i] = string.Empty;
        }
    }

    /// <summary>
    /// For one second the close collider is off, so the failure message cannot be dismissed early.
    /// After that the message box is hidden, Btn[2] is restored and both lamps return to sprite 01.
    /// </summary>
    IEnumerator Format()
    {
        BM.WordsClose.collider.enabled = false;
        yield return new WaitForSeconds(1f);
        BM.WordsClose.collider.enabled = true;
        BM.WordsBg.SetActive(false);
        BM.Btn[2].collider.enabled = true;
        BM.Btn[2].renderer.enabled = true;

        InputSprite.SetSprite("ten_key_lamp_01");
        GInput.SetSprite("ten_key_lamp_01");
    }

    /// <summary>
    /// A hammer selected in item slot 0 or 1 is required; without one, tapping the plate does
    /// nothing.
    /// </summary>
    void TablePlateAction()
    {
        bool ActionFlg = false;

        if (IM.ItemPush[0])
        {
            if (IM.SpriteName[0] == "hummer")
            {
                ActionFlg = true;
            }
        }

        if (IM.ItemPush[1])
        {
            if (IM.SpriteName[1] == "hummer")
            {
                ActionFlg = true;
            }
        }

        if (ActionFlg)
        {
            Singleton<SoundManager>.Instance.PlaySE("壁ドン");
            
            TableHummerCnt++;
            // The collider stays off while the animation plays, and HandledAnimationEvent turns it
            // back on.
            TablePlate.gameObject.collider.enabled = false;

            // Trace: hits 1 and 2 play the sway clip, while hit 3 uses up the hammer and plays
            // "TablePlate".
            if (TableHummerCnt == 3)
            {
                IM.UseItemViewDisable("hummer");
                TablePlate.Play("TablePlate");
                BM.WordDisp("4", 2);
            }
            else
            {
                TablePlate.Play("TablePlateSway");
            }
        }
    }
}
