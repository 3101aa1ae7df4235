/*
 * A pooled projectile that Shoot places at the shooter, offset by yBuffer and one unit toward the
 * facing side, and aims 20 units further that way. Update then eases it toward that point each
 * frame. A coroutine tagged with the instance ID ends its life after lifeTime. Trigger hits damage
 * players, traps or enemies, depending on whether the object is on the enemy-missile layer. Each
 * of these paths ends in Remove, which stops the coroutine and returns the object to the pool
 * keyed by ammo.id.
 */
using UnityEngine;
using System.Collections;
using MovementEffects;
using System.Collections.Generic;

public class Ammo : MonoBehaviour 
{
	public ItemAsset	ammo;
	/// <summary>
	/// When leftChild is set, Shoot hides both children, and _BulletLife later shows rightChild
	/// when flying left and leftChild when flying right.
	/// </summary>
	public GameObject	leftChild;
	public GameObject	rightChild;
	
	protected Transform			myTransform;
	protected BoxCollider2D		collider;
	protected SpriteRenderer	sprite;
	protected Rigidbody2D		rigid;
	protected int				direction;
	protected PhotonView		photonView;
	protected bool				left;
	protected bool				started;
	protected Vector2			destination;
	protected int				extraDmg;
	protected bool				enemyMissile;

	protected Transform			spriteTransform;
	/// <summary>
	/// These hold the Euler angles of the sprite's prefab rotation. A zero leftSpriteVector means
	/// the sprite is mirrored with flipX instead of being rotated.
	/// </summary>
	protected Vector3			rightSpriteVector = Vector3.zero;
	protected Vector3			leftSpriteVector = Vector3.zero;
	protected bool				running = true;
	
	void	Awake()
	{
		myTransform = transform;
		photonView = GetComponent<PhotonView>();
		collider = GetComponent<BoxCollider2D>();
		sprite = myTransform.GetChild(0).GetComponent<SpriteRenderer>();
		
		sprite.sprite = ammo.sprite;
		spriteTransform = sprite.transform;
		
		rightSpriteVector = spriteTransform.rotation.eulerAngles;
		leftSpriteVector = spriteTransform.rotation.eulerAngles;
		
		if (leftSpriteVector.z != 0)
		{
			// Example: a sprite tilted 45° around z gets 225° for left shots, so its tip points
			// the other way. An untilted sprite keeps zero and falls back to flipX.
			leftSpriteVector.z += 180;
		}
		
		enemyMissile = gameObject.layer == Definitions.kEnemyMissile;
	}
	
	void	Start()
	{
		if (leftSpriteVector != Vector3.zero)
		{
			// rotation
			
			if (direction > 0)
			{
				spriteTransform.rotation = Quaternion.Euler(rightSpriteVector);
			}
			else
			{
				spriteTransform.rotation = Quaternion.Euler(leftSpriteVector);
			}
		}
		else
		{
			if (direction > 0)
			{
				sprite.flipX = false;
			}
			else
			{
				sprite.flipX = true;
			}
		}
	}
	
	void	Update()
	{
		if (started)
		{
			// The factor deltaTime*ammoSpeed moves a fixed fraction of the remaining gap each
			// frame, so the bullet slows as it nears its destination. For example, ammoSpeed 5 at
			// 60 fps closes about 8% of the gap per frame.
			myTransform.position = Vector2.Lerp((Vector2)myTransform.position, destination, Time.deltaTime * ammo.ammoSpeed);
		}
	}
	
