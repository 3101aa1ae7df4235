using UnityEngine;

public class WorkStationTrap : Trap {
    public CraftingRecipeList recipes;

    /// <summary>
    /// Opens the bench recipes when the hand is empty or holds a tool; any other held item does
    /// nothing.
    /// </summary>
    public override void Interact(ItemAsset item) {
        if (item == null || item.Tool) { //no item in hand or the right item
            GameController.instance.hud.ShowWorkBenchCrafting(recipes);
        }
    }
}
