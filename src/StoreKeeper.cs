/*
 * An NPC that, when it has no quest, opens the sell screen if it has no shop items, and otherwise
 * the shop listing them.
 */
using UnityEngine;

public class StoreKeeper : Npc
{
    public ItemAsset[] shopItems;

    public override void Talk()
    {
        if (!HasQuest())
        {
            Trade();    
        }

        
    }

    public override void Trade()
    {
        if (shopItems == null || shopItems.Length == 0)
        {
            GameController.instance.hud.ShowSell();
        } 
        else
        {
            GameController.instance.hud.ShowShop(shopItems);
        }
       
    }
}
