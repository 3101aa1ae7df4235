using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

/// <summary>
/// The player's hitbox in front of the hand, holding the item in hand. A swing opens the trigger
/// for a moment; whatever it touches then is hit once: an enemy takes the held weapon's damage, an
/// NPC talks, a world object gets the held item (Interact), the hit (TakeHit) and the tool
/// (Harvest), a dead teammate's resurrect marker revives the teammate, and an interactable trap
/// gets the held item only.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class WeaponTrigger : MonoBehaviour
{
    /// <summary>The owner, whose facing the hitbox follows.</summary>
    [SerializeField]
    PlayerController player;

    const float kSwingTime = 0.15f;

    ItemAsset weapon;
    Transform myTransform;
    Collider2D collider;
    BoxCollider2D box;
    float handX;
    Vector2 handOffset;
    Vector2 handSize;
    Vector2 boxOffset;

    void Awake()
    {
        myTransform = transform;
        gameObject.layer = Definitions.kWeaponLayer;
        collider = GetComponent<Collider2D>();
        box = collider as BoxCollider2D;
        // The hitbox is laid out facing right.
        handX = myTransform.localPosition.x < 0 ? -myTransform.localPosition.x : myTransform.localPosition.x;
        if (box != null)
        {
            handOffset = boxOffset = box.offset;
            handSize = box.size;
        }
        collider.isTrigger = true;
        collider.enabled = false;
    }

    void OnDisable()
    {
        Timing.KillCoroutines(SwingTag);
        collider.enabled = false;
    }

    public ItemAsset Weapon
    {
        get { return weapon; }
        set { weapon = value; }
    }

    /// <summary>Holds the item (null: empty hand); a weapon with its own hitbox size reshapes the box.</summary>
    public void Equip(ItemAsset item)
    {
        weapon = item;
        if (box != null)
        {
            bool ownBox = item != null && item.colliderSize != Vector2.zero;
            box.size = ownBox ? item.colliderSize : handSize;
            boxOffset = ownBox ? item.colliderPos : handOffset;
        }
        Direction();
    }

    /// <summary>Puts the hitbox on the side the player faces.</summary>
    public void Direction()
    {
        bool left = player != null && player.Left;
        Vector3 pos = myTransform.localPosition;
        pos.x = left ? -handX : handX;
        myTransform.localPosition = pos;
        if (box != null)
        {
            Vector2 offset = boxOffset;
            offset.x = left ? -boxOffset.x : boxOffset.x;
            box.offset = offset;
        }
    }

    /// <summary>The local player swings: the hitbox is open for a short moment.</summary>
    public void Swing()
    {
        if (weapon != null)
        {
            GameController.instance.sound.PlaySfx(weapon.swingSound);
        }
        Timing.KillCoroutines(SwingTag);
        collider.enabled = true;
        Timing.RunCoroutine(_Close(), SwingTag);
    }

    IEnumerator<float> _Close()
    {
        yield return Timing.WaitForSeconds(kSwingTime);
        collider.enabled = false;
    }

    string SwingTag
    {
        get { return "swing" + GetInstanceID(); }
    }

    /// <summary>The held weapon's attack; an empty hand or a non-weapon item hits for at least 1.</summary>
    int Damage
    {
        get
        {
            int damage = weapon == null ? 1 : weapon.MeleeAttack;
            return damage < 1 ? 1 : damage;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        int layer = col.gameObject.layer;
        if (layer == Definitions.kEnemyLayer)
        {
            Unit unit = col.GetComponent<Unit>();
            if (unit != null)
            {
                unit.TakeDamage(Damage, weapon == null ? 0f : weapon.knockbackMultiplier, false);
            }
        }
        else if (layer == Definitions.kNPCLayer)
        {
            Npc npc = col.GetComponent<Npc>();
            if (npc != null)
            {
                npc.Talk();
            }
        }
        else if (layer == Definitions.kInteractableLayer)
        {
            Objects obj = col.GetComponent<Objects>();
            if (obj != null)
            {
                obj.Interact(weapon);
                obj.TakeHit(Damage);
                obj.Harvest(weapon);
            }
            else
            {
                // A dead teammate's resurrect marker: the hit brings the teammate back.
                Transform body = col.transform.parent;
                PlayerController mate = body == null ? null : body.GetComponent<PlayerController>();
                if (mate != null && mate.dead)
                {
                    mate.Resurrect();
                }
            }
        }
        else if (layer == Definitions.kTrapInteractable)
        {
            Objects obj = col.GetComponent<Objects>();
            if (obj != null)
            {
                obj.Interact(weapon);
            }
        }
    }
}
