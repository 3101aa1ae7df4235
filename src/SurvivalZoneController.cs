/*
 * Runs a survival zone. A local player entering the trigger starts the arena, and the master
 * client's Update then spawns resources on random waits and, at night, enemies or occasionally a
 * boss from the day's monster list. TimeController reaches Day at each daybreak, which picks that
 * list and grants dayReward, sent to other clients by RPC. Traps, enemies, time and day are saved
 * to four paths per player slot, and they are restored only offline when the arena starts. When no
 * networked player remains in the zone, the master resets it here and on the other clients.
 */
using UnityEngine;
using MovementEffects;
using rds;
using ExitGames.Client.Photon;

public class SurvivalZoneController : Zone {
    public SurvivalMonsterAssetList dailyMonsters;
    public ItemAsset dayReward;

    private bool started;
    private Collider2D collider;

    /// <summary>
    /// Passed to Definitions.RandomNumber as the range of horizontal offset for resource spots near
    /// a player.
    /// </summary>
    [SerializeField]
    private int resourceXMin = 4;

    [SerializeField]
    private int resourceXMax = 20;
    /// <summary>
    /// Spawn x values are clamped to the range from sidesBuffer to GridWidth minus sidesBuffer.
    /// </summary>
    public float sidesBuffer;
    private float leftBounds;
    private float rightBounds;
    private Vector2 randomPosition;
    private Vector2 randomObjectPosition;
    /// <summary>
    /// Local y for resources; enemies spawn at ground + 3, and overlap checks use the world y,
    /// transform y + ground.
    /// </summary>
    public float ground;
    private float aboveGround;

    private int currentDay;
    private float worldGround;
    /// <summary>
    /// Negated zone position, added to player positions to make them zone-local.
    /// </summary>
    private float mapX;
    private float mapY;
    private bool boss;
    private int maxMonsterListSize;
    private UnitAssetList currentList;
    private float interval;
    private float waitFor;
    private Vector2 worldPosition;
    /// <summary>
    /// One-entry buffer: only whether anything is hit matters.
    /// </summary>
    private Collider2D[] hitTest = new Collider2D[1];

    /// <summary>
    /// dayMonsters must hold at least one list, because index 0 is taken here and the list's length
    /// caps later lookups.
    /// </summary>
    protected override void Setup () {
        collider = GetComponent<Collider2D>();
        leftBounds = sidesBuffer;
        rightBounds = map.GridWidth - sidesBuffer;
        worldGround = myTransform.position.y + ground;
        mapX = myTransform.position.x * -1;
        mapY = myTransform.position.y * -1;
        aboveGround = ground + 3f;

        maxMonsterListSize = dailyMonsters.dayMonsters.Length;
        currentList = dailyMonsters.dayMonsters[0];
    }

    /// <summary>
    /// Reached on other clients when the master finds the zone empty in CheckEmptyZone.
    /// </summary>
    [PunRPC]
    private void RpcReset () {
        Reset();
    }

    /// <summary>
    /// Each of the four save paths ends with playerSlot, so every player slot keeps its own
    /// survival save.
    /// </summary>
    private string ZoneTrapSavePath {
        get {
            return Definitions.m_localSavePath + "&tag=survivalTrapSave_" + GameController.instance.playerSlot;
        }
    }

    private string ZoneEnemiesSavePath {
        get {
            return Definitions.m_localSavePath + "&tag=survivalEnemySave_" + GameController.instance.playerSlot;
        }
    }

    private string ZoneTimeSavePath {
        get {
            return Definitions.m_localSavePath + "&tag=survivalTimeSave_" + GameController.instance.playerSlot;
        }
    }

    private string ZoneDaySavePath {
        get {
            return Definitions.m_localSavePath + "&tag=survivalDaySave_" + GameController.instance.playerSlot;
        }
    }

