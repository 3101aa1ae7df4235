/*
 * Base for talkable NPCs. Setup sets the animator direction, and Talk, Trade and Gifted do nothing
 * until a subclass overrides them. HasQuest opens a conversation for the quest returned by
 * TriggerQuest, using its completion or start dialogs and callback. It returns false when there is
 * no quests asset or no quest.
 */
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class Npc : Unit {
	
	public AnimatorOverrideController dialogAnim;
	public string npcName;
	public float direction;

	public QuestAsset quests;

	public string[] errorDialog;
	
	#region engine

	protected override void Setup() {
		anim.SetFloat("Direction", direction);
	}
	#endregion
	public virtual void Talk() {
	}

	public virtual void Trade() {
	}

	public virtual void Gifted() {
	}

	public bool HasQuest() {
		if(quests != null) {
			QuestAsset quest = quests.TriggerQuest();
			if (quest != null) {
				if (quest.CheckComplete()) {
					GameController.instance.hud.conversation.Show(dialogAnim, GameController.instance.lang.Translate(npcName), quest.completeDialogs, quest.CompleteQuest);
				} else {
					GameController.instance.hud.conversation.Show(dialogAnim, GameController.instance.lang.Translate(npcName), quest.dialogs, quest.BeginQuest);	
				}
				return true;
			}
		}
		return false;
	}
}
