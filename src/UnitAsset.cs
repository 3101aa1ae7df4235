/*
 * Defines one unit: health, movement, attack, jumping, knockback, sounds and loot. When enabled it
 * builds an rds loot table from drops, weighted by each item's DropChance. It also gets a
 * generated id while its id is still 0.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "UnitAsset", menuName = "Items/Unit")]
public class UnitAsset : ScriptableObject {
    public int id=0;
    [Header("Also used to determine pet healing rate")]
    public int maxHp;
    [Header("This is the force value - 40 is standard")]
    public int moveSpeed;
    public float maxVelocity;
    
    [Header("Recheck for target frequency")]
    public float recheckTarget;
    public int damage;    
    [Header("Range attack uses Witch Script, will also use ammo damage")]
    public ItemAsset rangeAttack;
    [Header("Smaller value = faster")]
    public float attackSpeed;
    public bool wallPasser;
    public bool air;
    public bool canBeAttacked;
    public bool canAttack;
    public bool canWander;
    public bool canTeleport;
    public float attackDelayOnHit;
    [Header("Status such as poison")]
    public UnitStatus specialSkill;
    [Header("Not used atm")]
    public int level;
    public int defense;
    public float sightRange;
    public bool canJump = false;
    [Header("Not used atm")]
    public bool stopAtEdge;
    public bool knockBackOnHit;    
    /// <summary>
    /// The default knockback forces mirror each other on x and share the same upward y.
    /// </summary>
    public Vector2 knockBackForce_Left = new Vector2(-100, 200);
    public Vector2 knockBackForce_Right = new Vector2(100, 200);
    public Vector2 jumpForce = new Vector2(0, 350);    
    public float rangeAttackDistance = 5f;    
    public LayerMask seekingLayer;    
    public GameObject prefab;
    public DeathEffect deathId;
    public Sfx hitSound;
    public Sfx deathSound;
    public float rarity = 0;
    public bool unqiueSpawn=false;
    public float jumpDelay = 4;
    [Header("Normal enemy should be around 2.5, Boss should be like 10?")]
    public float jumpDistanceCheck = 2.5f;
    public int minLoot;
    public int maxLoot;
    public ItemAsset[] drops;
    public ItemAsset alwaysDrop;
    public bool localDropOnly;
    /// <summary>
    /// Built in OnEnable unless already set. Each RDSItem takes the item's index in drops and the
    /// item itself.
    /// </summary>
    public rds.RDSTable lootTable;
    // Use this for initialization
    void OnEnable()
    {
        // A null drops array leaves the table unset. An existing table is never rebuilt, so
        // entries are not added twice.
        if (lootTable == null && drops != null)
        {
            lootTable = new rds.RDSTable();
            for (int i = 0; i < drops.Length; i++)
            {
                // An item with chance 0 uses its rarity enum as its weight; one with chance 30
                // uses 30.
                lootTable.AddEntry(new RDSItem(i, drops[i]), drops[i].DropChance, drops[i].unique);
            }
        }
    }

    void Awake()
    {
        // Awake and GenerateID both test for 0, so an id that is already set is never replaced.
        if (id == 0)
        {
            GenerateID();
        }
    }

    public void GenerateID()
    {
        if (id == 0)
        {
            id = (int) (Helpers.GetTimeStamp() - 1.4698e+09);
        }
    }

}
