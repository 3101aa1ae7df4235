/*
 * Drives one inventory, hotkey or storage slot: UpdateSlot shows its sprite and count, while the
 * pointer callbacks Enter, Exit, Down and Up run drag and drop through the shared inventory HUD at
 * GameController.instance.hud.inventory. Down asks the inventory whether the slot may be picked
 * up, and if so _Moving hands the sprite to one shared dragging image that follows the pointer
 * while moving is true. Up ends the drag by trying the inventory's drop handlers in turn, or
 * tweens the image home. The hover and selection indices on the inventory are shared by all slots
 * and are reset on every press and release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using TMPro;
using MovementEffects;
using DG.Tweening;

public class UI_InventorySlot : MonoBehaviour
{
	public Image itemImage;
	public Image shadowImage;
	public TextMeshProUGUI itemQuantity;
	public int slotIndex;
	public bool isHotKey = true;
	public bool isStorage;
	public GameObject selected;
	public Slider hpBar;

	protected Transform myTransform;
	protected bool moving;
	protected float heldTime;
	protected Image slotImage;

	/// <summary>
	/// Tint given to non-hotkey slots by Locked(true); Locked(false) restores white.
	/// </summary>
	Color lockedColor = new Color(0.69019607843137254901960784313725f, 0.60392156862745098039215686274510f, 0.44705882352941176470588235294118f);

	/// <summary>
	/// The first five non-hotkey, non-storage slots mirror the hotkey bar, so UpdateSlot refreshes
	/// the matching hotkey for indices 0 to 4.
	/// </summary>
	int kInventoryBarSlots = 5;

	void Awake()
	{
		myTransform = transform;
		slotImage = GetComponent<Image>();
		if (hpBar != null)
		{
			hpBar.gameObject.SetActive(false);
		}
		itemImage.enabled = false;
	}

	void Start()
	{
		// The index comes from the slot's position among its siblings and overrides any inspector
		// value, so reordering children changes which item a slot shows.
		slotIndex = transform.GetSiblingIndex();
	}

	public void Locked(bool locked)
	{
		if (isHotKey)
		{
			return;
		}

		if (locked)
		{
			slotImage.color = lockedColor;
		}
		else
		{
			slotImage.color = Color.white;
		}
	}

	void OnDisable()
	{
		// Disabling mid-drag would leave the shared dragging image on screen, so the drag is
		// cancelled and the slot's own image restored.
		if (!isHotKey)
		{
			Select(false);
		}
		if (moving)
		{
			moving = false;
			HideDragging();
		}
	}

	public void UpdateSlot(Sprite image, int quantity)
	{
		// A positive quantity with a null sprite keeps the previous sprite; only a quantity of
		// zero or less clears it.
		if (quantity > 0 && image != null)
		{
			itemImage.sprite = image;
		}
		else if (quantity <= 0)
		{
			itemImage.sprite = null;
		}

		itemQuantity.text = quantity.ToString();
		// The count shows only for stacks: quantity 1 writes "1" but hides it, quantity 3 shows
		// "3".
		itemQuantity.enabled = quantity > 1;

		itemImage.enabled = (quantity != 0);
		shadowImage.enabled = itemImage.enabled;

		if (!isHotKey && !isStorage && slotIndex < kInventoryBarSlots)
		{
			GameController.instance.hud.inventory.UpdateHotKey(slotIndex);
		}
	}

	public void HideSlot(bool hide)
	{
		gameObject.SetActive(!hide);
	}

	protected IEnumerator<float> _Moving()
	{
		// One shared dragging image stands in for the slot's hidden image, so only one dragged
		// icon exists across all slots.
		GameController.instance.hud.inventory.draggingItemImage.sprite = itemImage.sprite;
		GameController.instance.hud.inventory.draggingItemImageTransform.position = myTransform.position;
		GameController.instance.hud.inventory.draggingItemImage.enabled = true;

		itemImage.enabled = false;

		// With the inventory closed, a non-hotkey slot still swaps to the dragging image but stops
		// here, so the icon stays on the slot instead of following the pointer.
		if (!GameController.instance.hud.inventory.Opened && !isHotKey)
		{
			yield break;
		}

		// Runs once per frame under Timing until Up or OnDisable clears moving.
		while (moving)
		{
			Vector3 pos = Input.mousePosition;
			pos.z = 0;
			GameController.instance.hud.inventory.draggingItemImageTransform.position = pos;

			yield return 0f;
		}
	}
		
	public virtual void Enter()
	{
		GameController.instance.hud.inventory.hoveringOverSlotIndex = slotIndex;
	}

	public virtual void Exit()
	{
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}

	public virtual void Down()
	{
		// A non-hotkey press clears every shared hover and selection index first, so stale targets
		// from an earlier drag cannot match on release.
		if (!isHotKey)
		{
			GameController.instance.hud.inventory.selectedSlotIndex = -1;
			GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
			GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
			
			GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
			
			GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
			GameController.instance.hud.inventory.selling = false;
		}

		// The drag starts only when the inventory accepts the press; otherwise nothing moves and
		// no click plays.
		if (GameController.instance.hud.inventory.DownSlot(slotIndex, isHotKey))
		{
			GameController.instance.sound.PlayClick();

			moving = true;
			Timing.RunCoroutine(_Moving());
		}
	}

	public virtual void Up()
	{
		if (moving)
		{
			moving = false;
			// A release over the same slot with under 0.2 s of held time counts as a tap, and the
			// item stays where it was.
			if (GameController.instance.hud.inventory.hoveringOverSlotIndex == slotIndex && heldTime < 0.2f)
			{
				itemImage.enabled = true;
				shadowImage.enabled = true;
				HideDragging();
			}
			else if (GameController.instance.hud.inventory.IsTrashingItem(slotIndex))
			{
				GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
				HideDragging();
			}
			else if (GameController.instance.hud.inventory.MoveItemFrom(slotIndex) || GameController.instance.hud.inventory.MoveItemToStorage(slotIndex) || GameController.instance.hud.inventory.MoveItemToEquip(slotIndex) || GameController.instance.hud.inventory.SellItem(slotIndex) || GameController.instance.hud.inventory.MoveItemToInventory(slotIndex) || GameController.instance.hud.inventory.AddToCombine(slotIndex) || EventSystem.current.IsPointerOverGameObject())
			{
				HideDragging();
			}
			else if (isHotKey && GameController.instance.hud.inventory.DropSlotItem())
			{
				HideDragging();
			}
			else
			{
				ReturnToStartingPosition();
			}
			heldTime = 0f;
		}
		GameController.instance.hud.inventory.selectedSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
		
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
		
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
		GameController.instance.hud.inventory.selling = false;
	}

	void DragAndDrop()
	{
		HideDragging();

		// Converts the pointer to world space with the main camera and lifts it one unit on y
		// before asking the inventory to place the item there.
		Vector3 newLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		newLocation.y = newLocation.y + 1;

		GameController.instance.hud.inventory.PlaceSlot(slotIndex, newLocation, false);
	}

	public void Select(bool select)
	{
		if (selected != null)
		{
			selected.SetActive(select);
		}
	}

	protected void HideDragging()
	{
		GameController.instance.hud.inventory.draggingItemImage.enabled = false;
		// The slot's image comes back only if it still has a sprite; once the item has left and
		// the sprite is cleared, both images stay hidden.
		if (itemImage.sprite == null)
		{
			itemImage.enabled = false;
			shadowImage.enabled = false;
		}
		else
		{
			itemImage.enabled = true;
			shadowImage.enabled = true;
		}
	}

	protected void ReturnToStartingPosition()
	{
		// Slides the dragging image back to the slot over 0.25 s and hides it only when the tween
		// completes.
		GameController.instance.hud.inventory.draggingItemImageTransform.DOMove(myTransform.position, 0.25f).OnComplete(HideDragging);
	}
}