    /// <summary>
    /// Skipped while the player is missing or dead. Both arrays match the full spawned lists, and
    /// entries for non-traps and dead enemies are left unset.
    /// </summary>
    public override void Save () {
        if (GameController.instance.player != null && !GameController.instance.player.dead) {
            TrapSave[] traps = new TrapSave[spawned.Count];
            for (int i = 0; i < traps.Length; i ++) {
                if (spawned[i].itemAsset.Trap) {
                    // Stays -1 for traps whose asset has no ammo.
                    int ammo = -1;
                    if (spawned[i].itemAsset.ammo != null) {
                        ammo = ((GunTrap)spawned[i]).CurrentAmmo;
                    }
                    traps[i] = new TrapSave(spawned[i].itemAsset.id, spawned[i].Position, spawned[i].Left(), ((Trap)spawned[i]).CurrentHP, ammo);
                }
            }
            ES2.Save(traps, ZoneTrapSavePath);

            EnemySave[] enemies = new EnemySave[enemiesSpawned.Count];
            for (int i = 0; i < enemies.Length; i ++) {
                if (enemiesSpawned[i].alive) {
                    enemies[i] = new EnemySave(enemiesSpawned[i].LocalPosition, enemiesSpawned[i].unit.id);
                }
            }
            ES2.Save(enemies, ZoneEnemiesSavePath);

            ES2.Save(GameController.instance.time.currentTime, ZoneTimeSavePath);
            // day is an ObscuredInt and is cast to int for saving.
            ES2.Save((int)GameController.instance.time.day, ZoneDaySavePath);

            GameController.instance.SaveZone(zoneAsset.zoneId);
        }
    }

    /// <summary>
    /// Places saved traps through dropManager.PlaceItem and re-adds enemies, skipping id 0. The day
    /// path is read whenever the time path exists, and SetTime runs before the monster list is
    /// chosen.
    /// </summary>
    private void Load () {
        if (ES2.Exists(ZoneTrapSavePath)) {
            TrapSave[] savedTraps = ES2.LoadArray<TrapSave>(ZoneTrapSavePath);
            for (int i = 0; i < savedTraps.Length; i ++) {
                if (savedTraps[i].id != 0) {
                    GameController.instance.dropManager.PlaceItem(savedTraps[i].pos, GameController.instance.itemList.Item(savedTraps[i].id), zoneAsset.zoneId, savedTraps[i].left, true, savedTraps[i].hp, savedTraps[i].ammo);
                }
            }
        }

        if (ES2.Exists(ZoneEnemiesSavePath)) {
            EnemySave[] savedEnemies = ES2.LoadArray<EnemySave>(ZoneEnemiesSavePath);
            for (int i = 0; i < savedEnemies.Length; i ++) {
                if (savedEnemies[i].unitId != 0) {
                    AddEnemy(savedEnemies[i].position.x, savedEnemies[i].position.y, GameController.instance.unitsList.Unit(savedEnemies[i].unitId));
                }
            }
        }

        if (ES2.Exists(ZoneTimeSavePath)) {
            currentDay = ES2.Load<int>(ZoneDaySavePath);
            GameController.instance.time.SetTime(ES2.Load<int>(ZoneTimeSavePath), currentDay);
            SetCurrentMonsterList(currentDay);
        }
    }

    /// <summary>
    /// Re-enables the trigger so the next entry calls StartArena again, hides the day display and
    /// weather, and returns to the first monster list.
    /// </summary>
    public override void Reset () {
        base.Reset();
        collider.enabled = true;
        started = false;
        boss = false;
        currentDay = 1;
        GameController.instance.hud.clock.ShowDay(false);
        
        GameController.instance.suvivalWeather.ShowWeather(false);
        currentList = dailyMonsters.dayMonsters[0];
    }

    public void DeleteSurvivalSave () {
        ES2.Delete(ZoneTrapSavePath);
        ES2.Delete(ZoneEnemiesSavePath);
        ES2.Delete(ZoneTimeSavePath);
        ES2.Delete(ZoneDaySavePath);

        GameController.instance.DeleteZoneSave();
    }

