/*
 * Drives a networked enemy. Start or Init scales its stats, then HostRestart starts coroutines
 * tagged with the instance id that scan for targets, move, wander and attack, all sharing target,
 * targetTransform, dir and canAttack. Trigger events keep lists of nearby players and traps, and
 * only targets found in those lists are attacked or kept. Only the owning client runs the AI
 * loops, and only the master lowers hp and decides death, which other clients learn through RPCs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;

public class Enemy : Unit {
	# region Object Init and order of excution

	public int zoneId;

	protected GameObject target;
	protected Transform targetTransform;
	/// <summary>
	/// Shared buffer for the physics overlap scans; at most 50 colliders are seen per scan.
	/// </summary>
	protected Collider2D[] results = new Collider2D[50];
	/// <summary>
	/// Set after the first Start so later HostRestart and Init calls know the loops may already be
	/// running.
	/// </summary>
	private bool started;
	private int damage;
	protected bool canAttack = true;
	private bool canJump = true;

	// instaiate on start
	private void Start () {
		alive = true;
		DifficultyScale();
		HostRestart();
		started = true;
		canMove = true;

		//assuming PHOTON 
		if (photonView.instantiationData != null) {
			// Spawn data carries the zone id in its first slot; registering with that zone lets
			// Die remove the enemy from it later.
			zoneId = (int)photonView.instantiationData[0];
			GameController.instance.map.Zone(zoneId).AddEnemySpawned(this);
		}
	}

	public override void HostRestart() {
		// Every coroutine under this instance's tag is killed first, so a restart never runs two
		// copies of a loop.
		if (started) {
			KillCo();
		}

		Timing.RunCoroutine(_RefreshCollider().CancelWith(gameObject), GetInstanceID().ToString());
		Timing.RunCoroutine(_Alive(), GetInstanceID().ToString());
		Timing.RunCoroutine(_Move(), GetInstanceID().ToString());
		if (unit.canAttack) {
			Timing.RunCoroutine(_Attack(), GetInstanceID().ToString());
		}

		if (unit.canWander) {
			Timing.RunCoroutine(_Wander(), GetInstanceID().ToString());
		}

		// Keeps the collider in step with alive, so a dead enemy gets no hits or trigger events.
		collider.enabled = alive;
	}

	/// <summary>
	/// For day 15 in the survival zone, hp gains 30 and damage gains (int)(15 × 0.3f) = 4, on top
	/// of the doubled hp used when more than one player is in the room.
	/// </summary>
	void DifficultyScale() {
		damage = unit.damage;
		if (PhotonNetwork.playerList.Length > 1) {
			hp = unit.maxHp * 2;
		} else {
			hp = unit.maxHp;
		}

		if (GameController.instance.map.InSurvivalZone && (int)GameController.instance.time.day > 10) {
			hp += ((int)GameController.instance.time.day * 2);
			damage += (int)((int)GameController.instance.time.day * 0.3f);
		}

		if (Definitions.FakeFuck()) {
			hp *= 20;
		}

		if (GameController.instance.FukNut) {
			if (Definitions.RandomNumber(0, 5) == 1) {
				damage *= 20;
			}
		}
	}

	/// <summary>
	/// Readies a pooled enemy at a new local position and restarts its loops only when Start
	/// already ran and this client owns the view.
	/// </summary>
	public override void Init(Vector2 pos) {
		myTransform.localPosition = pos;
		sprite.color = Color.white;

		DifficultyScale();

		alive = true;
		// Reset here because KillCo can stop _JumpDelay before it restores canJump.
		canJump = true;
		collider.enabled = true;
		canMove = true;

		collision.Clear();
		trapCollision.Clear();

		if (started && photonView.isMine) {
			HostRestart();
		}
	}

	/// <summary>
	/// Rolls a value in [-defense, defense) and subtracts only positive rolls, with a floor of 1;
	/// for defense 3 and damage 2, a roll of 2 gives 1 and a roll of -3 gives 2. Zero defense
	/// leaves damage unchanged.
	/// </summary>
	int CalculateDamage(int damage) {
		int score =  Random.Range(-unit.defense, unit.defense);
		if (score > 0) {
			damage -= score;
			if (damage <=0) damage = 1;
		}

		return damage;
	}
	# endregion

	#region Attacked by player
	/// <summary>
	/// Feedback plays on every client, but hp, knockback and teleporting change only on the master.
	/// The already reduced damage is sent through RpcTakeDamage so it is not rolled again. Returns
	/// false when the enemy was already dead or hp is zero or below after the hit.
	/// </summary>
	public override bool TakeDamage(int damage, float knockbackMultiplier, bool range) {

		if (alive) {

			damage = CalculateDamage(damage);
			Timing.RunCoroutine(_AttackDelayed());
			DamageText(damage);
			HitSound();
			Flash();
			
			if (PhotonNetwork.isMasterClient) {
				// During a resume wipe the master ignores the hit but still reports the enemy
				// alive.
				if (NetworkManager.resumeWipe) return true;
				if (knockbackMultiplier != 0.0f) {
					KnockBackOnHit(knockbackMultiplier);
				}
				hp -= damage;

				// chance to teleport | survival zone only
				if (range && unit.canTeleport && Definitions.RandomNumber(0,100) <= 8) {
					// Only ranged hits can teleport here, when RandomNumber(0,100) returns 8 or
					// less.
					TeleportToPlayer();
				}
			}

			if (!PhotonNetwork.offlineMode) {
				photonView.RPC("RpcTakeDamage", PhotonTargets.Others, damage, knockbackMultiplier, range);
			}

			if (hp <= 0) {
				// Offline the local client decides death; online only the master does and tells
				// the others through the Die RPC.
				if (PhotonNetwork.offlineMode) {
					Die();
				} else if (PhotonNetwork.isMasterClient){
					Die();
					photonView.RPC("Die", PhotonTargets.Others);
				}
				return false;
			} else return true;

		} else return false;
	}

	/// <summary>
	/// Same as the ranged overload, but teleporting has no range check and the hit is reported to
	/// others as ranged.
	/// </summary>
	public override bool TakeDamage(int damage, float knockbackMultiplier) {
		if (alive) {
			damage = CalculateDamage(damage);
			Timing.RunCoroutine(_AttackDelayed());
			DamageText(damage);
			HitSound();
			Flash();
			
			if (PhotonNetwork.isMasterClient) {
				if (NetworkManager.resumeWipe) return true;
				if (knockbackMultiplier != 0.0f) {
					KnockBackOnHit(knockbackMultiplier);
				}
				hp -= damage;

				// chance to teleport | survival zone only
				if (unit.canTeleport && Definitions.RandomNumber(0,100) <= 8) {
					TeleportToPlayer();
				}
			}

			if (!PhotonNetwork.offlineMode) {
				photonView.RPC("RpcTakeDamage", PhotonTargets.Others, damage, knockbackMultiplier, true);
			}

			if (hp <= 0) {
				if (PhotonNetwork.offlineMode) {
					Die();
				} else if (PhotonNetwork.isMasterClient){
					Die();
					photonView.RPC("Die", PhotonTargets.Others);
				}
				return false;
			} else return true;

		} else return false;
	}

	/// <summary>
	/// Moves only when the target is more than 4.5 units away, landing at the target's x and z with
	/// y set 0.25 above its own.
	/// </summary>
	protected void TeleportToPlayer() {
		if (targetTransform != null) {
			if (Vector2.Distance(myTransform.position, targetTransform.position) > 4.5f) {
				Vector3 to = targetTransform.position;
				to.y = myTransform.position.y + 0.25f;
				myTransform.position = to;
			}
		}
	}

	// non-host update method for network takedamage
	[PunRPC]
	protected void RpcTakeDamage(int damage, float knockbackMultiplier, bool range) {
		// Runs on other clients with damage already reduced by the sender; on the master the
		// teleport chance here is 2 or less instead of 8.
		Timing.RunCoroutine(_AttackDelayed());
		DamageText(damage);
		HitSound();
		Flash();
		if (PhotonNetwork.isMasterClient) {
			if (NetworkManager.resumeWipe) return;
			if (knockbackMultiplier != 0.0f) {
				KnockBackOnHit(knockbackMultiplier);
			}
			hp -= damage;

			// chance to teleport | survival zone only
			if (range && unit.canTeleport && Definitions.RandomNumber(0, 100) <= 2) {
				TeleportToPlayer();
			}
		}

		// alive stops a second Die on a client that has already run it.
		if (alive && hp <= 0) {
			if (PhotonNetwork.offlineMode) {
				Die();
			} else if (PhotonNetwork.isMasterClient) {
				Die();
				photonView.RPC("Die", PhotonTargets.Others);
			}
		}
	}

	/// <summary>
	/// Uses the right-side force unless this enemy is left of the target, then scales only x by the
	/// multiplier; nothing happens without a target.
	/// </summary>
	protected void KnockBackOnHit(float multiplier) {
		if (unit.knockBackOnHit && targetTransform != null) {
			Vector2 to = unit.knockBackForce_Right;
			if (myTransform.position.x < targetTransform.position.x) {
				to = unit.knockBackForce_Left;
			}

			to.x *= multiplier;
			rigid.AddForce(to);
		}
	}
	#endregion

	#region Targeting

	// find a target
	protected virtual GameObject FindTarget() {
		// start detecting
		int numFound = Physics2D.OverlapCircleNonAlloc(myTransform.position, unit.sightRange, results, (int)unit.seekingLayer);
 
		// A kept target must still be in the trigger lists: GetPlayerController and GetTrap return
		// null for anything not listed, which clears it.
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
					if (trap == null) {
						target = null;
						targetTransform = null;
					}
				}
			}

			// get distance of last target| if available
			float distance = (targetTransform != null) ? Vector2.Distance(myTransform.position, targetTransform.position) : 100.0f;
 
			// find the closest target within range
			for (int i = 0; i<numFound; i++) {
				// The search starts from the current target's distance, or 100 without one, so a
				// collider replaces it only when strictly closer; with a target at 3 units, one at
				// 2 units wins.
				if (results[i] != null) {
					float testDistance = Vector2.Distance(myTransform.position, results[i].transform.position);
					if (testDistance < distance) {
						distance = testDistance;
						targetTransform = results[i].transform;
					}
				}
			}

			SetDirection();
			return targetTransform.gameObject;

		} else {
			
			if (anim.enabled)
				anim.enabled = false;

			// With nothing in sight the target is dropped and the contact lists are rebuilt
			// through _RefreshCollider.
			target = null;
			targetTransform = null;

			try {
				Timing.RunCoroutine(_RefreshCollider().CancelWith(gameObject), GetInstanceID().ToString());
			} catch (System.NullReferenceException) {
			}

			return null;
		}
	}

	/// <summary>
	/// Turning the collider off for one frame lets Unity report current overlaps again through
	/// OnTriggerEnter2D, refilling the lists cleared here.
	/// </summary>
	protected IEnumerator<float> _RefreshCollider() {
		collision.Clear();
		trapCollision.Clear();

		if (collider != null) {
			collider.enabled = false;
			yield return 0;
			collider.enabled = true;
		} else {
			yield return 0;
		}
	}
	#endregion

	#region Movement and it's Loops

	// Characters with this script need a 
	// 'DetectionZone' child object

	#region Animation/Attack
	# region Loops
	
	// While in zone with a target, attack the target every x seconds
	protected virtual IEnumerator<float> _Attack() {
		// Only the owning client attacks; others idle in 5 s steps, and a hit taken pauses attacks
		// through canAttack without ending the loop.
		while (alive && GameController.instance.Playing) {
			if (photonView.isMine) {
				
				if (canAttack && target != null) {
					PlayerController targetController =  GetPlayerController(target);
					
					// attack player | not dead
					if (targetController != null && !targetController.dead) {
						anim.SetTrigger(Definitions.anim_Attack);
						
						// calculate if we attack with status effect
						bool special = false;
						if (unit.specialSkill != UnitStatus.None) {
							// Random.Range(0,100) <= 5 accepts 6 of 100 values, about a 6% chance
							// of adding the status effect.
							if(Random.Range(0, 100) <= 5) {
								special = true;
							}
						}
						
						// Offline, -1 tells RpcAttack to use the local target; online the attack
						// runs here and on every other client with the player's NetID.
						if (PhotonNetwork.offlineMode) {
							RpcAttack(-1, special);
						} else {
							RpcAttack(targetController.NetID, special);
							photonView.RPC("RpcAttack", PhotonTargets.Others, targetController.NetID, special);
						}
						yield return Timing.WaitForSeconds(unit.attackSpeed);
						
					} else if (targetController == null && target !=null) {

						Trap trapTarget = GetTrap(target);
						if (trapTarget != null) {

							anim.SetTrigger(Definitions.anim_Attack);
							// Traps are damaged directly, and a trap with trapDmg above zero hits
							// back through TakeDamage with its knockback multiplier.
							trapTarget.TakeHit(Damage);

							// inflict dmg on attacker after reacting
							if (trapTarget.itemAsset.trapDmg > 0) {
								TakeDamage(trapTarget.itemAsset.trapDmg, trapTarget.itemAsset.knockbackMultiplier);
							}

						yield return Timing.WaitForSeconds(unit.attackSpeed);

						} else {
							// A target that is neither a listed player nor a listed trap leads to
							// a jump attempt when it is within jumpDistanceCheck.
							if (CanJumpFromNoAttack) {
								Jump();
							}
							yield return Timing.WaitForSeconds(0.05f);
						}
						
					} else {
						yield return Timing.WaitForSeconds(0.05f);
						}
					
				} else {
					// wait for target
					yield return Timing.WaitForSeconds(0.05f);
				}
			} else { yield return Timing.WaitForSeconds(5.0f);}
		}
		
		yield return 0;
	}

	protected int Damage {
		get { return damage; }
	}

	[PunRPC]
	protected virtual void RpcAttack(int id, bool special) {

		// A true result from the player's TakeDamage clears the target and drops that player from
		// the list.
		if (id == -1) {
			PlayerController player = GetPlayerController(target);
			if (special) {
				player.AddStatus(unit.specialSkill);
			}
			if (player.TakeDamage(Damage)) {
				target = null;
				targetTransform = null;
				collision.Remove(player);
				player = null;
			}
		} else {
			PlayerController targetController =  GameController.instance.networkManager.FindPlayer(id);
			
			if (targetController != null) {
				if (special) {
					targetController.AddStatus(unit.specialSkill);
				}
				if (targetController.dead || targetController.TakeDamage(Damage)) {
					target = null;
					targetTransform = null;
				}
			}
		}
	}
	
	#endregion

	#region Jump
	
		// refresh variables
	private bool CanJumpFromNoAttack {
		get {
			if (targetTransform == null) return false;
			if (unit.canJump && canJump && Vector2.Distance(myTransform.position, targetTransform.position) <= unit.jumpDistanceCheck) {
				return true;
			} else return false;
		}
	}

	// refresh variables
	private bool CanJump { 
		get { 
			// CanJump also needs the target more than 1 unit above this enemy, which
			// CanJumpFromNoAttack does not.
			if (targetTransform == null) return false;
			if (unit.canJump && canJump) {
				if (targetTransform.position.y > (myTransform.position.y+1) && Vector2.Distance(myTransform.position, targetTransform.position) <= unit.jumpDistanceCheck) {
					return true;
				}
			}
			
			return false;
		} 
	}
	
	// jump over blocks please
	public void Jump() {
		if (alive) {
			// canJump stays false until _JumpDelay has waited unit.jumpDelay.
			rigid.AddForce(unit.jumpForce);
			canJump = false;
			Timing.RunCoroutine(_JumpDelay(), GetInstanceID().ToString());
		}
	}
	
	protected virtual IEnumerator<float> _JumpDelay() {
		yield return Timing.WaitForSeconds(unit.jumpDelay);
		canJump = true;
	}
	
	#endregion	
	#endregion
	
	// while 'Health > 0' continue scanning for targets
	protected virtual IEnumerator<float> _Alive() {
		while (alive && GameController.instance.Playing) {
			if (photonView.isMine) {
				// The result of each rescan, null included, replaces target.
				yield return Timing.WaitForSeconds(unit.recheckTarget);
				target = FindTarget();
			} else yield return Timing.WaitForSeconds(5.0f);
		}

		yield return 0;
	}

	#region IDLE LOOP

	protected virtual IEnumerator<float> _Wander() {
		// Starts above 2 so the first pass picks a direction at once: 5 + 0.1 > 2.
		float dirChange = 5;

		while (alive && GameController.instance.Playing) {

			if (photonView.isMine) {
				// no target
				if (target == null) {

					if (!anim.GetBool(Definitions.anim_Move))
						anim.SetBool(Definitions.anim_Move, true);

					// Each pass waits 0.1 s, so the direction changes every 2 s.
					dirChange += 0.1f;
					if (dirChange > 2.0f) {
						dirChange = 0.0f;
						
						if (Random.Range(0, 2) == 0) {
							dir = 1.0f;
							anim.SetFloat(Definitions.anim_Direction, 1.0f);
						} else {
							dir = -1.0f;
							anim.SetFloat(Definitions.anim_Direction, 0.0f);
						}
						
					}
					
					// Ground units push only while vertical velocity is exactly zero; speed is
					// capped at 3.
					if (rigid.velocity.y == 0 || unit.air) {
						rigid.AddForce(Vector2.right * unit.moveSpeed * dir);
						rigid.velocity = Vector2.ClampMagnitude(rigid.velocity, 3.0f);
					} 
					yield return Timing.WaitForSeconds(0.1f);
				}
				else
					yield return Timing.WaitForSeconds(2.0f);

			} else yield return Timing.WaitForSeconds(5.0f);
		}
		
		yield return 0;
	}
	#endregion IDLE LOOP

	protected IEnumerator<float> _AttackDelayed() {
		canAttack = false;
		yield return Timing.WaitForSeconds(unit.attackDelayOnHit);
		canAttack = true;
	}


	// set the sprite directions
	protected void SetDirection() {
		// dir 1 means the target lies to the left, and _Move multiplies Vector2.left by dir, so
		// the push points at the target; the animator Direction is set to 0 for a target on the
		// left and 1 for one on the right.
		if (myTransform.position.x > targetTransform.position.x) {
			dir = 1.0f;
			anim.SetFloat(Definitions.anim_Direction, 0.0f);
		} else {
			dir = -1.0f;
			anim.SetFloat(Definitions.anim_Direction, 1.0f);
		}
	}

	protected Vector2 DirVector {
		get {
			// Unit vector toward the target, used by flying units; needs targetTransform set.
			return (targetTransform.position - myTransform.position).normalized;
		}
	}

	#region TARGET MOVEMENT
	// wake by host
	protected bool canMove = true;
	protected float dir = -1.0f;

	/// <summary>
	/// Ground units push horizontally and may jump one frame later when CanJump holds; velocity is
	/// then capped at maxVelocity.
	/// </summary>
	protected virtual IEnumerator<float> _Move() {
		while (alive && GameController.instance.Playing) {
			
			if (photonView.isMine) {
				yield return Timing.WaitForSeconds(0.1f);
				
				// if we can see target
				if (target != null && target.activeInHierarchy && canMove) {

					if (!anim.GetBool(Definitions.anim_Move))
						anim.SetBool(Definitions.anim_Move, true);

					SetDirection();	
					
					if (unit.air) {
						rigid.AddForce(DirVector * unit.moveSpeed);
					} else {
						// no movement on x, just y (ground)
						rigid.AddForce(Vector2.left * unit.moveSpeed * dir);
						if (CanJump) {
							yield return 0;
							Jump();
						}
					}
					
					rigid.velocity = Vector2.ClampMagnitude(rigid.velocity, unit.maxVelocity);
				}
			} else yield return Timing.WaitForSeconds(5.0f);
		}
		
		yield return 0;
	}

	#endregion TARGET MOVEMENT

	#endregion

	#region When He Dies 
	// die rpc 

	[PunRPC]
	protected void Die() {
		GameController.instance.map.Zone(zoneId).RemoveEnemy(this);
		collider.enabled = false;
		// Only a call on a live enemy drops items, and only on the master or when drops are local.
		if (alive) {
			if (unit.localDropOnly || PhotonNetwork.isMasterClient) {
				DropItems();
			}
		}
		alive = false;
		DeathSound();
		rigid.velocity = Vector2.zero;
		
		// Spawns the unit's death effect from the pool here, then fades the sprite over 0.5 s
		// before removal.
		GameObject obj = FastPoolManager.GetPool((int)unit.deathId, null, false).FastInstantiate();
		obj.transform.position = myTransform.position;

		sprite.DOFade(0.0f, 0.5f).OnComplete(DoRemove);
	}

	void DoRemove() {
		// Offline the object is removed locally; online only the master destroys it over the
		// network.
		if (PhotonNetwork.offlineMode) {
			Remove();
		} else if (PhotonNetwork.isMasterClient) {
			PhotonNetwork.Destroy(gameObject);
		}
	}

	void DropItems() {
		
		// always drop
		if (unit.alwaysDrop != null) {
			// The guaranteed drop comes before the drops check, so it falls even with an empty
			// table.
			GameController.instance.dropManager.DropItem(myTransform.position, 0, 0, unit.alwaysDrop, unit.alwaysDrop.Quantity, zoneId, unit.localDropOnly);
		}
		
		if (unit.drops.Length <= 0) {
			return;
		}
		
		// The count is inclusive: minLoot 1 and maxLoot 3 give 1, 2 or 3 items.
		int factorLoot = Random.Range(unit.minLoot, unit.maxLoot+1);
		unit.lootTable.rdsCount = factorLoot;

		foreach(RDSItem item in unit.lootTable.rdsResult) {
			// Entries whose asset has no prefab are skipped; others go to DropItem with random
			// values in [-150,150) and [200,250).
			if (item.ItemAsset.prefab != null) {
				GameController.instance.dropManager.DropItem(myTransform.position, Random.Range(-150, 150), Random.Range(200, 250), item.ItemAsset, item.ItemAsset.Quantity, zoneId, unit.localDropOnly);
			}
		}
	}
	#endregion
	
	#region Collision related
	// Add hit targets to a list when the player steps within this enemies physical collider
	// this list is used so this enemies attack script can quickly return a target without having to do a raycast
	// to guarantee a player is within range

	protected List<PlayerController> collision = new List<PlayerController>();
	protected List<Trap> trapCollision = new List<Trap>();

	protected PlayerController GetPlayerController(GameObject targ) {
		
		// A null object also clears the current target.
		if (targ == null) {
			target = null;
			targetTransform = null;
			return null;
		}
		
		for ( int i = 0; i<collision.Count; i++) {
			if (collision[i] != null && targ == collision[i].gameObject) {
				return collision[i];
			}
		}
		
		return null;
	}

	protected Trap GetTrap(GameObject targ) {

		if (targ == null || !targ.activeInHierarchy ) {
			target = null;
			targetTransform = null;
			return null;
		}
		
		for ( int i = 0; i<trapCollision.Count; i++) {
			if (trapCollision[i] != null && targ == trapCollision[i].gameObject) {
				return trapCollision[i];
			}
		}
		
		return null;
	}

	private void TryAddTarget(GameObject col) {

		// Duplicates are skipped, so each object is listed once.
		if (col.layer == Definitions.kPlayerLayer) {
			PlayerController testPlayer = col.GetComponent<PlayerController>();
			if (!collision.Contains(testPlayer)) {
				collision.Add(testPlayer);
			}
			testPlayer = null;
		} else if (col.layer == Definitions.kBlockTrap) {
			Trap testTrap = col.GetComponent<Trap>();
			if (!trapCollision.Contains(testTrap)) {
				trapCollision.Add(testTrap);
			}
			testTrap = null;
			
		}
	}

	private void TryRemoveTarget(GameObject col) {
		if (col.layer == Definitions.kPlayerLayer) {
			collision.Remove(col.GetComponent<PlayerController>());
		}
		else if (col.gameObject.layer == Definitions.kBlockTrap) {
			trapCollision.Remove(col.GetComponent<Trap>());
		}
	}
	
	#endregion
	
	#region Triggers

	private void OnTriggerEnter2D(Collider2D col) {
		TryAddTarget(col.gameObject);
	}

	private void OnTriggerExit2D(Collider2D col) {
		TryRemoveTarget(col.gameObject);
	}

	/// <summary>
	/// Stops the tagged loops and sprite tweens so a disabled or pooled enemy runs nothing.
	/// </summary>
	private void OnDisable() {
		KillCo();
		sprite.DOKill();
	}

	public override void KillCo() {
		Timing.KillCoroutines(GetInstanceID().ToString());
	}
	#endregion Triggers

}
