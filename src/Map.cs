/*
 * Holds a tilemap's child zones and tracks which zone the player is in, passing reset, RPC reset,
 * enemy restart and empty-zone checks on to each zone. myCurrentZone is -1 outside every zone,
 * which makes CurrentZone null and the survival and arena queries false. Objects registered
 * through AddSpawned are removed and forgotten by Reset before every zone is reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon;
using CreativeSpore.SuperTilemapEditor;

public class Map : MonoBehaviour
{
    public Tilemap map;
    public Transform townEntry;
    [SerializeField]
    private Zone[] zones;
    public int myCurrentZone = -1;
    public List<Objects> spawned = new List<Objects>();

    void Awake()
    {
        // Replaces the serialized array with every Zone under this object, in hierarchy order.
        // That order defines the indices used by Zone, ResetZone and ZoneEntryPoint, none of which
        // checks bounds.
        zones = GetComponentsInChildren<Zone>();
    }

	// Use this for initialization
	void Start ()
    {
		
	}
	

    public void ResetRpcs()
    {
        for (int i = 0; i < zones.Length; ++i)
        {
            zones[i].ResetRpcs();
        }
    }

    public void Reset ()
    {
        myCurrentZone = -1;
        for (int i = 0; i < spawned.Count; ++i)
        {
            // Destroyed and inactive entries are skipped, and the list is cleared afterwards in
            // either case.
            if (spawned[i] != null && spawned[i].gameObject.activeInHierarchy)
            {
                spawned[i].Remove();
            }
        }
        spawned.Clear ();
        for (int i = 0; i < zones.Length; ++i)
        {
            ResetZone (i);
        }
    }

    public void Delete()
    {
        for (int i = 0; i < zones.Length; ++i)
        {
            // A zone whose asset is flagged survival is treated as a SurvivalZoneController.
            if (zones[i].zoneAsset.survival)
            {
                (zones[i] as SurvivalZoneController).DeleteSurvivalSave();
            }
        }
    }

    public void AddSpawned (Objects obj)
    {
        // Duplicates are ignored, so Reset removes each object only once.
        if (!spawned.Contains(obj))
        {
            spawned.Add (obj);
        }
    }

    public void ResetZone (int zone)
    {
        zones[zone].Reset ();
    }

    public Zone Zone (int i)
    {
        return zones[i];
    }

    public bool InSurvivalZone
    {
        get
        {
            return (myCurrentZone != -1) ? CurrentZone.zoneAsset.survival : false;
        }
    }

    public bool InSurvivalArena
    {
        get
        {
            return (myCurrentZone != -1) ? CurrentZone.zoneAsset.arena : false;
        }
    }

    public void RestartEnemies ()
    {
        for (int i = 0; i < zones.Length; ++i)
        {
            zones[i].RestartEnemies ();
        }
    }

    public Zone CurrentZone { get { return (myCurrentZone == -1) ? null : zones[myCurrentZone]; } }

    public Vector3 ZoneEntryPoint (int zone)
    {
        return zones[zone].entryPoint.position;
    }

    public bool InArena ()
    {
        if (myCurrentZone == -1)
        {
            return false;
        }
        return CurrentZone.zoneAsset.arena;
    }


    public void CheckEmptyZone()
    {
        for (int i = 0; i < zones.Length; ++i)
        {
            zones[i].CheckEmptyZone ();
        }
    }
}
