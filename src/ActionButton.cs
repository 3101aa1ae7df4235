using UnityEngine;

/// <summary>
/// The on-screen attack/use button: PlayerController.Update attacks (or uses the held item) on every
/// frame m_AttackDown is set, so holding the button keeps attacking at the weapon's speed. The arrow
/// buttons hold m_Left/m_Right while pressed: the player walks that way.
/// </summary>
public class ActionButton : MonoBehaviour {

	public void Down() {
		GameController.instance.player.m_AttackDown = true;
	}

	public void Up() {
		GameController.instance.player.m_AttackDown = false;
	}

	public void MoveLeft(bool down) {
		GameController.instance.player.m_Left = down ? 1 : 0;
	}

	public void MoveRight(bool down) {
		GameController.instance.player.m_Right = down ? 1 : 0;
	}
}
