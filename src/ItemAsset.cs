/*
 * Defines one item type as an editable asset, with groups of fields for food, resources, tools,
 * equipment, weapons, ammo, rings, traps, books, eggs and character unlocks. Get-only properties
 * derive values from these fields: type checks, sprite and weapon-speed fallbacks, summed attack
 * values, crit chance, loot weights and translated text. DropAssetList and UnitAsset read
 * DropChance, ChestChance and unique when they build their loot tables.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ItemAsset", menuName = "Items/Item", order = 2)]
public class ItemAsset : ScriptableObject {
	#region Variables
	/// <summary>
	/// Zero means unassigned: GenerateID fills the id only then, and ItemAssetList.Item(int) treats
	/// id 0 as no item.
	/// </summary>
	public int id;
	public Sprite sprite;
    [Header("0-Arm, 1-Leg")]
    public Sprite[] armorSprites;
    public Sprite[] spriteVariants;
    public ItemType type;
    [Header("Must Assign if can be picked up")]
    public GameObject prefab;
    public string title;
    public string desc;
    public int stackSize = 99;

    public bool stackable = false;
    public bool placeable = false;
    public bool discardable = false;
    [Header("If provided, it will only be placeable on the tile")]
    public string tileMapTile=string.Empty;
    public bool canTrade = false;
    [Header("Drop Chance")]
    public Chance rarity = Chance.Junk_2000;
    /// <summary>
    /// A positive value here replaces both rarity and chestRarity as the loot weight.
    /// </summary>
    public int chance = 0;

    public int maxQuantity = 1;

    /// <summary>
    /// Trading
    /// </summary>
    [Header("Trading")]
    public int sellPrice;
    public int buyPrice;
    public bool sellable;
    public int gemPrice;

    [Header("Only use tokens for now, if need others then need to modifiy shopcontroller to show different message")]
    public ItemAsset tradeAsset;

    public Sfx usedSound;
    public bool unique=false;
    public Sfx lootSound=Sfx.loot;
    [Header("Food")]
    public int energy ;
    public int hp;
    public bool giveStatus;
    public bool removeStatus;
    public UnitStatus statusEffect;
    public float statusEffectDuration;
    [Header("Resource Property")]
    public int minDrop;
    public int maxDrop;
    public int maxhp;
    public Sfx hitSound;
    public Sfx deadSound;
    public DropAssetList drops;
    public Chance chestRarity = Chance.Common_1000;

    public bool allowWeaponDamage = false;
    public bool canShake = false;
    public bool canFlip = false;
    public int minLevelReq = 0;

    public ItemType toolType;

    [Header("Tool Properties")]
    public int toolLevel;
    public int toolDamage;

    /// <summary>
    /// Equipments
    /// </summary>
    [Header("Equipable Properties")]
    public Vector2 transPos = Vector2.zero;
    public Vector2 colliderPos = Vector2.zero;
    public Vector2 colliderSize = Vector2.zero;
    public int extraHP;
    public int extraAtk;
    public int extraMP;
    public int extraStam;
    public int extraMagicAtk;
    public int extraDef;

    [Header("Weapon Properties")]
    public int minDamage;
    public int maxDamage;
    public float knockbackMultiplier;
    /// <summary>
    /// Read through WeaponSpeed, which turns 0 into 0.5 and leaves other values unchanged.
    /// </summary>
    public float weaponSpeed=0.45f;
    public float weaponCrit;
    public Sfx swingSound;
    public ItemAsset ammo;
    public int mpUse=0;
    public bool magic;
    public ReceipesAsset[] upgradePath;
    public Magic castMagic;
    [Header("required to use")]
    public ItemAsset ammoLookup;
    [Header("Ammo Properties")]
    public float yBuffer=0; //distance from the player
    public float lifeTime=0; //amount of time the ammo can last
    public float ammoSpeed;

    [Header("Ring Properties")]
    public ItemProperty[] ringProperties;

    public float interval;

    [Header("Trap Properties")]
    public int trapDmg;
    public int trapHP;
    public float trapLifeTime;
    public float trapAttackInterval;
    public int trapLifePerUse; //how much life does traps lose per use
    public DeathEffect deathEffect;
    public ItemAsset trapInteractItem;


    [Header("Book Property")]
    public CombineTier bookTier;

    [Header("Egg/Plant Property")]
    public DropAssetList hatchList;

    [Header("Character Unlock")]
    public CharacterRaceAsset character;
    #endregion


    #region Properties
    /// <summary>
    /// Keeps any nonzero id. Otherwise takes Helpers.GetTimeStamp(), subtracts a fixed offset and
    /// truncates the result to int.
    /// </summary>
    public void GenerateID()
    {
        if (id == 0)
        {
            id = (int)(Helpers.GetTimeStamp() - 1.4698e+09);
        }
    }

    /// <summary>
    /// Picks a random variant only when there are at least two. With zero or one variant the base
    /// sprite comes back, and three variants give index 0, 1 or 2.
    /// </summary>
    public Sprite RandomSprite
    {
        get
        {
            if (spriteVariants.Length > 1)
            {
                return spriteVariants[Random.Range(0, spriteVariants.Length)];
            }
            return sprite;
        }
    }

    /// <summary>
    /// Falls back to the base sprite when the variant array is null or too short. With two
    /// variants, index 2 returns sprite.
    /// </summary>
    public Sprite SpriteAtIndex(int i)
    {
        return spriteVariants != null && spriteVariants.Length > i ? spriteVariants[i] : sprite;
    }

    /// <summary>
    /// Needs at least two entries in armorSprites, otherwise the index throws.
    /// </summary>
    public Sprite LegSprite
    {
        get { return armorSprites[1]; }
    }

    public Sprite ArmSprite
    {
        get { return armorSprites[0]; }
    }

    /// <summary>
    /// Only axes and pickaxes count. toolType and toolLevel are not read here.
    /// </summary>
    public bool Tool
    {
        get { return type == ItemType.Axe || type == ItemType.PickAxe; }
    }

    /// <summary>
    /// Rings are not included, so a ring fails this check even though it has its own Ring property.
    /// </summary>
    public bool Equipment
    {
        get { return Weapon || Body || Hat || Shield; }
    }

    public bool Weapon
    {
        get { return type == ItemType.Weapon; }
    }

    public bool Body
    {
        get { return type == ItemType.Body; }
    }

    public bool Ring
    {
        get { return type == ItemType.Ring; }
    }

    public bool Hat
    {
        get { return type == ItemType.Hat; }
    }

    public bool Shield
    {
        get { return type == ItemType.Shield; }
    }

    public bool Food
    {
        get { return type == ItemType.Food; }
    }

    public bool ComboBook
    {
        get { return type == ItemType.ComboBook; }
    }

    public bool Pet
    {
        get { return type == ItemType.Pet; }
    }

    public bool Egg
    {
        get { return type == ItemType.Egg; }
    }

    public bool Scroll
    {
        get { return type == ItemType.Scroll; }
    }

    public bool TreasureChest
    {
        get { return type == ItemType.TreasureChest; }
    }

    public bool Trap
    {
        get { return type == ItemType.Traps; }
    }

    public float WeaponSpeed
    {
        get
        {
            return weaponSpeed == 0 ? 0.5f : weaponSpeed;
        }
    }

    private string NumberVal(int num)
    {
        return num < 0 ? num.ToString() : "+" + num;
    }


    /// <summary>
    /// Reports minDamage only. maxDamage is not part of this value.
    /// </summary>
    public int Damage
    {
        get
        {
            return minDamage;
        }
    }

    public int Def
    {
        get
        {
            return extraDef;
        }
    }

    /// <summary>
    /// Property used for when Equipment is equipped
    /// </summary>
    public int MeleeAttack
    {
        // Adds the bonus to the weapon base: extraAtk 3 with minDamage 5 gives 8. MagicAttack adds
        // extraMagicAtk to the same minDamage.
        get { return extraAtk + minDamage; }
    }

    public int MagicAttack
    {
        get { return extraMagicAtk + minDamage; }
    }

    public int HP
    {
        get { return extraHP; }
    }

    /// <summary>
    /// Weapons return weaponCrit before any ring check. A ring holding CriticalChance gives a fixed
    /// 5, and everything else gives 0.
    /// </summary>
    public float Crit
    {
        get
        {
            if (Weapon) return weaponCrit;
            if (Ring && ContainsItemProperty(ItemProperty.CriticalChance))
            {
                return 5f;
            }
            return 0;
        }
    }

    /// <summary>
    /// A positive chance overrides the enum: chance 30 gives 30, while chance 0 gives the integer
    /// value of chestRarity. DropChance applies the same rule to rarity.
    /// </summary>
    public int ChestChance
    {
        get { return chance > 0 ? chance : (int)chestRarity; }
    }
    public int DropChance
    {
        get { return chance > 0 ? chance : (int)rarity; }
    }

    /// <summary>
    /// The integer Random.Range excludes its top, so maxQuantity 3 yields 1, 2 or 3, and
    /// maxQuantity 1 always yields 1.
    /// </summary>
    public int Quantity
    {
        get { return Random.Range(1, maxQuantity + 1); }
    }

    /// <summary>
    /// Linear scan that stops at the first equal entry. An empty array gives false.
    /// </summary>
    public bool ContainsItemProperty(ItemProperty prop)
    {
        for (int i = 0; i < ringProperties.Length; i++)
        {
            if (ringProperties[i] == prop)
            {
                return true;
            }
        }
        return false;
    }

    private string RingString
    {
        get
        {
            string text = string.Empty;
            return text;
        }
    }


    /// <summary>
    /// Translated on every read through GameController.instance.lang, so the game controller must
    /// exist. The raw title is the lookup key.
    /// </summary>
    public string Title { get { return GameController.instance.lang.Translate(title); } }
    public string Desc { get { return GameController.instance.lang.Translate(desc); } }
    #endregion
}
