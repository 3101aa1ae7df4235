/*
 * A level trap that punches its transform downward with a DOTween punch every 4 to 5.5 s and costs
 * a player 1 hp when that player enters its trigger. Each client hurts only its own player, so one
 * entry counts once across the network.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;

public class LevelTraps : MonoBehaviour {

	public LevelTrapAsset asset;

	Transform myTransform;
	Vector3 to;
	float duration;
	float loopWait;
	bool started;


	public int networkId;
	
	#region engine

	private void Awake() {
		networkId = GetInstanceID();
		myTransform = transform;
		to = new Vector2(0, Random.Range(-5, -11));
		// Deeper punches last longer: to.y = -10 gives 2.5 + 2 = 4.5 s.
		duration = 2.5f + (to.y/-5);
		loopWait = Random.Range(4f, 5.5f);
	}

	// Use this for initialization
	void Start () {
		Timing.RunCoroutine(_RunTrap(), GetInstanceID().ToString());
		started = true;
	}

	void OnEnable() {
		// Start runs the first loop, and OnEnable also fires before Start, so this covers only
		// later re-enables.
		if (started) {
			Timing.RunCoroutine(_RunTrap(), GetInstanceID().ToString());
		}
	}

	IEnumerator<float> _RunTrap() {
		while (true) {
			yield return Timing.WaitForSeconds(loopWait);
			myTransform.DOPunchPosition(to, duration, 1, 0.5f);
		}
	}

	private void OnTriggerEnter2D(Collider2D col) {
		
		if (col.gameObject.layer == Definitions.kPlayerLayer){
			if (PhotonNetwork.offlineMode) {
				RpcAttack(-1);
			} else {
				PlayerController player = col.GetComponent<PlayerController>();

				if (player.PhotonView.isMine) {
					RpcAttack(-1);
				}
			}
		}
	}
	#endregion

	#region Class Methods

	public Vector2 Position {
		get {return myTransform.position;}
	}

	[PunRPC]
	protected void RpcAttack(int id) {

		if (id == -1) {
			// -1 damages the local player; both calls in this file pass -1.
			GameController.instance.player.TakeDamage(1);
		} else {
			PlayerController targetController =  GameController.instance.networkManager.FindPlayer(id);
			
			if (targetController != null) {
				targetController.TakeDamage(1);
			}
		}
	}

	public void Remove() {
		Timing.KillCoroutines(GetInstanceID().ToString());
		FastPoolManager.GetPool(asset.id, asset.prefab).FastDestroy(gameObject);
	}
	#endregion
}
