/*
 * Manages a fixed row of ItemMax inventory slots. ItemGet hides a picked-up scene item, copies its
 * sprite into the first free slot and scales it to fit. UseItem toggles a slot's selection frame
 * and records the selection order in ItemPushNo. ItemPushNoArrangement removes a slot from that
 * order, packs it and tells BM the item is no longer chosen. UseItemViewDisable clears every slot
 * holding a given sprite name. A slot counts as occupied when its SpriteName entry is non-empty
 * and its sprite renderer is enabled, and Start must run before any other member because it fills
 * every slot array.
 */
using UnityEngine;
using System;

public class ItemManager : MonoBehaviour {

	GameObject GM;
	BtnManager BM;
	
	/// <summary>
	/// Sprite name of the item held in each slot, with the empty string for a free slot; ItemGet
	/// counts the non-empty entries against ItemMax, and UseItemViewDisable matches names against
	/// it.
	/// </summary>
	public string[] SpriteName;
	
	public GameObject[] UseItemObj;
	public tk2dSprite[] UseItemSprite;//アイテム
	public tk2dSprite[] UseItemBoxSprite;//アイテムのフレーム
	/// <summary>
	/// Index of the slot that ItemGet fills next; it is recomputed after every pickup and every
	/// clear.
	/// </summary>
	public int ItemEmpty;
	public bool[] ItemPush;
	/// <summary>
	/// Selection order as 1-based slot numbers packed at the front, with 0 for unused entries;
	/// selecting slot 3 and then slot 1 gives {3,1,0,...}.
	/// </summary>
	public int[] ItemPushNo;
	int ItemMax = Constans.Stage.MaxItemNum;

	// Use this for initialization
	void Start () {
		GM = GameObject.Find("GameManager");
		BM = GameObject.Find("BtnManager").GetComponent<BtnManager>();


		SpriteName = new string[ItemMax];
		UseItemObj = new GameObject[ItemMax];
		UseItemSprite = new tk2dSprite[ItemMax];
		UseItemBoxSprite = new tk2dSprite[ItemMax];
		ItemPush = new bool[ItemMax];
        ItemPushNo = new int[ItemMax];
        // The scene needs objects named UseItem1..UseItemN and UseItemBox1..UseItemBoxN; if one is
        // missing, Find returns null and the GetComponent call throws.
        for (int i = 0; i < UseItemObj.Length; i++)
        {
	            UseItemObj[i] = GameObject.Find("UseItem" + (i + 1).ToString());
	            UseItemBoxSprite[i] = GameObject.Find("UseItemBox" + (i + 1).ToString()).GetComponent<tk2dSprite>();
	            UseItemSprite[i] = UseItemObj[i].GetComponent<tk2dSprite>();
	            ItemPush[i] = false;
	            SpriteName[i] = string.Empty;
		}

		Vector3 ItemSizePer = UseItemSprite[1].GetUntrimmedBounds().size;
		float temp = Math.Max(ItemSizePer.x, ItemSizePer.y);
        float Per = 86f / temp;
		
	}

	//アイテムを使うための処理
    public void UseItem(int UseItemNum)
    {
        // UseItemNum is 1-based, and only a slot showing an item reacts. The first tap turns the
        // frame on and appends the slot to the order; the second turns it off and removes the
        // slot.
        if (UseItemSprite[UseItemNum - 1].renderer.enabled == true)
        {
            if (ItemPush[UseItemNum - 1] == false)
            {
                UseItemBoxSprite[UseItemNum - 1].SetSprite("item_box_on");
                ItemPush[UseItemNum - 1] = true;
                ItemPushNoStore(UseItemNum);
            }
            else
            {
                UseItemBoxSprite[UseItemNum - 1].SetSprite("item_box_off");
                ItemPush[UseItemNum - 1] = false;
                ItemPushNoArrangement(UseItemNum);
            }
        }
    }

	//使ったアイテムの非表示
	public void UseItemViewDisable(string UseItemName)
	{
        // Once makes ItemEmpty take the first hidden slot; if no slot is hidden, ItemEmpty keeps
        // its previous value.
        bool Once = false;
		for (int i = 0; i < UseItemSprite.Length; i++)
		{			
	        // Every slot whose name matches is cleared, so duplicates of one item all disappear
	        // together.
	        if (UseItemName == SpriteName[i])
	        {
	            SpriteName[i] = string.Empty;
	            UseItemSprite[i].gameObject.renderer.enabled = false;
	           UseItemSprite[i].scale = Vector3.one;
	            UseItemBoxSprite[i].SetSprite("item_box_off");
	            ItemPush[i] = false;
	            // The slot number is converted back to 1-based for ItemPushNoArrangement.
	            ItemPushNoArrangement(i + 1);
	        
	        }
            // This check runs after the clearing above, so a slot emptied in this pass can itself
            // become ItemEmpty.
            if (UseItemSprite[i].renderer.enabled == false)
            {
                if (Once == false)
                {
                    Once = true;
                    ItemEmpty = i;

                }
            }
		}
	}
	

	
    //アイテム使用履歴（使用順）の保存
    public void ItemPushNoStore(int UseItemNum)
    {
        // The slot number goes into the first 0 entry; if no entry is 0, nothing is recorded.
        for (int i = 0; i < ItemPushNo.Length; i++)
        {
            if (ItemPushNo[i] == 0)
            {
                ItemPushNo[i] = UseItemNum;
                break;
            }
        }
    }

