/*
 * Boss enemy that, every 0.1 s while alive and the game is playing, faces its target and runs
 * either a ground charge or a jump charge to completion before choosing again; the running routine
 * is stored in the inherited charge handle and tagged with the instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossDino : Charger {
	private Vector2 jumpForce;

	protected override IEnumerator<float> _Move() {
		while (alive && GameController.instance.Playing) {
			yield return MovementEffects.Timing.WaitForSeconds(0.1f);
			if (target != null && target.activeInHierarchy) {
				SetDirection();
				// Random.Range with ints excludes the upper bound, so this picks from 0–9 and the
				// values 0, 1 and 2 give a 3 in 10 chance of a jump charge.
				if (Random.Range(0, 10) <= 2) {
					charge = MovementEffects.Timing.RunCoroutine(_JumpCharge(), GetInstanceID().ToString());
					yield return MovementEffects.Timing.WaitUntilDone(charge);
				} else {
					charge = MovementEffects.Timing.RunCoroutine(_Charge(), GetInstanceID().ToString());
					yield return MovementEffects.Timing.WaitUntilDone(charge);
				}
			}
		}
		yield return 0.0f;
	}

	protected IEnumerator<float> _JumpCharge() {
		anim.SetBool(Definitions.anim_Charging, true);
		yield return MovementEffects.Timing.WaitForSeconds(1.5f);
		anim.SetBool(Definitions.anim_Move, true);
		if (targetTransform != null) {
			// Sign of the horizontal jump: 1 when the target is to the right, -1 otherwise, so a
			// unit.jumpForce of (300, 500) becomes (-300, 500) for a target on the left.
			float dir = (myTransform.position.x < targetTransform.position.x) ? 1 : -1;
			SetDirection();
			jumpForce = unit.jumpForce;
			jumpForce.x = unit.jumpForce.x * dir;
			rigid.AddForce(jumpForce);
		}
		anim.SetBool(Definitions.anim_Charging, false);
		anim.SetBool(Definitions.anim_Move, false);
		yield return MovementEffects.Timing.WaitForSeconds(1.5f);
	}
}
