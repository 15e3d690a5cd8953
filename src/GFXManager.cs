/*
 * Pools click and item-use particle effects in two queues. A caller passes a position; if that
 * queue is empty, a new instance is made and added through the same method's IsJustAdd path, then
 * one is dequeued, enabled and moved. Passing IsJustAdd with an object deactivates it and returns
 * it to the pool, which is how effects come back after playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GFXManager : MonoBehaviour
{
    public static GFXManager instance;
    public GameObject ItemUseGFX,ClickGFX;
    Queue<GameObject> ItemUseQ = new Queue<GameObject>(), ClickQ = new Queue<GameObject>();
    public void AwakeMe()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }

    }
    public void UnleashClickAttacGFX(Vector2 Pos,bool IsJustAdd=false,GameObject GFXToAdd=null)
    {
        if (IsJustAdd)
        {
            GFXToAdd.SetActive(false);
            ClickQ.Enqueue(GFXToAdd);
            return;
        }
        // Enqueueing the new object first means the dequeue below always has an item; the position
        // passed on that path is ignored.
        if(ClickQ.Count == 0)
        {
            GameObject LntG = Instantiate(ClickGFX, transform);
            UnleashClickAttacGFX(new Vector2(0,0),true,LntG);
        }

        GameObject Go = ClickQ.Dequeue();
        Go.SetActive(true);
        Go.transform.position = Pos;
    }
    public void UnleashItemUsageGFX(Vector2 Pos, bool IsJustAdd = false, GameObject GFXToAdd = null)
    {
        if (IsJustAdd)
        {
            GFXToAdd.SetActive(false);
            ItemUseQ.Enqueue(GFXToAdd);
            return;
        }
        if (ItemUseQ.Count == 0)
        {
            GameObject LntG = Instantiate(ItemUseGFX, transform);
            UnleashItemUsageGFX(new Vector2(0, 0), true, LntG);
        }
        GameObject Go = ItemUseQ.Dequeue();
        Go.SetActive(true);
        Go.transform.position = Pos;
    }

    public void ClickHitCaller(Vector2 PosOfMouse)
    {
        UnleashClickAttacGFX(PosOfMouse,false,null);
    }
    public void ItemUseCaller(Vector2 Pos)
    {
        UnleashItemUsageGFX(Pos, false, null);
    }
}
