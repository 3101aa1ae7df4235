using UnityEngine;

/// <summary>
/// The on-screen attack/use button: PlayerController.Update attacks (or uses the held item) on every
/// frame m_AttackDown is set, so holding the button keeps attacking at the weapon's speed.
/// </summary>
public class ActionButton : MonoBehaviour {

	public void Down() {
		GameController.instance.player.m_AttackDown = true;
	}

	public void Up() {
		GameController.instance.player.m_AttackDown = false;
	}
}