    /// <summary>
    /// Disables the trigger so the arena can't restart and waits 3 seconds before the first spawn
    /// tick. A non-master asks the server for the time, while an online master calls RpcGetTime.
    /// </summary>
    public void StartArena () {
        currentDay = 1;
        boss = false;
        GameController.instance.time.day = 1;
        GameController.instance.hud.clock.DayText(1);
        
        GameController.instance.hud.clock.ShowDay(true);
        started = true;
        collider.enabled = false;
        currentList = dailyMonsters.dayMonsters[0];

        waitFor = 3f;

        if (!PhotonNetwork.isMasterClient) {
            GameController.instance.server.GetTime(PhotonNetwork.player);
        } else if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient) {
            GameController.instance.server.RpcGetTime();
        }

        if (PhotonNetwork.offlineMode) {
            Load();
        }
    }

    /// <summary>
    /// day counts from 1 and must be at least 1. Later days reuse the last list: with 5 lists, day
    /// 3 takes index 2 and day 9 takes index 4.
    /// </summary>
    private void SetCurrentMonsterList (int day) {
        if (day <= maxMonsterListSize) {
            currentList = dailyMonsters.dayMonsters[day - 1];
        } else {
            currentList = dailyMonsters.dayMonsters[maxMonsterListSize-1];
        }
    }

    /// <summary>
    /// Sets the table to draw one result and returns the first one's UnitAsset, or null when it
    /// draws nothing.
    /// </summary>
    private UnitAsset GenerateEnemy () {
        currentList.lootTable.rdsCount = 1;
        foreach (IRDSObject item in currentList.lootTable.rdsResult) {
            return (item as RDSItem).UnitAsset;
        }
        return null;
    }

    /// <summary>
    /// Only the master spawns. When the wait runs out, interval resets and a new wait is drawn. At
    /// night, on days divisible by 6 such as 6 or 12, a roll of RandomNumber(0, 100) &lt;= 10 tries
    /// a boss; otherwise a regular enemy spawns unless a boss is already up. A resource is tried on
    /// every tick.
    /// </summary>
    private void Update () {
        if (PhotonNetwork.isMasterClient) {
            if (started && GameController.instance.Playing) {
                interval += Time.deltaTime;
                if (interval >= waitFor) {
                    interval = 0;
                    waitFor = Definitions.RandomNumber(2, 5);

                    if (!GameController.instance.time.dayTime) {
                        if (!boss && currentDay % 6 == 0 && Definitions.RandomNumber(0, 100) <= 10) {
                            SpawnBoss();
                        } else if (!boss) {
                            SpawnUnits();
                        }
                    }

                    SpawnResource();
                }
            }
        }
    }

    private void SpawnUnits () {
        GetSpawnNearRandomPlayer();
        // AddEnemy reads the randomPosition that the previous call wrote.
        AddEnemy(randomPosition.x, randomPosition.y, GenerateEnemy());
    }

    /// <summary>
    /// Only an online master checks each player's "zone" property. If none matches, it resets here,
    /// sends RpcReset to the others and returns true; in every other case it returns false.
    /// </summary>
    public override bool CheckEmptyZone () {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient) {
            bool empty = true;
            for (int i = 0; i < PhotonNetwork.playerList.Length; i ++) {
                if ((int)PhotonNetwork.playerList[i].customProperties["zone"] == zoneAsset.zoneId) {
                    empty = false;
                    break;
                }
            }

            if (empty) {
				Reset();
                photonView.RPC("RpcReset", PhotonTargets.Others);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets started, clears boss, hides weather when RandomNumber(0, 2) returns 0, and picks the
    /// day's list. Unless the zone gets emptied, the offline game or the master grants dayReward
    /// once per actual day change from day 3 on.
    /// </summary>
    public void Day (int day) {
        var differentDay = currentDay != day;
        started = true;
        currentDay = day;
        boss = false;
        GameController.instance.player.ValidateSurvivalZonePlayer();

        if (Definitions.RandomNumber(0, 2) == 0) {
            GameController.instance.suvivalWeather.ShowWeather(false);
        }
        
        SetCurrentMonsterList(day);

        if (CheckEmptyZone()) {
        } else {
            if ((PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) && differentDay) {
                if (day > 2) {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt quantity = 0;
                    // Tiers: days 3–5 give 1, 6–11 give 2, 12–29 give 3, 30–41 give 4, and 42 or
                    // later give 5; day 20 gives 3.
                    if (day < 6) {
                        quantity = 1;
                    } else if (day < 12) {
                        quantity = 2;
                    } else if (day < 18) {
                        quantity = 3;
                    } else if (day < 24) {
                        quantity = 3;
                    } else if (day < 30) {
                        quantity = 3;
                    } else if (day < 36) {
                        quantity = 4;
                    } else if (day < 42) {
                        quantity = 4;
                    } else if (day >= 42) {
                        quantity = 5;
                    }

                    GameController.instance.hud.inventory.AddToInventory(dayReward, quantity);

                    if (!PhotonNetwork.offlineMode) {
                        // The ObscuredInt is cast to a plain int to be sent as the RPC argument.
                        int clientQuantity = (int)quantity;
                        photonView.RPC("RpcRewardCoins", PhotonTargets.Others, clientQuantity);
                    }
                }
            }
        }
    }

    [PunRPC]
    private void RpcRewardCoins (int qty) {
        // Receivers get the reward only while they are in the survival zone.
        if (GameController.instance.map.InSurvivalZone) {
            GameController.instance.hud.inventory.AddToInventory(dayReward, qty);
        }
    }

    [PunRPC]
    private void RpcShowWeather () {
        if (GameController.instance.map.InSurvivalZone) {
            GameController.instance.suvivalWeather.ShowWeather(true);
            GameController.instance.sound.PlayBossMusic();
        }
    }

    /// <summary>
    /// Tests the first spot and up to ten retries with a 0.5 radius circle against hitTestMask at
    /// ground height, and spawns nothing if all of them are taken. The instance comes from the pool
    /// keyed by resource id and is parented under the zone, registered and placed at the local
    /// spot. Online, the others receive RPCSpawnNode with y lowered by 1, and the object enters
    /// networkObjects once.
    /// </summary>
    private void SpawnResource () {
        ItemAsset randomResource = GenerateResource();
        if (randomResource.prefab != null) {
            GetRandomSpotNearPlayer();
            LocalToWorldPosition(randomObjectPosition);
            int objectOnSpot = Physics2D.OverlapCircleNonAlloc(worldPosition, 0.5f, hitTest, (int)hitTestMask);
            if (objectOnSpot >= 1) { // check valid position
                for (int i = 10; i > 0; i--) {
                    GetRandomSpotNearPlayer();
                    LocalToWorldPosition(randomObjectPosition);
                    objectOnSpot = Physics2D.OverlapCircleNonAlloc(worldPosition, 0.5f, hitTest, (int)hitTestMask);
                    if (objectOnSpot == 0) {
                        break;
                    }
                }
            }

            if (objectOnSpot >= 1) {
                return;
            }

            var res = FastPoolManager.GetPool(randomResource.id, randomResource.prefab).FastInstantiate();
            res.transform.SetParent(myTransform, true);
            Resource resource = res.GetComponent<Resource>();
            AddSpawned(resource);
            resource.Init(randomObjectPosition.x, randomObjectPosition.y);
            resource.myZone = this;

            if (!PhotonNetwork.offlineMode) {
                photonView.RPC("RPCSpawnNode", PhotonTargets.Others, resource.networkObjectId, randomResource.id, randomObjectPosition.x, randomObjectPosition.y - 1);
                if (!networkObjects.ContainsKey(resource.networkObjectId)) {
                    networkObjects.Add(resource.networkObjectId, resource);
                }
            }
        }
    }

    /// <summary>
    /// Writes the shared worldPosition that the overlap checks read; y is always worldGround,
    /// whatever local.y is.
    /// </summary>
    private Vector2 LocalToWorldPosition(Vector2 local) {
        worldPosition.x = myTransform.position.x + local.x;
        worldPosition.y = worldGround;
        return worldPosition;
    }

    /// <summary>
    /// Online, it tries one random player and falls back to the local player when that player is in
    /// another zone or any exception occurs. The position is made zone-local, shifted left or right
    /// by the resource range, clamped, and set to ground. Player x 30 with mapX -10 and a shift of
    /// +8 gives 28.
    /// </summary>
    private Vector2 GetRandomSpotNearPlayer () {
        if (PhotonNetwork.offlineMode) {
            randomObjectPosition = GameController.instance.player.Position;
        } else {
            try {
                PhotonPlayer player = PhotonNetwork.playerList[Definitions.RandomNumber(0, PhotonNetwork.playerList.Length)];
                if ((int)player.customProperties["zone"] == zoneAsset.zoneId) {
                    randomObjectPosition = ((PlayerController)player.TagObject).Position;
                } else {
                    randomObjectPosition = GameController.instance.player.Position;
                }
            } catch (System.Exception) {
                randomObjectPosition = GameController.instance.player.Position;
            }
        }
        randomObjectPosition.x += mapX;

        if (Definitions.RandomNumber(0, 2) == 0) {
            randomObjectPosition.x -= Definitions.RandomNumber(resourceXMin, resourceXMax);
        } else {
            randomObjectPosition.x += Definitions.RandomNumber(resourceXMin, resourceXMax);
        }

        if (randomObjectPosition.x < leftBounds) {
            randomObjectPosition.x = leftBounds;
        } else if (randomObjectPosition.x > rightBounds) {
            randomObjectPosition.x = rightBounds;
        }

        randomObjectPosition.y = ground;

        return randomObjectPosition;
    }

    /// <summary>
    /// Online, it tries up to ten random picks for a player in this zone and then falls back to the
    /// local player; it catches only NullReferenceException. The shift is a fixed 20 units either
    /// way, followed by clamping, and y becomes aboveGround.
    /// </summary>
    private Vector2 GetSpawnNearRandomPlayer () {
        if (PhotonNetwork.offlineMode) {
            randomPosition = GameController.instance.player.Position;
        } else {
            try {
                PhotonPlayer player = PhotonNetwork.playerList[Definitions.RandomNumber(0, PhotonNetwork.playerList.Length)];
                if ((int)player.customProperties["zone"] == zoneAsset.zoneId) {
                    randomPosition = ((PlayerController)player.TagObject).Position;
                } else {
                    int i = 10;
                    for (; i > 0; i--) {
                        player = PhotonNetwork.playerList[Definitions.RandomNumber(0, PhotonNetwork.playerList.Length)];
                        if ((int)player.customProperties["zone"] == zoneAsset.zoneId) {
                            randomPosition = ((PlayerController)player.TagObject).Position;
                            break;
                        }
                    }
                    if (i <= 0) {
                        randomPosition = GameController.instance.player.Position;
                    }
                }
            } catch (System.NullReferenceException) {
                randomPosition = GameController.instance.player.Position;
            }
        }
        randomPosition.x += mapX;
        randomPosition.y += mapY;

        if (Definitions.RandomNumber(0, 2) == 0) {
            randomPosition.x -= 20f;
        } else {
            randomPosition.x += 20f;
        }

        if (randomPosition.x < leftBounds) {
            randomPosition.x = leftBounds;
        } else if (randomPosition.x > rightBounds) {
            randomPosition.x = rightBounds;
        }

        randomPosition.y = aboveGround;
        return randomPosition;
    }

    private void SpawnBoss () {
        // With no bosses in the list, boss stays false and regular spawns go on. Otherwise boss
        // blocks spawns until the next Day or Reset.
        if (currentList.boss.Length > 0) {
            GameController.instance.suvivalWeather.ShowWeather(true);

            if (!PhotonNetwork.offlineMode) {
                photonView.RPC("RpcShowWeather", PhotonTargets.Others);
            }

            boss = true;
            GetSpawnNearRandomPlayer();
            AddEnemy(randomPosition.x, randomPosition.y, currentList.boss[Definitions.RandomNumber(0, currentList.boss.Length)]);
            GameController.instance.sound.PlayBossMusic();
        }
    }

    /// <summary>
    /// Starts the arena only for the local player's own object, and only until Reset re-enables the
    /// trigger.
    /// </summary>
    private void OnTriggerEnter2D (Collider2D col) {
        if (col.gameObject.layer == Definitions.kPlayerLayer) {
            if (!started && col.GetComponent<PlayerController>().PhotonView.isMine) {
                StartArena();
            }
        }
    }
}
