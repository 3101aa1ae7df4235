/*
 * Drives a companion unit that follows its owner's player and, at a fixed recheck interval, runs
 * whichever of the attack, ranged-attack, HP, mana and stamina behaviours its flags enable. Start
 * or Init places the pet beside the player and launches two coroutines tagged with the component's
 * instance id: _Alive for the behaviours and _Move for following. KillCo stops both by that tag
 * before any relaunch. Both loops do their work only while MineToRun holds; otherwise _Alive polls
 * every 5 seconds for an owner who has left. The master client applies damage and broadcasts Die,
 * and Remove either pools the object offline or destroys it through Photon online.
 */
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;
using UnityEngine;

public class Pet : Unit
{

    /// <summary>
    /// Follow leash: once the player is farther away than this, _Move waits 2 seconds and then
    /// snaps the pet onto the player's position.
    /// </summary>
    private const float RANGE = 7f;

    /// <summary>
    /// Supplies the knockback multiplier for melee hits and the pool that Remove returns the object
    /// to offline.
    /// </summary>
    public ItemAsset itemAsset;
    /// <summary>
    /// _Alive checks the five behaviour flags independently on each tick, so a pet with several set
    /// runs all of them in this order: attack, range attack, HP, mana, stamina.
    /// </summary>
    public bool AttackPet;
    public bool ManaPet;
    public bool StaminaPet;
    public bool HPPet;
    public bool RangeAttackPet;
    protected GameObject target;
    protected Transform targetTransform;
    protected Unit targetUnit;
   
    
    
    /// <summary>
    /// Reused hit buffer for the circle cast in FindTarget, so at most four hits are considered per
    /// search.
    /// </summary>
    protected RaycastHit2D[] results = new RaycastHit2D[4];
    /// <summary>
    /// Cleared for unit.attackDelayOnHit seconds after each hit taken, which blocks melee in
    /// DoAttack.
    /// </summary>
    protected bool canAttack = true;

    private PlayerController playerObjectController;

    private bool started;

    /// <summary>
    /// Network id of the owning player, set on every client by RpcSetPet; MineToRun compares it
    /// with the local player's NetID, and -1 skips CheckOwnerAlive's lookup.
    /// </summary>
    public int ownerId;

    private bool offline;

    #region UNITY

    /// <summary>
    /// Setting started before Init makes that call run KillCo first. Only the owning client anchors
    /// the pet to the local player; other clients pass Vector2.zero, which leaves the position
    /// unchanged.
    /// </summary>
    private void Start()
    {
        alive = true;
        hp = unit.maxHp;
        started = true;

        if (photonView.isMine)
        {
            playerObjectController = GameController.instance.player;
            this.Init(playerObjectController.Position);
        }
        else
        {
            Init(Vector2.zero);
        }
    }


    /// <summary>
    /// Re-initialises the pet beside the local player, but only once Start has run; before then,
    /// Start performs the first Init itself. It also captures offline mode, which MineToRun reads.
    /// </summary>
    public void Init()
    {
        offline = PhotonNetwork.offlineMode;

        if (started)
        {
            playerObjectController = GameController.instance.player;
            Init(playerObjectController.Position);
        }
    }


    public void Teleport(Vector2 pos)
    {
        myTransform.position = pos;
    }

    /// <summary>
    /// Resets hp, alive, sprite tint, jumping and the collision list, then restarts both loops. A
    /// zero pos keeps the current position; any other pos places the pet one unit to the right in
    /// local space, so (3, 2) gives (4, 2).
    /// </summary>
    public override void Init(Vector2 pos)
    {
        if (pos != Vector2.zero)
        {
            pos.x++;
            myTransform.localPosition = pos;
        }

        sprite.color = Color.white;
        hp = unit.maxHp;
        alive = true;
        collision.Clear();
        canJump = true;

        if (started)
        {
            KillCo();
        }

        // KillCo has already run when started is set, so these replace the running loops instead
        // of duplicating them.
        Timing.RunCoroutine(_Alive(), GetInstanceID().ToString());
        Timing.RunCoroutine(_Move(), GetInstanceID().ToString());
    }

