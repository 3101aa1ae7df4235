/*
 * An NPC that, when it has no quest to give, opens the storage screen and can also switch off a
 * linked object with an explosion sound.
 */
using MovementEffects;
using UnityEngine;

public class StorageKeeper : Npc
{
    public bool performQuestDone;
    public GameObject toDeactivate;
    public bool hasTrade = true;

    public override void Talk()
    {
        if (!HasQuest())
        {
            if (hasTrade)
            {
                Trade();
            }
            if (performQuestDone)
            {
                QuestDone();
            }
        }

        
    }

    public override void Trade()
    {
        GameController.instance.hud.ShowStorage();
    }

    void QuestDone()
    {
        // The active check keeps later talks silent once the object is already off.
        if (toDeactivate != null && toDeactivate.activeInHierarchy)
        {
            GameController.instance.sound.PlaySfx(Sfx.explode);
            toDeactivate.SetActive(false);
        }
    }
}