	public	void	Shoot(int direction, Vector3 from, int extraDmg)
	{
		if (leftChild != null)
		{
			leftChild.SetActive(false);
			rightChild.SetActive(false);
		}
		this.extraDmg = extraDmg;
		from.y += ammo.yBuffer;
		collider.enabled = true;
		myTransform.position = from;
		this.direction = direction;
		destination = myTransform.position;
		
		GameController.instance.sound.PlaySfx(ammo.swingSound);
		
		if (direction > 0)
		{
			left = false;
			if (leftSpriteVector != Vector3.zero)
			{
				spriteTransform.rotation = Quaternion.Euler(rightSpriteVector);
			}
			else
			{
				sprite.flipX = false;
			}

			// Example: fired rightward from x=3, the bullet starts at x=4 and heads for x=23.
			destination.x += 20;
			from.x++;
			myTransform.position = from;
		}
		else
		{
			left = true;
			if (leftSpriteVector != Vector3.zero)
			{
				spriteTransform.rotation = Quaternion.Euler(leftSpriteVector);
			}
			else
			{
				sprite.flipX = true;
			}
			
			destination.x -= 20;
			from.x--;
			myTransform.position = from;
		}
		
		started = true;
		
		running = true;
		
		// The tag is the instance ID string that Remove also uses, so Remove stops only this
		// bullet's timer.
		Timing.RunCoroutine(_BulletLife(), GetInstanceID().ToString());
	}

	protected IEnumerator<float>	_BulletLife()
	{
		while (running)
		{
			if (leftChild != null)
			{
				// With child objects, the swap waits 0.2 s when flying left and 0.4 s when flying
				// right, and this wait comes before lifeTime starts.
				yield return Timing.WaitForSeconds(left ? 0.2f : 0.4f);
				leftChild.SetActive(!left);
				rightChild.SetActive(left);
			}
			yield return Timing.WaitForSeconds(ammo.lifeTime);
			// The loop body runs once: clearing running ends it after lifeTime, and then the
			// bullet is removed.
			running = false;
		}

		Remove();
	}
	
	protected void	PlayerTakeDamage(Collider2D other)
	{
		// Disabling the collider first keeps a second trigger from dealing damage again before the
		// object returns to the pool.
		collider.enabled = false;
		
		PlayerController player = other.GetComponent<PlayerController>();
		
		if (PhotonNetwork.offlineMode)
		{
			player.TakeDamage(ammo.Damage);
		}
		else
		{
			// Online, damage applies only on the client that owns the hit player.
			if (player.PhotonView.isMine)
			{
				player.TakeDamage(ammo.Damage);
			}
		}
		
		Remove();
	}
	
	protected	void	TrapTakeDamage(Collider2D other)
	{
		collider.enabled = false;

		Trap trap = other.GetComponent<Trap>();
		if (trap != null)
		{
			trap.TakeHit(ammo.Damage);
		}
		
		Remove();
	}
	
	protected	void	EnemyTakeDamage(Collider2D other)
	{
		collider.enabled = false;

		if (PhotonNetwork.offlineMode)
		{
			other.GetComponent<Unit>().TakeDamage(ammo.Damage + extraDmg, ammo.knockbackMultiplier, true);
		}
		else
		{
			// Online, enemy damage applies only on the client that owns this bullet's PhotonView.
			// extraDmg is added only for enemy hits.
			if (photonView.isMine)
			{
				other.GetComponent<Unit>().TakeDamage(ammo.Damage + extraDmg, ammo.knockbackMultiplier, true);
			}
		}
		
		Remove();
	}
	
	protected virtual	void	OnTriggerEnter2D(Collider2D other)
	{
		// Enemy missiles hurt players and block traps. Player missiles hurt enemies and vanish on
		// interactables. Any other layer is passed through.
		if (enemyMissile)
		{
			if (other.gameObject.layer == Definitions.kPlayerLayer)
			{
				PlayerTakeDamage(other);
			}
			else if (other.gameObject.layer == Definitions.kBlockTrap)
			{
				TrapTakeDamage(other);
			}
		}
		else if (other.gameObject.layer == Definitions.kEnemyLayer)
		{
			EnemyTakeDamage(other);
		}
		else if (other.gameObject.layer == Definitions.kInteractableLayer)
		{
			Remove();
		}
	}
	
	public	void	Remove()
	{
		Timing.KillCoroutines(GetInstanceID().ToString());
		started = false;
		FastPoolManager.GetPool(ammo.id).FastDestroy(gameObject);
	}
}
