/*
 * Only the master client may open the teleport panel; other players get a not-host message.
 */
using UnityEngine;

public class GateKeeper : Npc {

	public override void Talk() {
		if (PhotonNetwork.isMasterClient) {
			GameController.instance.hud.teleport.Show();
		} else {
			GameController.instance.hud.message.Show(Definitions.kNotHost, true);
		}
	}
	
}
