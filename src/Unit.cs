/*
 * Base class for game units. Awake caches the transform, the Animator and SpriteRenderer on the
 * first child, and the root's Rigidbody2D, PhotonView and Collider2D, then calls the Setup hook.
 * Subclasses override the virtual hooks for init, damage, attack and coroutine cleanup; the base
 * versions do nothing, and both TakeDamage overloads report the unit as alive.
 */
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;
using UnityEngine;

public class Unit : MonoBehaviour
{
    //unit data
    public UnitAsset unit;

    //current hp
    public int hp;

    //state
    public bool alive;

    //avoid GetComponent calls to PhotonView
    public PhotonView photonView;

    protected Transform myTransform;
    protected Animator anim;
    protected SpriteRenderer sprite;
    protected Collider2D collider;
    protected Rigidbody2D rigid;

    #region UNITY

    void Awake()
    {
        myTransform = transform;
        // Requires at least one child, which must hold the Animator and SpriteRenderer.
        anim = myTransform.GetChild(0).GetComponent<Animator>();
        sprite = myTransform.GetChild(0).GetComponent<SpriteRenderer>();
        rigid = GetComponent<Rigidbody2D>();
        photonView = GetComponent<PhotonView>();
        collider = GetComponent<Collider2D>();
        Setup();
    }

    protected virtual void Setup()
    {
    }

    #endregion

    #region PUBLIC

    public virtual void Init(Vector2 pos)
    {
    }

    public virtual bool TakeDamage(int damage, float knockbackMultiplier)
    {
        return true;
    }

    public virtual bool TakeDamage(int damage, float knockbackMultiplier, bool range)
    {
        return true;
    }

    public virtual void Attack()
    {
    }

    /// <summary>
    /// Stops coroutines first, then returns the object to the pool keyed by unit.id.
    /// </summary>
    public virtual void Remove()
    {
        KillCo();
        FastPoolManager.GetPool(unit.id, unit.prefab).FastDestroy(gameObject);
    }

    /// <summary>
    /// Network counterpart of Remove: Photon destroys the object instead of pooling it.
    /// </summary>
    public void RemoveNetwork()
    {
        KillCo();
        PhotonNetwork.Destroy(gameObject);
    }

    #endregion

    #region PRIVATE

    protected void DamageText(int damage)
    {
        GameObject dText = FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastInstantiate();
        dText.GetComponent<DamageText>().SetDamage(damage, null, false, myTransform.position);
    }

    /// <summary>
    /// Sfx.None means silent, so nothing is played.
    /// </summary>
    protected void HitSound()
    {
        if (unit.hitSound != Sfx.None)
        {
            GameController.instance.sound.PlaySfx(unit.hitSound);
        }
    }

    protected void DeathSound()
    {
        if (unit.deathSound != Sfx.None)
        {
            GameController.instance.sound.PlaySfx(unit.deathSound);
        }
    }

    public virtual void KillCo()
    {
    }

    #endregion


    public virtual void HostRestart()
    {
    }

    #region PROP

    public Vector3 LocalPosition
    {
        get { return myTransform.localPosition; }
    }

    public Transform Transform
    {
        get { return myTransform; }
    }

    #endregion

    #region MISC

    public void Flash()
    {
        // Tagged with the instance id, so a subclass KillCo that uses that tag also stops it;
        // CancelWith ties it to this gameObject.
        Timing.RunCoroutine(_Flash().CancelWith(gameObject), GetInstanceID().ToString());
    }

    /// <summary>
    /// Blinks the sprite off and on twice, 0.03 seconds per step (about 0.12 seconds in all), and
    /// ends visible.
    /// </summary>
    protected IEnumerator<float> _Flash()
    {
        yield return Timing.WaitForSeconds(0.03f);
        sprite.enabled = false;
        yield return Timing.WaitForSeconds(0.03f);
        sprite.enabled = true;
        yield return Timing.WaitForSeconds(0.03f);
        sprite.enabled = false;
        yield return Timing.WaitForSeconds(0.03f);
        sprite.enabled = true;
    }

    #endregion

}
