using UnityEngine;

public class NpcIAP : Npc {

	/// <summary>
	/// Opens the in-app purchase shop.
	/// </summary>
	public override void Talk() {
		// dialog, hud shop
		GameController.instance.hud.ToggleIAP();
	}
}
