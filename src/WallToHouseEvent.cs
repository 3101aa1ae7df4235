/*
 * A quest barrier. It hides itself at Start when its quest cannot be triggered. Interacting with
 * exactly its assigned item takes one hp, while any other tool only shows a "need a better tool"
 * message. When hp reaches zero it plays a pooled death effect and completes the quest 0.6 s
 * later.
 */
using UnityEngine;
using DG.Tweening;

public class WallToHouseEvent : Objects {

	public DeathEffect deathEffect;
	public Transform effectPosition;
	public QuestAsset quest;

	public int hp = 5;

	void Start()
	{
		if (quest.TriggerQuest () == null) {
			gameObject.SetActive (false);
		}
	}

	public override void Interact (ItemAsset item)
	{
		if (item == null) {

			return;
		}

		if (item == itemAsset) {
			
			Damage();
		}
		else if (item.Tool) {
			
			GameController.instance.hud.message.Show (Definitions.kNeedBetterEquipement, true);
		}

	}
	
	private void Damage()
	{
		GameController.instance.sound.PlaySfx (Sfx.mineStone);

		hp--;

		// Clearing alive means extra hits before the object is deactivated cannot schedule
		// CompleteQuest a second time.
		if (alive && hp <= 0) {

			alive = false;

			// Enum values above 10000 are used directly as FastPool ids. Lower values spawn no
			// effect here.
			if ((int)deathEffect > 10000) { // using Pool Impact
					
				GameObject imp = FastPoolManager.GetPool ((int)deathEffect, null, false).FastInstantiate (null);

				imp.transform.position = effectPosition.position;
			}

			Invoke ("CompleteQuest", 0.6f);

		}

	}

	private void CompleteQuest()
	{
		gameObject.SetActive (false);
		quest.CompleteQuest ();
	}

}
