/*
 * Extends ReceipesAsset with an ordered list of growth stages, each pairing a sprite with a wait
 * time.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "PlantRecipeAsset", menuName = "Items/PlantRecipeAsset")]
public class PlantRecipeAsset : ReceipesAsset
{
    public PlantStage[] plantStages;

    [System.Serializable]
    public struct PlantStage
    {
        public Sprite stage;
        public int time; //in seconds before plant grows
    }
}