    /// <summary>
    /// Returns true while the pet survives, and false once it dies or if it was already not alive.
    /// Every client plays the hit feedback and starts the hit cooldown, but only the master client
    /// applies knockback and subtracts hp.
    /// </summary>
    [PunRPC]
    public override bool TakeDamage(int damage, float knockbackMultiplier)
    {
        if (alive)
        {
            Timing.RunCoroutine(_AttackDelayed());
            DamageText(damage);
            HitSound();
            Flash();

            if (PhotonNetwork.isMasterClient)
            {
                KnockBackOnHit();
                hp -= damage;
            }

            if (hp <= 0)
            {
                if (PhotonNetwork.offlineMode)
                {
                    Die();
                }
                else if (PhotonNetwork.isMasterClient)
                {
                    // Online, only the master broadcasts Die, so the death plays once on every
                    // client.
                    photonView.RPC("Die", PhotonTargets.All);
                }
                return false;//dead
            }

            return true;//alive
        }

        return false;
    }

    /// <summary>
    /// Picks the push by which side of the current target the pet stands on, not by the attacker's
    /// side; with no target, no force is applied.
    /// </summary>
    protected void KnockBackOnHit()
    {
        if (unit.knockBackOnHit && targetTransform != null)
        {
            bool left = myTransform.position.x < targetTransform.position.x;
            rigid.AddForce(left ? unit.knockBackForce_Left : unit.knockBackForce_Right);
        }
    }

    #endregion

    #region PRIVATE

    private void ClearTarget()
    {
        target = null;
        targetTransform = null;
        targetUnit = null;
    }

    /// <summary>
    /// Keeps the current target unless a hit is strictly closer; the starting distance is the
    /// current target's, or 100 when there is none. With a target at 3 units and hits at 2.5 and 4,
    /// the 2.5 hit wins. Only targetTransform and targetUnit change here; callers store the
    /// returned object in target.
    /// </summary>
    protected GameObject FindTarget()
    {
        int size = Physics2D.CircleCastNonAlloc(myTransform.position, unit.sightRange, Vector2.up, results,
            1f, unit.seekingLayer);

        if (size > 0)
        {
            float distance = targetTransform != null ? Vector2.Distance(myTransform.position, targetTransform.position) : 100f;
            for (int index = 0; index < size; index++)
            {
                if (results[index].collider != null)
                {
                    float tempDis = Vector2.Distance(myTransform.position, results[index].collider.transform.position);
                    if (tempDis < distance)
                    {
                        distance = tempDis;
                        targetTransform = results[index].collider.transform;
                        targetUnit = results[index].collider.GetComponent<Unit>();
                    }
                }
            }

            return targetTransform.gameObject;
        }

        // With no hits, the target is forgotten and the pet's own collider is switched off for one
        // frame.
        ClearTarget();

        Timing.RunCoroutine(_RefreshCollider());

        return null;
    }

    protected IEnumerator<float> _RefreshCollider()
    {
        collider.enabled = false;
        yield return 0f;
        collider.enabled = true;
    }

    /// <summary>
    /// Id -1 is the melee hit on targetUnit; other ids do nothing. When the target reports it is no
    /// longer alive, target and targetTransform are dropped so the next search starts from distance
    /// 100, while targetUnit is left as is.
    /// </summary>
    [PunRPC]
    protected void RpcAttack(int id)
    {
        if (id == -1)
        {
            if (!targetUnit.TakeDamage(unit.damage, itemAsset.knockbackMultiplier, false))
            {
                target = null;
                targetTransform = null;
            }
        }
    }
    #endregion

    #region COROUTINE

    /// <summary>
    /// True offline, or online when this client owns the view and ownerId matches the local
    /// player's NetID; &amp;&amp; binds before ||.
    /// </summary>
    private bool MineToRun
    {
        get { return offline || photonView.isMine && playerObjectController != null && ownerId == playerObjectController.NetID; }
    }

    /// <summary>
    /// Each pass waits unit.recheckTarget seconds before acting, so the first behaviour runs one
    /// interval after Init. The loop ends once the pet dies or play stops.
    /// </summary>
    protected virtual IEnumerator<float> _Alive()
    {
        while (alive && GameController.instance.Playing)
        {
            if (MineToRun)
            {
                yield return Timing.WaitForSeconds(unit.recheckTarget);

                if (AttackPet)
                {
                    DoAttack();
                }

                if (RangeAttackPet)
                {
                    DoRangeAttack();
                }

                if (HPPet)
                {
                    DoHeal();
                }

                if (ManaPet)
                {
                    DoHealMP();
                }

                if (StaminaPet)
                {
                    DoStamina();
                }


            }
            else
            {
                CheckOwnerAlive();
                yield return Timing.WaitForSeconds(5f);
            }
        }

        yield return 0f;
    }

