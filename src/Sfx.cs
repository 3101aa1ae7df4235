/// <summary>
/// Sound effects. SoundController plays soundNode's child at index (int)sfx, so the order here is
/// the order of the sound node's children; None (0, the default of an unset field) plays nothing.
/// </summary>
public enum Sfx
{
    None,
    click,
    takeDamage,
    gameover,
    resurrect,
    emote,
    loot,
    gem,
    sell,
    craft,
    furnace,
    combineSlot,
    combining,
    combineSuccess,
    combineFail,
    dialog,
    camera,
    explode,
    mineStone,
    missiles,
    portalOpen,
    bossEnd,
    spinner,
    spinDone,
    gameoverReward
}
