/*
 * Pet choice for character creation. It adds no members to CharacterCreateAsset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterCreate_Pet", menuName = "Items/CharacterCreate_Pet")]
public class PetAsset : CharacterCreateAsset {
}