    /// <summary>
    /// dir 1 means the target lies to the left, which maps to shoot direction 0. Online, the bullet
    /// is spawned locally and an RPC asks every other client to spawn its own copy from the same
    /// ammo id and position.
    /// </summary>
    private void DoRangeAttack()
    {
        target = FindTarget();
        if (target != null)
        {

            SetDirection();

            if (PhotonNetwork.offlineMode)
            {
                GameObject item = FastPoolManager.GetPool(unit.rangeAttack.id, unit.rangeAttack.prefab).FastInstantiate();
                item.GetComponent<Ammo>().Shoot(dir == 1 ? 0 : 1, myTransform.position, 0);
            }
            else
            {
                RpcFireBullet(unit.rangeAttack.id, dir == 1, myTransform.position, 0);
                photonView.RPC("RpcFireBullet", PhotonTargets.Others, unit.rangeAttack.id, dir == 1, myTransform.position, 0);
            }
        }
    }

    /// <summary>
    /// Resolves the ammo asset by id from the item list, so each client takes the bullet from its
    /// own pool.
    /// </summary>
    [PunRPC]
    void RpcFireBullet(int ammoId, bool left, Vector3 pos, int extraDmg)
    {
        ItemAsset ammo = GameController.instance.itemList.Item(ammoId);
        GameObject item = FastPoolManager.GetPool(ammo.id, ammo.prefab).FastInstantiate();
        item.GetComponent<Ammo>().Shoot(left ? 0 : 1, pos, extraDmg);
    }

    /// <summary>
    /// A melee hit needs a target, no recent hit taken (canAttack) and a living target unit; in
    /// both modes, RpcAttack(-1) runs only on this client.
    /// </summary>
    private void DoAttack()
    {
        target = FindTarget();
        if (target != null)
        {
            if (canAttack)
            {
                if (targetUnit.alive)
                {

                    SetDirection();

                    anim.SetTrigger(Definitions.anim_Attack);

                    if (PhotonNetwork.offlineMode)
                    {
                        RpcAttack(-1);
                    }
                    else
                    {
                        RpcAttack(-1);
                    }
                }
            }

        }
    }

    /// <summary>
    /// All three support behaviours pass the pet's unit.maxHp as the amount added to the local
    /// player.
    /// </summary>
    private void DoHeal()
    {
        GameController.instance.player.AddHP(unit.maxHp);
    }

    private void DoHealMP()
    {
        GameController.instance.player.AddMP(unit.maxHp);
    }

    private void DoStamina()
    {
        GameController.instance.player.AddStamina(unit.maxHp);
    }

    /// <summary>
    /// Called from _Alive when MineToRun is false; online, an owned pet whose owner no longer
    /// appears in the network manager is removed.
    /// </summary>
    private void CheckOwnerAlive()
    {
        if (!offline && photonView.isMine && ownerId != -1)
        {
            if (GameController.instance.networkManager.FindPlayer(ownerId) == null)
            {
                Remove();
            }
        }
    }

    /// <summary>
    /// Started by TakeDamage; overlapping hits each start their own timer, and the first one to
    /// finish sets canAttack back to true.
    /// </summary>
    protected IEnumerator<float> _AttackDelayed()
    {
        canAttack = false;
        yield return Timing.WaitForSeconds(unit.attackDelayOnHit);
        canAttack = true;
    }

    #endregion

    #region MOVE

    /// <summary>
    /// Faces the target: dir 1 and animator Direction 0 when the pet is to the right of it,
    /// otherwise dir -1 and Direction 1, including when x is equal. Needs targetTransform to be
    /// set.
    /// </summary>
    protected void SetDirection()
    {
        if (myTransform.position.x > targetTransform.position.x)
        {
            dir = 1;
            anim.SetFloat(Definitions.anim_Direction, 0);
        }
        else
        {
            dir = -1;
            anim.SetFloat(Definitions.anim_Direction, 1);
        }
    }

    /// <summary>
    /// Same mapping as SetDirection, measured against the player's position.
    /// </summary>
    protected void SetFollowDirection()
    {
        if (myTransform.position.x > playerObjectController.Position.x)
        {
            dir = 1;
            anim.SetFloat(Definitions.anim_Direction, 0);
        }
        else
        {
            dir = -1;
            anim.SetFloat(Definitions.anim_Direction, 1);
        }
    }

    /// <summary>
    /// Blocks further jumps for 0.25 seconds through _JumpDelay.
    /// </summary>
    public void Jump()
    {
        if (alive)
        {
            rigid.AddForce(unit.jumpForce);
            canJump = false;
            Timing.RunCoroutine(_JumpDelay(), gameObject.GetInstanceID().ToString());
        }
    }

