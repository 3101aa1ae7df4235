using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

/// <summary>
/// Puts items into the world: loot as pickups that fly out of a position, and placeable items
/// (traps, work benches) that the player sets down or that a survival save restores.
/// Offline (and for local-only loot) the object comes from the item's pool; online the master makes
/// a scene object carrying the zone id as its instantiation data.
/// </summary>
public class DropManager : MonoBehaviour
{
    /// <summary>
    /// Drops quantity of item at position, thrown by the given force, registered in zoneId (-1: the
    /// map itself). A local-only drop exists on this client only and only its player may loot it.
    /// </summary>
    public void DropItem(Vector3 position, int xForce, int yForce, ItemAsset item, int quantity, int zoneId, bool localOnly)
    {
        if (item == null || item.prefab == null)
        {
            return;
        }

        GameObject go = Spawn(item, position, zoneId, localOnly);
        if (go == null)
        {
            return;
        }
        go.GetComponent<ItemDrop>().Init(position, xForce, yForce, quantity, zoneId, localOnly);
    }

    /// <summary>The player sets a placeable item down where it stands, facing left or right.</summary>
    public void PlaceItem(Vector3 position, ItemAsset item, int zoneId, bool left)
    {
        PlaceItem(position, item, zoneId, left, false, 0, -1);
    }

    /// <summary>
    /// Places the item; from a save the trap gets back its hp and, for a gun trap, its ammo (ammo -1
    /// means the trap has none).
    /// </summary>
    public void PlaceItem(Vector3 position, ItemAsset item, int zoneId, bool left, bool fromSave, int hp, int ammo)
    {
        if (item == null || item.prefab == null)
        {
            return;
        }

        GameObject go = Spawn(item, position, zoneId, false);
        if (go == null)
        {
            return;
        }
        go.transform.position = position;

        Objects placed = go.GetComponent<Objects>();
        placed.left = left;

        Trap trap = placed as Trap;
        if (trap != null)
        {
            trap.Init(zoneId, left);
            if (fromSave)
            {
                // A new trap runs its Start (which sets full hp) on the next frame, so the saved
                // values go in after it.
                Timing.RunCoroutine(_LoadSaved(trap, hp, ammo));
            }
        }
        else if (zoneId != -1)
        {
            GameController.instance.map.Zone(zoneId).AddSpawned(placed);
        }
        else
        {
            GameController.instance.map.AddSpawned(placed);
        }
    }

    GameObject Spawn(ItemAsset item, Vector3 position, int zoneId, bool localOnly)
    {
        if (PhotonNetwork.offlineMode || localOnly)
        {
            return FastPoolManager.GetPool(item.id, item.prefab).FastInstantiate();
        }
        if (PhotonNetwork.isMasterClient)
        {
            return PhotonNetwork.InstantiateSceneObject(item.prefab.name, position, Quaternion.identity, 0, new object[] { zoneId });
        }
        // Scene objects are the master's to make; another client's object is its own.
        return PhotonNetwork.Instantiate(item.prefab.name, position, Quaternion.identity, 0);
    }

    IEnumerator<float> _LoadSaved(Trap trap, int hp, int ammo)
    {
        yield return 0f;
        trap.LoadHP(hp);
        GunTrap gun = trap as GunTrap;
        if (gun != null && ammo >= 0)
        {
            gun.ammo = ammo;
            gun.ammoText.text = ammo.ToString();
        }
    }
}
