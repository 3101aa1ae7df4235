/*
 * Shows one craftable recipe's product icon. ShowInfo marks the slot as selected and passes the
 * recipe and the slot's sibling index to the crafting panel. Disabling the object clears the
 * highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_CraftSlot : MonoBehaviour
{
    public Image sprite;
    public Image selected;
    public int slotIndex;
    protected ReceipesAsset recipe;

    void Start()
    {
        slotIndex = transform.GetSiblingIndex();
    }

    void OnDisable()
    {
        Deselect();
    }

    public virtual void ShowInfo()
    {
        gameObject.SetActive(true);
        GameController.instance.sound.PlayClick();
        selected.gameObject.SetActive(true);
        GameController.instance.hud.crafting.ShowCraft(recipe, slotIndex);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Deselect()
    {
        selected.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run before ShowInfo or Item, since both read the stored recipe.
    /// </summary>
    public void Init(ReceipesAsset recipe)
    {
        this.recipe = recipe;
        sprite.sprite = recipe.productAsset.sprite;
    }

    public ItemAsset Item
    {
        get { return recipe.productAsset; }
    }
}
