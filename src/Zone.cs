using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using CreativeSpore.SuperTilemapEditor;
using rds;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// One playable area under the Map (its index there is zoneAsset.zoneId). It keeps what was spawned
/// in it (placed traps, drops, resource nodes, enemies) so a reset can clear it, spawns its enemies
/// (pooled offline, as scene objects on the master online), and relays resource-node RPCs by id.
/// </summary>
public class Zone : MonoBehaviour
{
    public ZoneAsset zoneAsset;
    public Transform entryPoint;
    /// <summary>Enemies for waves and bosses (AddEnemy with no unit draws from it).</summary>
    public UnitAssetList enemyList;
    /// <summary>Resource nodes that GenerateResource draws from.</summary>
    public DropAssetList resources;
    public Tilemap map;
    /// <summary>Layers that block a resource spawn spot.</summary>
    public LayerMask hitTestMask;

    /// <summary>The zone's own view; its RPCs reach the zone scripts on this object.</summary>
    [System.NonSerialized]
    public PhotonView photonView;

    [System.NonSerialized]
    public List<Objects> spawned = new List<Objects>();
    [System.NonSerialized]
    public List<Enemy> enemiesSpawned = new List<Enemy>();
    /// <summary>Resource nodes by the id the master gave them, for RPCNodeTakeDamage and late joiners.</summary>
    [System.NonSerialized]
    public Dictionary<int, Objects> networkObjects = new Dictionary<int, Objects>();

    protected Transform myTransform;
    readonly List<UnitAsset> waveList = new List<UnitAsset>();

    void Awake()
    {
        myTransform = transform;
        photonView = GetComponent<PhotonView>();
        Setup();
    }

    protected virtual void Setup()
    {
    }

    #region Entering and leaving

    /// <summary>
    /// The local player enters this zone. A hit portal (teleport true) moves the player to the entry
    /// point; a walk-in portal leaves the player where it stands, already inside.
    /// </summary>
    public void Init(bool teleport)
    {
        GameController.instance.map.myCurrentZone = zoneAsset.zoneId;
        GameController.instance.hud.suicideButton.SetActive(true);
        SetZoneProperty(zoneAsset.zoneId);

        if (teleport)
        {
            GameController.instance.player.Teleport(entryPoint.position);
        }

        GameController.instance.sound.PlaySfx(zoneAsset.enterSound);
        if (zoneAsset.arena)
        {
            GameController.instance.sound.PlayArenaMusic();
        }
    }

    /// <summary>
    /// The local player leaves for town. Online the last player out resets the zone for everyone
    /// (offline the town resets the whole map).
    /// </summary>
    public void ExitZone(bool teleport)
    {
        if (!PhotonNetwork.offlineMode)
        {
            GameController.instance.server.CheckLastManForReset();
        }

        if (teleport)
        {
            GameController.instance.player.TeleportToTown();
        }
        else
        {
            GameController.instance.town.Init(false);
            SetZoneProperty(-1);
        }
    }

    void SetZoneProperty(int zone)
    {
        if (!PhotonNetwork.offlineMode)
        {
            Hashtable properties = new Hashtable();
            properties["zone"] = zone;
            PhotonNetwork.SetPlayerCustomProperties(properties);
        }
    }

    /// <summary>
    /// Master side, for a player joining late: sends the zone's live resource nodes, which are
    /// spawned locally on each client and so are not replayed by the network.
    /// </summary>
    public void RequestZone(PhotonPlayer player)
    {
        foreach (KeyValuePair<int, Objects> node in networkObjects)
        {
            if (node.Value != null && node.Value.alive && node.Value.gameObject.activeInHierarchy)
            {
                Vector3 pos = node.Value.transform.localPosition;
                // Same form as SpawnResource sends: y one below the node's own.
                photonView.RPC("RPCSpawnNode", player, node.Key, node.Value.itemAsset.id, pos.x, pos.y - 1);
            }
        }
    }

    #endregion

    #region Reset

