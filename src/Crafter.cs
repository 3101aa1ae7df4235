/*
 * Talking to this NPC opens trading, which shows the inventory, the crafting panel and its weapons
 * list.
 */
using UnityEngine;

public class Crafter : Npc {
	
	public override void Talk() {
		Trade();
	}

	public override void Trade() {
		GameController.instance.hud.ShowInventory(true);
		GameController.instance.hud.ShowCrafting();
		GameController.instance.hud.crafting.ShowWeapons();
	}
}