    protected Vector2 DirVector
    {
        get { return (targetTransform.position - myTransform.position).normalized; }
    }

    /// <summary>
    /// Runs every 0.1 seconds while MineToRun holds. Beyond RANGE the pet teleports after a
    /// 2-second pause; between 1 unit and RANGE it pushes toward the player; within 1 unit it
    /// applies no force.
    /// </summary>
    protected virtual IEnumerator<float> _Move()
    {
        while (alive && GameController.instance.Playing)
        {
            if (MineToRun)
            {
                yield return Timing.WaitForSeconds(0.1f);

                if (playerObjectController != null)
                {
                    float distance = Vector2.Distance(myTransform.position, playerObjectController.Position);
                    if (distance > RANGE)
                    {
                        yield return Timing.WaitForSeconds(2f);

                        myTransform.position = playerObjectController.Position;
                    } 
                    else
                    {
                        if (distance > 1f)
                        {
                            if (!anim.GetBool(Definitions.anim_Move))
                            {
                                anim.SetBool(Definitions.anim_Move, true);
                            }

                            SetFollowDirection();

                            if (unit.air)
                            {
                                // Flying pets push straight toward the player.
                                rigid.AddForce((playerObjectController.Position - myTransform.position).normalized * unit.moveSpeed);
                            }
                            else
                            {
                                // Walking pets push horizontally: dir 1 (player to the left) gives
                                // a leftward force and dir -1 a rightward one, so moveSpeed 5 with
                                // dir -1 gives (5, 0).
                                rigid.AddForce(Vector2.left * unit.moveSpeed * dir);

                                if (canJump)
                                {
                                    // Jumps only when the player is more than one unit above,
                                    // after waiting one frame.
                                    if (playerObjectController.Position.y > myTransform.position.y + 1f)
                                    {
                                        yield return 0f;
                                        Jump();
                                    }
                                }
                            }

                            // Caps the current speed at unit.maxVelocity.
                            rigid.velocity = Vector2.ClampMagnitude(rigid.velocity, unit.maxVelocity);
                        }
                        
                    }   
                }
                

               
            }
            else
            {
                yield return Timing.WaitForSeconds(5f);
            }


        }

        yield return 0f;
    }

    protected virtual IEnumerator<float> _JumpDelay()
    {
        yield return Timing.WaitForSeconds(0.25f);
        canJump = true;
    }

    #endregion

    #region MISC
    private List<PlayerController> collision = new List<PlayerController>();
    private bool canJump = true;
    /// <summary>
    /// Facing sign used by movement and shooting: 1 when the reference point lies to the left, -1
    /// otherwise. It starts at -1.
    /// </summary>
    private float dir = -1f;

    /// <summary>
    /// Runs on every client: each stores its own local player, registers the pet with that player
    /// only when the ids match, and records ownerId.
    /// </summary>
    [PunRPC]
    public void RpcSetPet(int playerId)
    {
        playerObjectController = GameController.instance.player;

        if (playerObjectController.NetID == playerId)
        {
            playerObjectController.SetPet(this);
        }

        ownerId = playerId;
    }

    /// <summary>
    /// Clearing alive makes both loops exit at their next check. The pet then stops moving, spawns
    /// the death effect from pool unit.deathId, and fades its sprite over 0.5 seconds before
    /// Remove.
    /// </summary>
    [PunRPC]
    protected void Die()
    {
        alive = false;

        DeathSound();

        rigid.velocity = Vector2.zero;

        GameObject pFx = FastPoolManager.GetPool((int)unit.deathId).FastInstantiate();
        pFx.transform.position = myTransform.position;

        sprite.DOFade(0, 0.5f).OnComplete(Remove);
    }

    /// <summary>
    /// Offline, the object goes back to its item asset's pool; online, only the owning client
    /// destroys it through Photon, which removes it for everyone.
    /// </summary>
    public override void Remove()
    {
        alive = false;

        if (PhotonNetwork.offlineMode)
        {
            FastPoolManager.GetPool(itemAsset.id, itemAsset.prefab).FastDestroy(gameObject);
        } 
        else
        {
            if (photonView.isMine)
                PhotonNetwork.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Stops the tagged coroutines and any sprite tweens whenever the object is disabled.
    /// </summary>
    void OnDisable()
    {
        KillCo();
        sprite.DOKill();
    }

    /// <summary>
    /// Stops every coroutine started with this component's instance id as its tag.
    /// </summary>
    public override void KillCo()
    {
        Timing.KillCoroutines(GetInstanceID().ToString());
    }

    #endregion

}
