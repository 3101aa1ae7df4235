/*
 * Checks data rules without building a scene: Definitions' formatted price and stat strings,
 * lookups in the loaded item list, and index lookups in the weapons recipe list. The tests that
 * load assets call EngineLoop.Reset first, as GameTest.Start does before building.
 */
using UnityEngine;
using Xunit;

/// <summary>The first rules that compiled with the stand-ins: Definitions' price and stat strings, the
/// item list's lookups and the recipe list's index rules, on the game's data.</summary>
public class DataRulesTests
{
    [Fact]
    public void PriceAndStatStringsShowTheIconAndADashForNothing()
    {
        Assert.Equal("50<sprite=6>", Definitions.GemPrice(50));
        Assert.Equal("<sprite=0>4", Definitions.AtkStr(4));
        // A stat of zero or below shows a dash after its icon, so 0 and -2 both give "-".
        Assert.Equal("<sprite=7>-", Definitions.DefStr(0));
        Assert.Equal("<sprite=3>-", Definitions.HpStr(-2));
        Assert.Equal(" <color=green>(+35)</color>", Definitions.AdditionalSuccess(35));
    }

    [Fact]
    public void TheItemListFindsItemsByIdOrAssetAndNothingForIdZero()
    {
        EngineLoop.Reset();
        var list = AssetLoader.Load<ItemAssetList>("itemList");
        ItemAsset apple = AssetLoader.Load<ItemAsset>("apple");
        Assert.Same(apple, list.Item(apple.id));
        Assert.Equal("apple", list.Title(apple.id));
        // Id 0 and an item asset that is not in the list both give null, and an unknown id gives
        // an empty title.
        Assert.Null(list.Item(0));
        Assert.Null(list.Item(ScriptableObject.CreateInstance<ItemAsset>()));
        Assert.Equal(string.Empty, list.Title(-5));
    }

    [Fact]
    public void TheRecipeListFindsAProductsRecipeAndRefusesAnIndexPastItsEnd()
    {
        EngineLoop.Reset();
        var list = AssetLoader.Load<CraftingRecipeList>("weapons");
        int index = list.FindReceipeIndex(AssetLoader.Load<ItemAsset>("ironSword").id);
        Assert.Same(AssetLoader.Load<ItemAsset>("ironSword"), list.GetReceipe(index).productAsset);
        // An item that no recipe produces gives index -1.
        Assert.Equal(-1, list.FindReceipeIndex(AssetLoader.Load<ItemAsset>("apple").id));
        // An index equal to the recipe count is past the end and throws
        // UnassignedReferenceException instead of returning null.
        Assert.Throws<UnassignedReferenceException>(() => list.GetReceipe(list.receipes.Count));
    }
}