    /// <summary>
    /// Clears the zone: every spawned object and enemy still out is removed (pooled, or destroyed
    /// by the master online) and the lists are emptied.
    /// </summary>
    public virtual void Reset()
    {
        Objects[] objects = spawned.ToArray();
        spawned.Clear();
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null && objects[i].gameObject.activeInHierarchy)
            {
                objects[i].Remove();
            }
        }

        Enemy[] enemies = enemiesSpawned.ToArray();
        enemiesSpawned.Clear();
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i] != null && enemies[i].gameObject.activeInHierarchy)
            {
                if (PhotonNetwork.offlineMode)
                {
                    enemies[i].Remove();
                }
                else if (PhotonNetwork.isMasterClient)
                {
                    enemies[i].RemoveNetwork();
                }
            }
        }

        networkObjects.Clear();
        waveList.Clear();
    }

    /// <summary>Called when the zone's portal opens again; zones with a run state clear it.</summary>
    public virtual void StartedReset()
    {
    }

    /// <summary>Forgets the RPC-addressed nodes (ids from another room or master mean nothing here).</summary>
    public void ResetRpcs()
    {
        networkObjects.Clear();
    }

    /// <summary>On a new master: its live enemies start their AI loops there.</summary>
    public void RestartEnemies()
    {
        for (int i = 0; i < enemiesSpawned.Count; i++)
        {
            if (enemiesSpawned[i] != null && enemiesSpawned[i].alive)
            {
                enemiesSpawned[i].HostRestart();
            }
        }
    }

    public virtual void Save()
    {
    }

    /// <summary>Zones that reset when nobody is left in them override this; the default keeps its state.</summary>
    public virtual bool CheckEmptyZone()
    {
        return false;
    }

    #endregion

    #region Spawned objects

    public void AddSpawned(Objects obj)
    {
        if (!spawned.Contains(obj))
        {
            spawned.Add(obj);
        }
    }

    public void RemoveSpawned(Objects obj)
    {
        spawned.Remove(obj);
    }

    public void RemoveNetworkObject(int networkObjectId)
    {
        networkObjects.Remove(networkObjectId);
    }

    /// <summary>A random resource node item for this zone, or null when it has none.</summary>
    public ItemAsset GenerateResource()
    {
        if (resources == null || resources.lootTable == null)
        {
            return null;
        }
        resources.lootTable.rdsCount = 1;
        foreach (IRDSObject item in resources.lootTable.rdsResult)
        {
            return ((RDSItem)item).ItemAsset;
        }
        return null;
    }

    /// <summary>Relayed hit on a node: applies the damage to this client's copy.</summary>
    [PunRPC]
    public void RPCNodeTakeDamage(int networkObjectId, int dmg)
    {
        Objects node;
        if (networkObjects.TryGetValue(networkObjectId, out node) && node != null)
        {
            node.RPCTakeDamage(dmg);
        }
    }

    /// <summary>
    /// The master spawned a resource node: this client spawns the same node under the same id. The
    /// sender puts y one below the node's local height.
    /// </summary>
    [PunRPC]
    public void RPCSpawnNode(int networkObjectId, int itemId, float x, float y)
    {
        ItemAsset item = GameController.instance.itemList.Item(itemId);
        if (item == null || item.prefab == null)
        {
            return;
        }
        GameObject go = FastPoolManager.GetPool(item.id, item.prefab).FastInstantiate();
        go.transform.SetParent(myTransform, true);
        Resource resource = go.GetComponent<Resource>();
        AddSpawned(resource);
        resource.Init(x, y + 1);
        resource.myZone = this;
        resource.networkObjectId = networkObjectId;
        networkObjects[networkObjectId] = resource;
    }

    #endregion

    #region Enemies

    /// <summary>
    /// Spawns an enemy at a local position of the zone. A null unit takes the next one of the wave
    /// list. Offline it comes from the unit's pool; online the master makes a scene object whose
    /// first instantiation datum is the zone id, so every client registers it in this zone.
    /// </summary>
    public void AddEnemy(float x, float y, UnitAsset unit)
    {
        if (unit == null)
        {
            if (waveList.Count == 0)
            {
                GenerateEnemyList();
            }
            if (waveList.Count == 0)
            {
                return;
            }
            unit = waveList[0];
            waveList.RemoveAt(0);
        }
        if (unit == null || unit.prefab == null)
        {
            return;
        }

        if (PhotonNetwork.offlineMode)
        {
            GameObject go = FastPoolManager.GetPool(unit.id, unit.prefab).FastInstantiate();
            go.transform.SetParent(myTransform, false);
            Enemy enemy = go.GetComponent<Enemy>();
            enemy.zoneId = zoneAsset.zoneId;
            AddEnemySpawned(enemy);
            enemy.Init(new Vector2(x, y));
        }
        else if (PhotonNetwork.isMasterClient)
        {
            Vector3 pos = myTransform.position;
            pos.x += x;
            pos.y += y;
            PhotonNetwork.InstantiateSceneObject(unit.prefab.name, pos, Quaternion.identity, 0, new object[] { zoneAsset.zoneId });
        }
    }

    /// <summary>
    /// Draws the next wave from enemyList: as many draws as it has units, by their rarity, a unique
    /// unit at most once per wave.
    /// </summary>
    public void GenerateEnemyList()
    {
        waveList.Clear();
        if (enemyList == null || enemyList.lootTable == null || enemyList.unit == null)
        {
            return;
        }
        enemyList.lootTable.rdsCount = enemyList.unit.Length;
        foreach (IRDSObject item in enemyList.lootTable.rdsResult)
        {
            UnitAsset unit = ((RDSItem)item).UnitAsset;
            if (unit != null)
            {
                waveList.Add(unit);
            }
        }
    }

    /// <summary>Spawns the boss a little above the local player.</summary>
    public void SpawnABoss(UnitAsset boss)
    {
        Vector3 pos = GameController.instance.player.Position - myTransform.position;
        AddEnemy(pos.x, pos.y + 1f, boss);
    }

    public void AddEnemySpawned(Enemy enemy)
    {
        if (!enemiesSpawned.Contains(enemy))
        {
            enemiesSpawned.Add(enemy);
        }
    }

    public void RemoveEnemy(Enemy enemy)
    {
        enemiesSpawned.Remove(enemy);
    }

    #endregion
}
