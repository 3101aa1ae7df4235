/*
 * One quest in a chain linked by nextQuest. TriggerQuest finds the first unfinished quest,
 * CheckComplete takes the required items, and CompleteQuest grants the reward and records
 * completion. The started and completed flags are kept on the asset itself.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestAsset", menuName = "Items/QuestAsset")]
public class QuestAsset : ScriptableObject {
    public int questId;
    public QuestAsset nextQuest;
    [Header("Quest completion need to be saved to file otherwise it will reset")]
    public bool saveQuest;
    public string[] dialogs;
    public string[] completeDialogs;
    public int rewardQuantity = 1;
    public ItemAsset reward;


    public bool started = false;
    public bool completed = false;
    public ItemAsset required;
    public int quantity;

    public void GenerateID()
    {
        if (questId == 0)
        {
            questId = (int)(Helpers.GetTimeStamp() - 1.4698e+09);
        }
    }

    void Start()
    {

    }

    public QuestAsset TriggerQuest()
    {
        if (!completed)
        {
            // Restores completion from an ES2 save key per questId. Only quests with saveQuest
            // ever write that key, in CompleteQuest.
            completed = ES2.Exists(Definitions.m_CharacterSavePath + "&tag=quest_" + questId);
        }
        // Completed quests hand off down the chain: for A (done) then B (not done), the call on A
        // returns B. Null means the whole chain is done.
        if (completed)
        {
            if (nextQuest != null)
            {
                return nextQuest.TriggerQuest();
            }
            return null;
        }
        else
        {
            return this;
        }
    }

    public void BeginQuest()
    {
        started = true;
    }

    public void CompleteQuest()
    {
        // A null reward completes without touching the inventory. Otherwise nothing changes unless
        // AddToInventory succeeds.
        if (reward == null || GameController.instance.hud.inventory.AddToInventory(reward,rewardQuantity))
        {
            completed = true;
            started = false;
            GameController.instance.Save();
            GameController.instance.sound.PlaySfx(Sfx.bossEnd);
            if (saveQuest)
            {
                ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=quest_" + questId);
            }
        }
        else
        {
            GameController.instance.hud.message.Show(Definitions.kInventoryFullText,true);
        }
    }

    public bool CheckComplete()
    {
        if (GameController.instance.hud.inventory.HaveItems(required.id, quantity))
        {                        
            // EmptySlotsOver(1) must pass before anything is removed. Otherwise a full-inventory
            // message shows and the items stay.
            if (GameController.instance.hud.inventory.EmptySlotsOver(1))
            {
                GameController.instance.hud.inventory.RemoveItems(required.id, quantity);                
                return true;
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kInventoryFullText,true);
            }

        }
        return false;
    }
}
