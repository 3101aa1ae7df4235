/*
 * A dropped item that flies out under a force, becomes collectable after one second, and is looted
 * on trigger contact with a player. Local or offline drops are looted directly. For networked
 * drops, the master client broadcasts RpcLoot with the player's NetID, so only that client adds
 * the item while the others fade it. After flying to the player, a networked drop is destroyed
 * through the master client. A full inventory throws the item back and makes it lootable again.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;

public class ItemDrop : Objects 
{
	protected Rigidbody2D	rigid;
	/// <summary>
	/// A local drop is looted only by this client's own player.
	/// </summary>
	protected bool			localDrop;
	protected Vector2		dropForce;

	public	bool			lootable = true;

	protected	int			quantity = 1;
	
	protected override	void	Setup()
	{
		rigid = GetComponent<Rigidbody2D>();
		collider.enabled = false;

		sprite.sprite = itemAsset.sprite;
	}
	
	protected void OnTriggerEnter2D(Collider2D other)
	{
		if (lootable)
		{
			if (other.gameObject.layer == Definitions.kPlayerLayer)
			{
				if (localDrop || PhotonNetwork.offlineMode)
				{
					if (localDrop)
					{
						// Local drops ignore other players' avatars.
						if (other.gameObject == GameController.instance.player.gameObject)
						{
							RpcLoot(other.transform.position, -1);
						}
					}
					else
					{
						RpcLoot(other.transform.position, -1);
					}
				}
				else
				{
					if (PhotonNetwork.isMasterClient)
					{
						// Turning the collider off on the master keeps a second player from
						// sending loot for the same item before the RPC lands.
						collider.enabled = false;
		                photonView.RPC("RpcLoot", PhotonTargets.All, other.transform.position, other.GetComponent<PlayerController>().NetID);
					}
				}
			}
		}
	}


	
	public	void	Init(Vector3 start, int xForce, int yForce, int quantity = 1, int zone = 0, bool localDrop = false)
	{
		// Zone -1 registers the drop with the map itself; any other id registers it with that
		// zone's spawned list.
		if (zone == -1)
		{
			GameController.instance.map.AddSpawned(this);
		}
		else
		{
			GameController.instance.map.Zone(zone).AddSpawned(this);
		}

		this.localDrop = localDrop;
		collider.enabled = false;
		sprite.color = Color.white;
		start.z = -5;

		this.quantity = quantity;

		myTransform.position = start;
		dropForce.x = xForce;
		dropForce.y = yForce;
		
		rigid.AddForce(dropForce);

		Timing.RunCoroutine(_Lootable(), GetInstanceID().ToString());
		
		// Only networked drops send RpcInit, so that other clients apply the same start point,
		// force and quantity. RpcInit registers no zone and starts no timer.
		if (!localDrop && !PhotonNetwork.offlineMode)
		{
			photonView.RPC("RpcInit", PhotonTargets.Others, start, xForce, yForce, quantity);
		}
	}
	
	[PunRPC]
	protected void	RpcInit(Vector3 start, int xForce, int yForce, int quantity)
	{
		start.z = -5;
		
		myTransform.position = start;
		this.quantity = quantity;
		dropForce.x = xForce;
		dropForce.y = yForce;
		rigid.AddForce(dropForce);
	}
	
	protected IEnumerator<float>	_Lootable()
	{
		float time = 0;
		// Adds up frame times until one second has passed, for example about 60 frames at 60 fps.
		while (time < 1)
		{
			time += Time.deltaTime;
			yield return 0;
		}

		collider.enabled = true;
	}
	
	[PunRPC]
	protected virtual	void	RpcLoot(Vector3 pos, int playerId)
	{
		try
		{
			// -1 marks a loot handled by this client alone. Otherwise, only the client whose
			// player has that NetID keeps the item.
			if (playerId == -1 || GameController.instance.player.NetID == playerId)
			{
				if (GameController.instance.hud.inventory.AddToInventory(itemAsset, quantity))
				{
					GameController.instance.sound.PlaySfx(itemAsset.lootSound);
					
					sprite.DOFade(0.5f, 0.5f);
					
					if (playerId == -1)
					{
						myTransform.DOMove(pos, 0.25f).OnComplete(Remove);
					}
					else
					{
						myTransform.DOMove(pos, 0.25f).OnComplete(DoNetworkRemove);
					}
					
					collider.enabled = false;
				}
				else
				{
					GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
					// Inventory full: the item is thrown back and made lootable again through the
					// master client; the other clients, which faded it, show it again.
					if (!localDrop)
					{
						if (PhotonNetwork.isMasterClient)
						{
							RpcEnableCollider();
							photonView.RPC("RpcEnableCollider", PhotonTargets.Others);
						}
						else
						{
							photonView.RPC("RpcEnableCollider", PhotonTargets.Others);
							// A non-master client pushes its own copy back here, while the master
							// does this inside RpcEnableCollider.
							rigid.AddForce(dropForce);
						}
					}
				}
			}
			else
			{
				sprite.DOFade(0, 0.5f);
				myTransform.DOMove(pos, 0.25f);
			}
		}
		catch (System.Exception)
		{
			// Any failure is rethrown as a NullReferenceException, whatever the original error
			// was.
			throw new System.NullReferenceException("item drop fail?");
		}
	}
	
	[PunRPC]
	protected	void	RpcEnableCollider()
	{
		// Completing the pending fade and move tweens ends them at their targets before the color
		// is reset and the item is pushed out again.
		sprite.DOComplete();
		myTransform.DOComplete();
		rigid.AddForce(dropForce);
		sprite.color = Color.white;
		Timing.RunCoroutine(_Lootable(), GetInstanceID().ToString());
	}

	protected	void	DoNetworkRemove()
	{
		if (PhotonNetwork.isMasterClient)
		{
			NetworkRemove();
		}
		else
		{
			// Only the master client destroys a networked drop.
			photonView.RPC("NetworkRemove", PhotonTargets.MasterClient);
		}
	}
	
	[PunRPC]
	protected	void	NetworkRemove()
	{
		PhotonNetwork.Destroy(gameObject);
	}
	
	protected	void	OnDisable()
	{
		// Stops the timer and tweens tied to this object whenever it is disabled.
		Timing.KillCoroutines(GetInstanceID().ToString());
		sprite.DOKill();
		myTransform.DOKill();
	}
}
