/*
 * Backs one combine-slot cell. It shows or hides a sprite and reports hover to the inventory by
 * its sibling index. If the pointer leaves while still pressed, it empties that combine slot by
 * passing null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_CombineSlot : MonoBehaviour
{
	public Image image;
	int slotIndex;

	bool down;

	void Start ()
	{
		slotIndex = transform.GetSiblingIndex ();
	}

	public void UpdateSlot (Sprite sprite)
	{
		image.sprite = sprite;
		image.enabled = sprite != null;
	}

	public void Enter ()
	{
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = slotIndex;
	}

	public void Exit ()
	{
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
		if (down) {
			GameController.instance.hud.combine.AddToCombine (slotIndex, null);
		}
	}

	public void Down ()
	{
		down = true;
		GameController.instance.hud.combine.ShowProductInfo (slotIndex);
	}

	public void Up ()
	{
		down = false;
	}

}
