/*
 * Describes one zone: its display data, arena and survival flags, death-handling flags, teleport
 * cost, entry sound, and the item and owning npc tied to entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ZoneAsset", menuName = "Items/ZoneAsset")]
public class ZoneAsset : ScriptableObject
{
    public int zoneId;
    public Sprite zoneImage;
    public string zoneTitle;
    public string desc;
    public bool arena;
    public bool survival;
    public bool townOnDeath;
    public bool canResurrect;
    public bool saveOnDeath;
    [Header("Close teleporter on use?")]
    public bool closeOnUse;
    public int cost;
    public ItemAsset costAsset;
    public Sprite portalSprite;
    public Sfx enterSound;
    [Header("Check for selected item, if not blocked by npc")]
    public ItemAsset itemRequired;
    public Npc npcOwner;
    public bool EighItemsMax;
    public bool OneItemMax;

}
