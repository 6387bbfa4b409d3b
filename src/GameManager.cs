/*
 * Runs the room logic shared by the stage scripts. Start caches the common objects, waits 0.25 s,
 * sends StageStart to the other components on this GameObject, and then runs GMStageStart to cache
 * the puzzle props, so the stage script sets up first. Stage scripts call the public methods to
 * flip a prop between two states; when given an object name, the method shows or hides that
 * object's renderer and collider together. Several methods send messages back to this GameObject
 * (SwitchAction, RedPeperItem, names ending in AlphaOk or ClipRectOk), and the stage script on it
 * handles them. The fade and clip coroutines change a value once per frame and then run a
 * callback.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    private BtnManager BM = null;
    private ItemManager IM = null;

    private GameObject FadeAnime = null;
    private tk2dSprite Door = null;
    private tk2dSprite Door2 = null;
    private GameObject ClearObj = null;

    private GameObject BlackLight = null;
    private GameObject SwitchLight = null;

    private tk2dSprite SideTabel = null;
    private GameObject SideTabel2 = null;
    private tk2dSprite Skull = null;

    private GameObject[] RedPeper = new GameObject[3];

    private tk2dSprite FireAlarmCover = null;

    private tk2dSprite LeverStick = null;
    private GameObject Ladder = null;
    private Vector3 LadderPos;
    private GameObject LadderCollider = null;
    private int LeverText;

    private GameObject[] ShelfT = new GameObject[2];
    private GameObject[] ShelfB = new GameObject[2];

    private tk2dSprite TreasureBoxCover = null;

    private IEnumerator Start()
    {
        // Parses everything after the first two characters of the scene name, so a scene named
        // "St1" gives 1. A tail that is not an integer makes int.Parse throw before anything is
        // cached.
        int StNo = int.Parse(Application.loadedLevelName.Substring(2));

        /* ベース部分のオブジェクトの取得 */
        BM = GameObject.Find("BtnManager").GetComponent<BtnManager>(); //ボタンを管理しているオブジェクトの取得
        IM = GameObject.Find("ItemManager").GetComponent<ItemManager>(); //アイテムを管理しているオブジェクトの取得
        FadeAnime = GameObject.Find("FadeAnime");
        Door = GameObject.Find("Door").GetComponent<tk2dSprite>(); //ドアオブジェクトを取得
        Door2 = GameObject.Find("Door2").GetComponent<tk2dSprite>(); //ドアオブジェクトを取得
        ClearObj = GameObject.Find("ClearObj");

        // Unity runs the other components' Start methods on the first frame, so waiting 0.25 s
        // lets them cache their references before StageStart arrives.
        yield return new WaitForSeconds(0.25f);
        // SendMessage reaches every MonoBehaviour on this GameObject, so the stage script's
        // StageStart runs before GMStageStart hides the ladder collider and the open shelves.
        gameObject.SendMessage("StageStart"); //それぞれのステージの最初に実行したい処理をするためのメッセージ送信
        GMStageStart();
    }

    void GMStageStart()
    {
        /* 赤色の置物を3種類取得 */
        for (int i = 0; i < RedPeper.Length; i++)
        {
            // Looks up RedPeper0, RedPeper1 and RedPeper2; GameObject.Find returns null for a
            // missing name, and RedPeperMove would then throw for that index.
            RedPeper[i] = GameObject.Find("RedPeper" + i);
        }
        
        // GameObject.Find only sees active objects, so every prop looked up here must still be
        // active in the scene at this point.
        BlackLight = GameObject.Find("BlackLight"); //ブラックライトのスプライトを取得

        SwitchLight = GameObject.Find("SwitchLight"); //壁面のスプライトを取得

        SideTabel = GameObject.Find("SideTabel").GetComponent<tk2dSprite>(); //机のスプライトを取得
        SideTabel2 = GameObject.Find("SideTabel2"); //机の下の物体のオブジェクトを取得
        Skull = GameObject.Find("Skull").GetComponent<tk2dSprite>(); //ドクロのスプライトを取得

        FireAlarmCover = GameObject.Find("FireAlarmCover").GetComponent<tk2dSprite>();

        LeverStick = GameObject.Find("LeverStick").GetComponent<tk2dSprite>();
        Ladder = GameObject.Find("Ladder");
        // Records the ladder's starting local position; LeverStickMove and LadderMove compare the
        // current y with it to choose the direction of travel.
        LadderPos = Ladder.transform.localPosition;
        LadderCollider = GameObject.Find("LadderCollider");
        // Deactivated only after it has been found, because Find cannot locate inactive objects;
        // LeverStickMove switches it back on while the ladder moves.
        LadderCollider.SetActive(false);

        /* タンス */
        for (int i = 0; i < ShelfT.Length; i++)
        {
            ShelfT[i] = GameObject.Find("ShelfT" + i);
            ShelfB[i] = GameObject.Find("ShelfB" + i);
        }
        // The second object of each shelf pair starts hidden, and ShelfTAction and ShelfBAction
        // read its activeSelf as the open or closed state.
        ShelfT[1].SetActive(false);
        ShelfB[1].SetActive(false);


        TreasureBoxCover = GameObject.Find("TreasureBoxCover").GetComponent<tk2dSprite>();
    }

    public void DoorOpen()
    {
        Singleton<SoundManager>.Instance.PlaySE("door_o");
        // Disabling the door's collider stops it from being tapped again once it is open.
        Door.gameObject.collider.enabled = false;
        Door.SetSprite("door_02");
        Door2.SetSprite("door_02");
        GameObject.Find("KeyHole").SetActive(false);
        GameObject.Find("KeyHole2").renderer.enabled = true;
        StartCoroutine(ClearObjColliderOn());
    }

    /// <summary>
    /// PlayerPrefs.GetFloat returns 0 when the key is absent, so the clear object then becomes
    /// tappable after a wait of at least one frame.
    /// </summary>
    private IEnumerator ClearObjColliderOn()
    {
        float waittime = PlayerPrefs.GetFloat("jointwaittime");
        yield return new WaitForSeconds(waittime);
        ClearObj.collider.enabled = true;
    }

    public void GameClear()
    {
        GameObject.Find("StageManager").SendMessage("Save");
        // Turning ClearObj's collider off stops repeated taps from saving again; this path only
        // activates FadeAnime and does not load a scene itself.
        ClearObj.collider.enabled = false;
        FadeAnime.gameObject.SetActive(true);
    }

    public void GameClear2()
    {
        GameObject.Find("StageManager").SendMessage("Save");
        ClearObj.collider.enabled = false;
        tk2dSprite s = FadeAnime.GetComponent<tk2dSprite>();
        // Color.white * 0 is (0,0,0,0), a transparent black. GoAlpha255 keeps these RGB values and
        // raises only the alpha, so the fade goes to black.
        s.color = Color.white * 0;
        FadeAnime.gameObject.SetActive(true);
        // Loads the next scene in build order after the fade. Because GoAlpha255 halves each
        // frame's time step, a sec of 1.5 gives roughly 3 seconds of fade.
        StartCoroutine(GoAlpha255(s, 1.5f, () => { Application.LoadLevel(Application.loadedLevel + 1); }));
    }

    public void SwitchOnOff(string SpriteName, int Return)
    {
        Singleton<SoundManager>.Instance.PlaySE("switch01");
        // The switch light's renderer state is the on/off flag; both lights always flip together,
        // and the named object takes the opposite visibility to the lights.
        if (SwitchLight.renderer.enabled)
        {
            BM.WordDisp(string.Empty, 12);
            SwitchLight.renderer.enabled = false;
            BlackLight.renderer.enabled = false;

            if (SpriteName != string.Empty)
            {
                // Names that Find cannot resolve, including inactive objects, are skipped without
                // error.
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = true;
                    GameObject.Find(SpriteName).collider.enabled = true;
                }
            }

            // Return set to 0 asks the stage script to react, passing the lights' new state: false
            // here and true in the other branch.
            if(Return == 0)
            {
                gameObject.SendMessage("SwitchAction", false);
            }
        }
        else
        {
            BM.WordDisp(string.Empty, 13);
            SwitchLight.renderer.enabled = true;
            BlackLight.renderer.enabled = true;

            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = false;
                    GameObject.Find(SpriteName).collider.enabled = false;
                }
            }

            if (Return == 0)
            {
                gameObject.SendMessage("SwitchAction", true);
            }
        }
    }

    public void SideTabelChange(string SpriteName)
    {
        Singleton<SoundManager>.Instance.PlaySE("Btn");
        // The current sprite name is the table's state; any sprite other than side_table_01 is
        // treated as open, and the next tap closes it.
        if (SideTabel.GetCurrentSpriteDef().name == "side_table_01")
        {
            SideTabel.SetSprite("side_table_02_1");
            SideTabel2.renderer.enabled = true;
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = true;
                    GameObject.Find(SpriteName).collider.enabled = true;
                }
            }
        }
        else
        {
            SideTabel.SetSprite("side_table_01");
            SideTabel2.renderer.enabled = false;
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = false;
                    GameObject.Find(SpriteName).collider.enabled = false;
                }
            }
        }
    }

    public void SkullChange(string SpriteName)
    {
        Singleton<SoundManager>.Instance.PlaySE("Btn");
        // As with the table, the current sprite name is the state: skull_x100 switches to the
        // second sprite and shows the named object, and anything else resets it.
        if (Skull.GetCurrentSpriteDef().name == "skull_x100")
        {
            Skull.SetSprite("skull_02_x100");
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = true;
                    GameObject.Find(SpriteName).collider.enabled = true;
                }
            }
        }
        else
        {
            Skull.SetSprite("skull_x100");
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = false;
                    GameObject.Find(SpriteName).collider.enabled = false;
                }
            }
        }
    }

    public void RedPeperMove(int SpriteNo, string SpriteName)
    {
        Singleton<SoundManager>.Instance.PlaySE("Btn");
        // The collider stays off for the whole wobble so that taps cannot start overlapping
        // sequences; the last callback turns it back on.
        RedPeper[SpriteNo].gameObject.collider.enabled = false;
        // Three Go.to calls are chained through onComplete: z rotation 8 for 0.2 s, then -6 for
        // 0.45 s, then 0 for 0.25 s, about 0.9 s in all. SpriteNo must be 0 to 2.
        Go.to(RedPeper[SpriteNo].transform, 0.2f, new GoTweenConfig().rotation(new Vector3(0f, 0f, 8f)).onComplete(c =>
        {
            Go.to(RedPeper[SpriteNo].transform, 0.45f, new GoTweenConfig().rotation(new Vector3(0f, 0f, -6f)).onComplete(d =>
            {
                Go.to(RedPeper[SpriteNo].transform, 0.25f, new GoTweenConfig().rotation(new Vector3(0f, 0f, 0f)).onComplete(e =>
                {
                    // SpriteName serves only as a switch here: any non-empty value sends
                    // RedPeperItem, and the name itself is not looked up.
                    if (SpriteName != string.Empty)
                    {
                        gameObject.SendMessage("RedPeperItem");
                    }
                    RedPeper[SpriteNo].gameObject.collider.enabled = true;
                }
                ));
            }
            ));
        }
        ));
    }

    public void FireAlarmCoverAction(string SpriteName)
    {
        Singleton<SoundManager>.Instance.PlaySE("箱の開く音");
        if (FireAlarmCover.GetCurrentSpriteDef().name == "fire_alarm_cover_01")
        {
            FireAlarmCover.SetSprite("fire_alarm_cover_02");
            // Destroy only takes effect at the end of the frame, so the new BoxCollider is added
            // alongside the old one. Unity sizes a newly added BoxCollider to the renderer bounds,
            // so it fits the swapped sprite.
            Destroy(FireAlarmCover.gameObject.collider);
            FireAlarmCover.gameObject.AddComponent<BoxCollider>();
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = true;
                    GameObject.Find(SpriteName).collider.enabled = true;
                }
            }
        }
        else
        {
            FireAlarmCover.SetSprite("fire_alarm_cover_01");
            Destroy(FireAlarmCover.gameObject.collider);
            FireAlarmCover.gameObject.AddComponent<BoxCollider>();
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = false;
                    GameObject.Find(SpriteName).collider.enabled = false;
                }
            }
        }
    }

    public void LeverStickMove()
    {
        // Defaults to message 20 and becomes 19 below when the ladder is at its start position;
        // LadderMove shows it after the lever resets.
        LeverText = 20;
        LadderCollider.SetActive(true);
        LeverStick.gameObject.collider.enabled = false;
        LeverStick.SetSprite("up_lever_stick2_x100");
        // An exact float comparison with the stored start y. It is true only while the ladder sits
        // where it began, and then the stick sprite is flipped vertically.
        if (LadderPos.y == Ladder.transform.localPosition.y)
        {
            LeverText = 19;
            LeverStick.scale = new Vector3(1f,-1f,1f);
        }
        StartCoroutine(LadderMove());
    }

    /// <summary>
    /// The sequence runs for about 4.1 s in all, with the lever's collider off until the third wait
    /// ends, so the lever cannot be pulled again mid-move.
    /// </summary>
    private IEnumerator LadderMove()
    {
        yield return new WaitForSeconds(0.8f);
        BM.GimmicClose();
        BM.ArrowMove("Left");
        BM.ArrowMove("Left");
        BM.Btn[1].renderer.enabled = false;
        Vector3 TargetPos = LadderPos;
        // The same test as in LeverStickMove. On the first pull the ladder is at its start and
        // heads to y = 120; on the second pull it is at 120 and returns to LadderPos.
        if (LadderPos.y == Ladder.transform.localPosition.y)
        {
            TargetPos.y = 120;
        }
        Go.to(Ladder.transform, 1.2f, new GoTweenConfig().localPosition(TargetPos).onComplete(c => { }));
        // The 1.5 s wait is longer than the 1.2 s move, so the ladder has arrived before the view
        // is moved back with two Right calls.
        yield return new WaitForSeconds(1.5f);
        BM.ArrowMove("Right");
        BM.ArrowMove("Right");
        BM.GimmicAction("Lever");
        yield return new WaitForSeconds(0.8f);
        LeverStick.gameObject.collider.enabled = true;
        LeverStick.SetSprite("up_lever_stick01_x100");
        LeverStick.scale = new Vector3(1f, 1f, 1f);
        BM.WordDisp(string.Empty, LeverText);
        yield return new WaitForSeconds(1f);
        LadderCollider.SetActive(false);
        BM.WordUnDisp();
        BM.GimmicAction("Lever");
    }

    public void ShelfTAction(string SpriteName)
    {
        // The open state is ShelfT[1].activeSelf: an open shelf plays the close sound, hides its
        // second object and hides the named object, and the reverse happens when it is closed.
        if (ShelfT[1].activeSelf)
        {
            Singleton<SoundManager>.Instance.PlaySE("タンス閉める");
            ShelfT[1].SetActive(false);
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = false;
                    GameObject.Find(SpriteName).collider.enabled = false;
                }
            }
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySE("タンス開ける");
            ShelfT[1].SetActive(true);
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = true;
                    GameObject.Find(SpriteName).collider.enabled = true;
                }
            }
        }
    }

    public void ShelfBAction(string SpriteName)
    {
        // Works the same way as ShelfTAction but plays no sound.
        if (ShelfB[1].activeSelf)
        {
            ShelfB[1].SetActive(false);
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = false;
                    GameObject.Find(SpriteName).collider.enabled = false;
                }
            }
        }
        else
        {
            ShelfB[1].SetActive(true);
            if (SpriteName != string.Empty)
            {
                if (GameObject.Find(SpriteName))
                {
                    GameObject.Find(SpriteName).renderer.enabled = true;
                    GameObject.Find(SpriteName).collider.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Only opens the box; there is no closing branch, so a second call just repeats the same
    /// sprite, position and visibility.
    /// </summary>
    public void TreasureBoxCoverOpen(string SpriteName)
    {
        Singleton<SoundManager>.Instance.PlaySE("物が動いた音");
        TreasureBoxCover.SetSprite("up_treasurebox_cover02");
        TreasureBoxCover.transform.localPosition = new Vector3(0, 215, -2);
        if (SpriteName != string.Empty)
        {
            if (GameObject.Find(SpriteName))
            {
                GameObject.Find(SpriteName).renderer.enabled = true;
                GameObject.Find(SpriteName).collider.enabled = true;
            }
        }
        GameObject.Find("Gimmic_TreasureBox").GetComponent<tk2dSprite>().SetSprite("treasurebox_02");
    }

    public void GoAlpha(string SpriteName, float sec, int alpha, bool returnflg)
    {
        tk2dSprite s = GameObject.Find(SpriteName).GetComponent<tk2dSprite>();
        // Only 255 and 0 do anything; other values start no coroutine. For example,
        // GoAlpha("Lamp", 1f, 0, true) fades Lamp out and then sends LampAlphaOk.
        if (alpha == 255)
        {
            StartCoroutine(GoAlpha255(s, sec, () => { if (returnflg) { gameObject.SendMessage(SpriteName + "AlphaOk"); } }));
        }
        else if (alpha == 0)
        {
            StartCoroutine(GoAlpha0(s, sec, () => { if (returnflg) { gameObject.SendMessage(SpriteName + "AlphaOk"); } }));
        }
    }

    public void GoClipRect(string SpriteName, float sec, int rect, bool returnflg)
    {
        tk2dClippedSprite s = GameObject.Find(SpriteName).GetComponent<tk2dClippedSprite>();
        // Only 1, which grows the clip height, and 0, which shrinks it, are handled; with
        // returnflg set, the name plus ClipRectOk is sent when done.
        if (rect == 1)
        {
            StartCoroutine(GoClipRect1(s, sec, () => { if (returnflg) { gameObject.SendMessage(SpriteName + "ClipRectOk"); } }));
        }
        else if (rect == 0)
        {
            StartCoroutine(GoClipRect0(s, sec, () => { if (returnflg) { gameObject.SendMessage(SpriteName + "ClipRectOk"); } }));
        }
    }

    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
    {
        // Spriteの透明度を0.0f → 1.0fのステータスに変更
        float aTime = 0f;
        while (aTime < sec)
        {
            // Each frame adds half the frame time, so reaching sec takes about 2 × sec seconds. At
            // 60 fps with sec = 1, aTime grows by about 0.0083 per frame, which is about 120
            // frames.
            aTime += Time.deltaTime / 2f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0; // フレームを待つ
        }
        if (cb != null) cb();
        yield return 0;
    }

    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
    {
        // Spriteの透明度を1.0f → 0.0fのステータスに変更
        float aTime = 0f;
        while (aTime < sec)
        {
            // The mirror of GoAlpha255: alpha is 1 − aTime/sec, so it starts near 1 and reaches
            // about 0 after roughly 2 × sec seconds, keeping RGB unchanged.
            aTime += Time.deltaTime / 2f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f - aTime / sec);
            yield return 0; // フレームを待つ
        }
        if (cb != null) cb();
        yield return 0;
    }

    public IEnumerator GoClipRect1(tk2dClippedSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2f;
            // Only the clip height changes, rising from near 0 toward 1 as aTime/sec; x, y and
            // width are carried over from the current rect each frame.
            sprite.ClipRect = new Rect(sprite.ClipRect.x, sprite.ClipRect.y, sprite.ClipRect.width, aTime / sec);
            yield return 0; // フレームを待つ
        }
        if (cb != null) cb();
        yield return 0;
    }

    public IEnumerator GoClipRect0(tk2dClippedSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2f;
            // Shrinks the clip height from near 1 toward 0 over about 2 × sec seconds, leaving x,
            // y and width untouched.
            sprite.ClipRect = new Rect(sprite.ClipRect.x, sprite.ClipRect.y, sprite.ClipRect.width, 1f - aTime / sec);
            yield return 0; // フレームを待つ
        }
        if (cb != null) cb();
        yield return 0;
    }
}
