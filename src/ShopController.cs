/*
 * Shows a list of items in reusable UI slots and tracks one selected slot for purchase. Show
 * reinitialises existing slots, creates new ones only when the list grows and disables the
 * leftovers. ShowBuyButton records the selection and highlights it, DoBuy confirms it, and Hide
 * closes the panel and clears the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopController : MonoBehaviour 
{
	public GameObject mainContainer;
	public Transform list;
	public GameObject prefab;
	public GameObject buyButton;
	public UI_ShopSellItem buyAsset;
	
	private List<UI_ShopSellItem> storeSlot=new List<UI_ShopSellItem>();
	
	void Awake()
	{
		buyButton.SetActive(false);
	}

	public void Show(ItemAsset[] items)
	{
		int i=0;
		for(i=0;i<items.Length;i++)
		{
			// Slots are reused by index. With 3 existing slots and 5 items, slots 0 to 2 are
			// reinitialised and two new ones are added. With only 2 items, slot 2 is disabled
			// below.
			if(i<storeSlot.Count)
			{
				storeSlot[i].Init(items[i]);
				
			}else
			{
				//NEW SLOT.
				AddSlot(items[i]);
			}
		}
		
		// i continues from items.Length, so only the slots beyond the current list are disabled.
		for(;i<storeSlot.Count;i++)
		{
			storeSlot[i].Disable();
		}
		
		mainContainer.SetActive(true);
	}
	
	void AddSlot(ItemAsset item)
	{
		GameObject temp=GameObject.Instantiate(prefab);
		temp.transform.SetParent(list,false);
		UI_ShopSellItem slot=temp.GetComponent<UI_ShopSellItem>();
		
		storeSlot.Add(slot);
		slot.Init(item);
	}
	
	public void ShowBuyButton(bool show,UI_ShopSellItem shopItem=null)
	{
		buyButton.SetActive(show);
		
		buyAsset=shopItem;
		// Passing null clears buyAsset but leaves the previous highlights as they are.
		if(shopItem!=null)
		{
			for(int i=0;i<storeSlot.Count;i++)
			{
				if(storeSlot[i]==shopItem)
				{
					storeSlot[i].Selected(true);
				}else
				{
					storeSlot[i].Selected(false);
				}
			}
		}
	}
	
	public void DoBuy()
	{
		if(buyAsset!=null)
		{
			buyAsset.ConfirmBuy();
		}
	}
	
	public void Hide()
	{
		mainContainer.SetActive(false);
		
		buyButton.SetActive(false);
		// Clearing the selection means a later DoBuy does nothing until a new slot is chosen.
		if(buyAsset!=null)
		{
			buyAsset.Selected(false);
			buyAsset=null;
		}
	}
}
