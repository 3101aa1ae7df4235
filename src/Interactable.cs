/*
 * A base class for objects that react to the player using an item. By default it does nothing.
 */
using UnityEngine;

public class Interactable : MonoBehaviour 
{
	public virtual void	Interact(ItemAsset item)
	{}
}