    //アイテムの使用履歴の並び変え
    public void ItemPushNoArrangement(int UseItemNum)
    {
        // The sprite name is read before the order changes and is passed to BM.GimmicItemNotChoice
        // at both exits.
        string temp = UseItemSprite[UseItemNum - 1].GetCurrentSpriteDef().name;
        // The search runs from the end, so only the last occurrence of the slot number is zeroed.
        for (int i = ItemPushNo.Length - 1; i >= 0; i--)
        {
            if (ItemPushNo[i] != 0)
            {
                if (ItemPushNo[i] == UseItemNum)
                {
                    ItemPushNo[i] = 0;
                    break;
                }
            }
        }

        // Counts the remaining entries and then packs them; for example, {3,1,2} with slot 1
        // removed becomes {3,0,2}, Count is 2, Temp is {3,2}, and the result is {3,2,0}.
        int Count = 0;
        for (int i = 0; i < ItemPushNo.Length; i++)
        {
            if (ItemPushNo[i] != 0)
            {
                Count++;
            }
        }

        // Once nothing is selected, the notice is sent and there is nothing left to pack.
        if (Count == 0)
        {
            BM.GimmicItemNotChoice(temp);
            return;
        }

        int[] Temp = new int[Count];
        for (int i = 0; i < ItemPushNo.Length; i++)
        {
            if (ItemPushNo[i] != 0)
            {
                for (int j = 0; j < Temp.Length; j++)
                {
                    if (Temp[j] == 0)
                    {
                        Temp[j] = ItemPushNo[i];
                        break;
                    }
                }
            }
        }
        for (int i = 0; i < ItemPushNo.Length; i++)
        {
            ItemPushNo[i] = 0;
        }

        for (int i = 0; i < Temp.Length; i++)
        {
            ItemPushNo[i] = Temp[i];
        }
        BM.GimmicItemNotChoice(temp);
    }

    public void ItemGet(int MessageArgment)//アイテムを拾ったときの処理        
    {

        // The capacity check counts named slots, so a full inventory ignores the pickup entirely,
        // including the sound and the hiding of the scene item.
        int ItemGetCount = 0;
        for (int i = 0; i < SpriteName.Length; i++)
        {
            if (SpriteName[i] != string.Empty)
            {
                ItemGetCount++;
            }
        }
        if (ItemGetCount == ItemMax)//アイテムの所持数の上限を設ける
        {
            return;
        }

        int StageName = int.Parse(Application.loadedLevelName.Substring(2));
        
        Singleton<SoundManager>.Instance.PlaySE("ItemGet");
        //拾われた自身の処理
        tk2dSprite ItemTemp = GameObject.Find("Item" + MessageArgment).GetComponent<tk2dSprite>();
        // The picked-up object is looked up as "Item" plus the argument and deactivated, so it
        // can't be picked up again.
        ItemTemp.gameObject.SetActive(false);

        //拾われた自身の画像取得            
        string Sprite = ItemTemp.GetCurrentSpriteDef().name;
        //アイテムの空が設けられているか
        if (UseItemSprite[ItemEmpty].renderer.enabled == false)
        {
            if (ItemEmpty < UseItemSprite.Length)
            {
                // The slot shows the picked-up item by copying its sprite id into the slot sprite.
                UseItemSprite[ItemEmpty].spriteId = ItemTemp.spriteId;
                SpriteName[ItemEmpty] = Sprite;
                UseItemSprite[ItemEmpty].renderer.enabled = true;
                UseItemSprite[ItemEmpty].collider.enabled = true;
                // The scale is reset before measuring so the bounds are the sprite's own size; for
                // bounds of 43 by 20, Per is 86/43 = 2 and the scale becomes (2,2,1), so the
                // larger side measures 86.
                UseItemSprite[ItemEmpty].scale = Vector3.one;
                Vector3 ItemSizePer = UseItemSprite[ItemEmpty].GetUntrimmedBounds().size;
                float temp = Math.Max(ItemSizePer.x, ItemSizePer.y);
                float Per = 86f / temp;
                UseItemSprite[ItemEmpty].scale = new Vector3(Per, Per, 1f);
            }
        }
        // Sets ItemEmpty to the first free slot, as UseItemViewDisable does.
        ItemEmpty = 0;
        // Counts the leading visible slots and stops at the first hidden one; if every slot is
        // visible, ItemEmpty ends equal to the slot count.
        for (int i = 0; i < UseItemSprite.Length; i++)
        {
            if (UseItemSprite[i].renderer.enabled == true)
            {
                ItemEmpty++;
            }
            else
            {
                break;
            }
        }
        	
	}
}
