using UnityEngine;

/// <summary>
/// Base of every interactive world object (drops, chests, resources, traps, portals, machines). It
/// caches its parts in Awake and then runs Setup; the player's weapon reaches it through Interact
/// (with the held item), TakeHit (with the hit's damage) and Harvest (with the held tool).
/// </summary>
public class Objects : MonoBehaviour
{
    /// <summary>The item this object stands for (the drop's item, the trap, the resource node).</summary>
    public ItemAsset itemAsset;
    public bool alive = true;
    /// <summary>Facing set when the object is placed; saved with survival traps.</summary>
    [System.NonSerialized]
    public bool left;
    /// <summary>Id under which the master and the other clients know a zone's node (see Zone.networkObjects).</summary>
    [System.NonSerialized]
    public int networkObjectId;

    protected Transform myTransform;
    protected Collider2D collider;
    protected SpriteRenderer sprite;
    protected Transform spriteTransform;
    protected PhotonView photonView;
    protected bool inited;

    void Awake()
    {
        myTransform = transform;
        collider = GetComponent<Collider2D>();
        photonView = GetComponent<PhotonView>();
        // The sprite sits on the object itself or on a child, which is the part that shakes.
        sprite = GetComponentInChildren<SpriteRenderer>();
        spriteTransform = sprite != null ? sprite.transform : myTransform;
        networkObjectId = GetInstanceID();
        // Runs after the references are cached, so overrides can use them.
        Setup();
    }

    protected virtual void Setup()
    {
    }

    /// <summary>The player used the held item (null for an empty hand) on this object.</summary>
    public virtual void Interact(ItemAsset item)
    {
    }

    /// <summary>A weapon hit; the default object takes no hits.</summary>
    public virtual bool TakeHit(int dmg)
    {
        return false;
    }

    /// <summary>A tool hit; only harvestable objects answer true.</summary>
    public virtual bool Harvest(ItemAsset item)
    {
        return false;
    }

    /// <summary>Damage applied on this client, locally or as relayed by the zone.</summary>
    public virtual void RPCTakeDamage(int dmg)
    {
    }

    /// <summary>
    /// Pooled objects go back to their item's pool; networked ones (instantiated with data) are
    /// destroyed by the master only, as the network removes them everywhere.
    /// </summary>
    public virtual void Remove()
    {
        alive = false;
        if (!PhotonNetwork.offlineMode && photonView != null && photonView.instantiationData != null)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
        {
            FastPoolManager.GetPool(itemAsset.id, itemAsset.prefab).FastDestroy(gameObject);
        }
    }

    public bool Left()
    {
        return left;
    }

    public Vector3 Position
    {
        get { return myTransform.position; }
    }
}
