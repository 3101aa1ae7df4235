/// <summary>
/// Kind of an item, and the kind an equipment slot accepts. A slot's type is both compared with the
/// item's type (UI_EquipementSlot.CanEquip) and switched on by its plural name
/// (PlayerController.EquipItem), so each plural name is the same value as the item type it holds.
/// Null (0, the default of an unset slot) accepts nothing.
/// </summary>
public enum ItemType
{
    Null,
    Weapon,
    Shield,
    Hat,
    Body,
    Ring,
    Axe,
    PickAxe,
    Food,
    ComboBook,
    Pet,
    Egg,
    Scroll,
    TreasureChest,
    Traps,
    characterCard,
    Unarmed,

    Weapons = Weapon,
    Hats = Hat,
    Armor = Body,
    Rings = Ring
}
