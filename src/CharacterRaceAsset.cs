/*
 * Stores one selectable race for character creation: body-part sprites, starting gear, base stats
 * and preview placement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterCreate_Race", menuName = "Items/CharacterCreate_Race")]
public class CharacterRaceAsset : CharacterCreateAsset {
	public Sprite headSprite;
    public Sprite hairSprite;
    public Sprite faceSprite;
    public Sprite bodySprite;
    public Sprite armSprite;
    public Sprite legSprite;
    public ItemAsset startingWeapon;
    public ItemAsset[] startingItems;
    public int numberOfStartingItems;
    public int gemValue;
    public Vector2 uiHairPos;
    public Vector2 uiHairSize;
    public Vector2 uiWeapPos;
    public Vector2 uiWeapSize;

    public int baseHP;
    public int baseMP;
    public int baseStamina;

    /// <summary>
    /// The integer Random.Range excludes its top, so three items give index 0, 1 or 2. An empty
    /// array throws.
    /// </summary>
    public ItemAsset RandomStartingItem
    {
        get { return startingItems[Random.Range(0, startingItems.Length)]; }
    }
	 

    
}
