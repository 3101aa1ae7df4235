/*
 * Inventory slot subclass whose GMIClick does nothing; all slot behaviour is inherited.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using MovementEffects;
using DG.Tweening;

public class UI_InventorySlotGMI : UI_InventorySlot
{
	public void GMIClick()
	{
	}
}
