/*
 * A recipe cell that also shows the product's title and description. It signals selection by
 * swapping the highlight sprite rather than toggling an object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_CraftSlotNew : MonoBehaviour
{
	public Image sprite;
	public TextMeshProUGUI title;
	public TextMeshProUGUI desc;
	public Sprite[] selectedImages;
	public Image selected;
	public int slotIndex;
	ReceipesAsset recipe;

	void Start ()
	{
		slotIndex = transform.GetSiblingIndex ();
	}

	void OnDisable(){
		Deselect ();
	}

	public void ShowInfo()
	{
		GameController.instance.sound.PlayClick ();
		// selectedImages holds the unselected sprite at index 0 and the selected one at index 1;
		// Deselect restores index 0.
		selected.sprite = selectedImages [1];
		GameController.instance.hud.crafting.ShowCraft(recipe,slotIndex);
	}

	public void Deselect(){
		selected.sprite = selectedImages [0];
	}

	public void Init(ReceipesAsset recipe){
		this.recipe = recipe;
		sprite.sprite = recipe.productAsset.sprite;
		title.text = recipe.productAsset.Title;
		desc.text = recipe.productAsset.Desc;
	}
}
