/*
 * Replaces the base enemy's steady pursuit with a charge cycle. Every 0.1 s the move loop checks
 * for an active target, faces it, and runs _Charge to completion before checking again. _Charge
 * winds up for 1.5 s with the charging animation, pushes the rigidbody toward the target in 0.1 s
 * steps for about a second, then rests 0.5 s. Targets come from a flat box scan unless
 * useSphereFindTarget selects the inherited circle scan, and the target fields, results buffer and
 * contact lists are shared with Enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

public class Charger : Enemy {

	/// <summary>
	/// Handle of the running _Charge coroutine, so _Move can wait on it before looking again.
	/// </summary>
	protected IEnumerator<float> charge;
	public bool useSphereFindTarget;

	# region Movement

	// Characters with this script need a 
	// 'DetectionZone' child object

	# region Loops
	protected override IEnumerator<float> _Move()  {
		while (alive && GameController.instance.Playing) {
			
			// wait 10th of second
			yield return Timing.WaitForSeconds(0.1f);

			// if we can see target
			if (target != null && target.activeInHierarchy) {
				SetDirection();
				// Tagged with the instance id, so KillCo also stops a charge in progress.
				charge = Timing.RunCoroutine(_Charge(), GetInstanceID().ToString());
				yield return Timing.WaitUntilDone(charge);
			}
		}
		
		yield return 0;
	}

	# endregion

	#region Targeting
	// find a target
	protected override GameObject FindTarget() {

		// When true, the inherited circular scan is used instead of the box below.
		if (useSphereFindTarget) {
			return base.FindTarget();
		} else {

			// asset settings
			Vector2 topLeft = myTransform.position;
			// Builds a box sightRange wide, centred on this enemy and 4 units tall; for sightRange
			// 10 at (0,0) the corners are (-5,-2) and (5,2).
			topLeft.x -= unit.sightRange / 2;
			Vector2 bottomRight = topLeft;
			bottomRight.x += unit.sightRange;
			bottomRight.y += 2;
			topLeft.y -= 2;
			
			// start detecting
			int numFound = Physics2D.OverlapAreaNonAlloc(topLeft, bottomRight, results, (int)unit.seekingLayer);
			
			if (numFound > 0) {
				// enable anim if we weren't already
				if (!anim.enabled)
					anim.enabled = true;
				
				// validate targets
				if (target != null) {
					
					if (target.layer == Definitions.kPlayerLayer) {
						PlayerController targetController = GetPlayerController(target);
						if (targetController == null || targetController.dead) {
							target = null;
							targetTransform = null;
						}
					} else if (target.layer == Definitions.kBlockTrap) {
						Trap trap = GetTrap(target);
						if (trap == null || !trap.alive) {
							target = null;
							targetTransform = null;
						}
					}
				}

				// get distance of last target| if available
				float distance = (targetTransform != null) ? Vector2.Distance(myTransform.position, targetTransform.position) : 100.0f;
 
				// find the closest target within range
				for (int i = 0; i<numFound; i++) {
					if (results[i] != null) {
						float testDistance = Vector2.Distance(myTransform.position, results[i].transform.position);
						if (testDistance < distance) {
							distance = testDistance;
							targetTransform = results[i].transform;
						}
					}
				}

				return targetTransform.gameObject;

			} else {
				
				if (anim.enabled)
					anim.enabled = false;

				Timing.RunCoroutine(_RefreshCollider().CancelWith(gameObject), GetInstanceID().ToString());
				return null;
			}
		}
		
	}
	#endregion

	#region Custom Movement

	protected IEnumerator<float> _Charge() {
		anim.SetBool(Definitions.anim_Charging, true);
		
		yield return Timing.WaitForSeconds(1.5f);

		anim.SetBool(Definitions.anim_Move, true);

		if (targetTransform != null) {
			float time = 0;
			// dir is -1 when this enemy is left of the target, and Vector2.left times -1 pushes
			// right, toward it.
			float dir = (myTransform.position.x < targetTransform.position.x) ? -1 : 1;
			SetDirection();
			
			while (time < 1.0f) {
				yield return Timing.WaitForSeconds(0.1f);
				time += 0.1f;
				rigid.AddForce(Vector2.left * unit.moveSpeed * dir);
			}
		}

		anim.SetBool(Definitions.anim_Charging, false);
		anim.SetBool(Definitions.anim_Move, false);
		
		yield return Timing.WaitForSeconds(0.5f);
	}
	#endregion

	#endregion
}
