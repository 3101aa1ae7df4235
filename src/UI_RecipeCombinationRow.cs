/*
 * One row of the recipe book: Init fills the icons and the success text, Show keeps the row
 * visible only for its own tier, and Use loads the recipe's ingredients into the combine screen.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_RecipeCombinationRow : MonoBehaviour {
	public Image item1;
	public Image item2;
	public Image itemS;
	public Image product;
	public TextMeshProUGUI chance;
	public TextMeshProUGUI unknown;

	private CombineTier tier;
	private CombineRecipe recipe;

	private StringBuilder sb = new StringBuilder();

	private void Awake() {
		unknown.gameObject.SetActive(false);
	}

	public void Init(CombineRecipe recipe, bool locked) {
		item1.sprite = recipe.item1.sprite;
		item2.sprite = recipe.item2.sprite;
		// A null third item means a two-ingredient recipe, so the extra slot is hidden.
		if (recipe.item3 == null) {
			itemS.gameObject.SetActive(false);
		} else {
			itemS.gameObject.SetActive(true);
			itemS.sprite = recipe.item3.sprite;
		}
		product.sprite = recipe.product.sprite;
		// The StringBuilder is reused across Inits; emptying it first keeps old text out, so
		// success 25 gives "25%".
		sb.Remove(0, sb.Length);
		sb.Append(recipe.success);
		sb.Append("%");
		chance.text = sb.ToString();
		tier = recipe.tier;
		this.recipe = recipe;
		Locked(locked);
	}

	public void Show(CombineTier tier) {
		// Rows of any other tier are hidden.
		if (this.tier == tier) {
			Locked(false);
		} else {
			Locked(true);
		}
	}

	public void Locked(bool locked) {
		gameObject.SetActive(!locked);
	}

	public void Use() {
		GameController.instance.hud.ShowInventory(true);
		GameController.instance.hud.ShowCombine();
		// Ingredients go into combine slots 0 and 1, and the optional third one into slot 2.
		GameController.instance.hud.combine.AddToCombine(0, recipe.item1);
		GameController.instance.hud.combine.AddToCombine(1, recipe.item2);
		if (recipe.item3 != null) {
			GameController.instance.hud.combine.AddToCombine(2, recipe.item3);
		}
		GameController.instance.hud.combine.UsingBook();
	}
}
