using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game as the Unity scene would hold it: the root with GameController and the parts its
/// fields name, filled by the engine stand-in's scene filling, then what that filling can't know:
/// arrays and lists, the prefabs that fields instantiate and the prefabs PhotonNetwork.Instantiate
/// asks for by name. Prefabs live under an inactive holder, as assets outside the scene would.
/// </summary>
public static partial class Scene
{
    static Transform prefabs;

    public static GameController Build()
    {
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<Colorful.FastVignette>();

        var root = new GameObject("Game");
        root.SetActive(false);
        var game = root.AddComponent<GameController>();
        SceneLoader.Fill(root);
        Wire(game);
        root.SetActive(true);
        // The scene holds these screens active; HudController's and UI_Menu's Awake hide them once they are awake.
        foreach (GameObject screen in new[] { game.hud.gameHUD, game.hud.inventoryHUD, game.hud.characterCreate.gameObject })
        {
            screen.SetActive(true);
            screen.SetActive(false);
        }
        EngineLoop.Frame();
        return game;
    }

    static void Wire(GameController game)
    {
        HudController hud = game.hud;
        Share(game.server, "photonView", game.server.gameObject.AddComponent<PhotonView>());
        // The game HUD and the inventory screen hold their panels; HudController switches the two.
        Under(hud.gameHUD, hud.inventory.hotKeySlots, hud.stamina, hud.hp, hud.mp, hud.clock, hud.status, hud.attackButton, hud.chat,
            hud.freeSpinButton, hud.suicideButton, hud.playerListButton, hud.disconnectButton);
        Under(hud.inventoryHUD, hud.inventory, hud.crafting, hud.storage, hud.combine, hud.sellScreen, hud.shop,
            hud.charInfo, hud.workbench, hud.trade, hud.menuItems);
        Under(hud.gameUI, hud.gameHUD, hud.inventoryHUD);
        Array(hud, "inventoryMenuBoxes", 2);
        hud.gameObject.AddComponent<CanvasScaler>();
        Share(hud.menu, "uicharacterCreation", hud.characterCreate);
        ShareObject(hud.menu, "characterCreation", hud.characterCreate.gameObject);
        var races = Get<UI_ChracterCreateItem>(hud.characterCreate, "race");
        races.type = UI_ChracterCreateItem.CharacterCreateType.Race;
        races.assetList = new CharacterCreateAsset[] { AssetLoader.Load<CharacterRaceAsset>("human"), AssetLoader.Load<CharacterRaceAsset>("elf") };
        Children<UI_CharacterSlot>(Get<GameObject>(hud.menu, "characterSelect").transform, 3, (s, i) => s.index = i);
        Share(hud.crafting, "itemInfo", hud.craftInfo);
        Share(hud.workbench, "itemInfo", hud.craftInfo);

        // Inventory: 25 slots, the 5-slot hotbar and the equipment slots (hat, armor, shield, two rings).
        Children<UI_InventorySlot>(hud.inventory.inventorySlots, 25, (s, i) => s.isHotKey = false);
        Children<UI_InventorySlot>(hud.inventory.hotKeySlots, 5, (s, i) => s.isHotKey = true);
        ItemType[] equip = { ItemType.Hats, ItemType.Armor, ItemType.Shield, ItemType.Rings, ItemType.Rings };
        Children<UI_EquipementSlot>(hud.inventory.equipmentSlots, equip.Length, (s, i) => s.slotType = equip[i]);

        Array(hud.storage, "boxButtons", 6);
        hud.storage.storageSlotPrefab = Prefab(hud.storage.storageSlotPrefab, typeof(UI_ChestSlot));
        hud.storage.storageSlotPrefab.GetComponent<UI_ChestSlot>().isStorage = true;
        hud.workbench.craftPrefab = Prefab(hud.workbench.craftPrefab, typeof(UI_WorkbenchCraftSlot));
        hud.crafting.craftPrefab = Prefab(hud.crafting.craftPrefab, typeof(UI_CraftSlot));
        hud.combine.combineListPrefab = Prefab(hud.combine.combineListPrefab, typeof(UI_RecipeCombinationRow));
        hud.shop.prefab = Prefab(hud.shop.prefab, typeof(UI_ShopSellItem));
        hud.teleport.zonePrefab = Prefab(hud.teleport.zonePrefab, typeof(UI_TeleportButton));
        hud.playerIndicator.indicatorPrefab = Prefab(hud.playerIndicator.indicatorPrefab, typeof(PlayerIndicator));
        hud.playerList.playerListPrefab = Prefab(hud.playerList.playerListPrefab, typeof(UI_RoomListItem));
        hud.chat.messagePrefab = Prefab(hud.chat.messagePrefab, typeof(UI_ChatMessage));
        hud.uiIap.prefab = Prefab(hud.uiIap.prefab, typeof(UI_IAPButton));
        Array(hud.uiIap.prefab.GetComponent<UI_IAPButton>(), "gems2", 2);
        Array(hud.uiIap.prefab.GetComponent<UI_IAPButton>(), "gems3", 2);
        hud.uiIap.itemiapPrefab = Prefab(hud.uiIap.itemiapPrefab, typeof(UI_IAPItemButton));
        hud.uiIap.equipItemiapPrefab = Prefab(hud.uiIap.equipItemiapPrefab, typeof(UI_IAPEquipmentItemButton));
        hud.uiIap.helmItemiapPrefab = Prefab(hud.uiIap.helmItemiapPrefab, typeof(UI_IAPEquipmentItemButton));
        hud.uiIap.armorItemiapPrefab = Prefab(hud.uiIap.armorItemiapPrefab, typeof(UI_IAPEquipmentItemButton));
        hud.uiIap.shieldItemiapPrefab = Prefab(hud.uiIap.shieldItemiapPrefab, typeof(UI_IAPEquipmentItemButton));
        Set(hud.menu, "playerListPrefab", Prefab(Get<GameObject>(hud.menu, "playerListPrefab"), typeof(UI_RoomListItem)));
        Set(hud.menu, "friendListPrefab", Prefab(Get<GameObject>(hud.menu, "friendListPrefab"), typeof(UI_FriendListItem)));
        Prefab(hud.message.message.gameObject);
        FastPoolManager.GetPool(UI_FriendRequest.m_PrefabID, Prefab(new GameObject("friendRequest"), typeof(UI_FriendRequestAction)));
        FastPoolManager.GetPool(Definitions.kDmgTextPoolId, Prefab(new GameObject("damageText"), typeof(TMPro.TextMeshPro), typeof(DamageText)));

        // A panel's content sits in its mainContainer, which the panel shows and hides.
        foreach (Component c in game.GetComponentsInChildren<MonoBehaviour>(true))
        {
            var f = c.GetType().GetField("mainContainer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var main = f == null ? null : f.GetValue(c) as GameObject;
            if (main == null || main.transform.parent != c.transform) continue;
            for (int i = c.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = c.transform.GetChild(i);
                if (child != main.transform) child.SetParent(main.transform, false);
            }
        }

        PhotonNetwork.PrefabRegistry["Player"] = PlayerPrefab();
        World(game);

        game.sound.musicGroups = Children<InMusicGroup>(game.sound.transform, 6, null);
        MenuParts(game);
        ItemParts(game);
        WorldParts(game);
        ShopParts(game);
        SocialParts(game);
        OptionParts(game);
    }

    // What each area of jobs adds to the scene (host/Scene.<Area>.cs).
    static partial void MenuParts(GameController game);
    static partial void ItemParts(GameController game);
    static partial void WorldParts(GameController game);
    static partial void ShopParts(GameController game);
    static partial void SocialParts(GameController game);
    static partial void OptionParts(GameController game);

    /// <summary>The world object each item stands for when dropped or placed (a pickup unless named here).</summary>
    static readonly System.Collections.Generic.Dictionary<string, Type> itemObjects = new System.Collections.Generic.Dictionary<string, Type>
    {
        { "gem", typeof(GemItemDrop) }, { "tree", typeof(Resource) }, { "rock", typeof(Resource) }, { "ironRock", typeof(Resource) },
        { "spikeTrap", typeof(Trap) }, { "workbench", typeof(WorkStationTrap) }, { "furnace", typeof(Furnace) },
        { "hatchery", typeof(EggHatcher) }, { "lockedChest", typeof(LockedChest) }, { "adChest", typeof(AdChest) }, { "puppy", typeof(Pet) },
        { "missileTurret", typeof(HousingMissle) }, { "healTrap", typeof(LifeTimeTrap) },
        // Shots are made with what fires them (Scene.World.cs).
        { "batShot", typeof(Ammo) }, { "missile", typeof(Ammo) },
    };

    /// <summary>The enemy kind of each unit.</summary>
    static readonly System.Collections.Generic.Dictionary<string, Type> unitObjects = new System.Collections.Generic.Dictionary<string, Type>
    {
        { "slime", typeof(Charger) }, { "bat", typeof(Witch) }, { "dinoBoss", typeof(BossDino) },
    };

    /// <summary>The map's zones (arena first, then survival: the zone id is the child index), the town with its
    /// teleporters and NPCs, and the prefabs of every item and unit, pooled by id and registered by name.</summary>
    static void World(GameController game)
    {
        foreach (ItemAsset item in game.itemList.items)
        {
            Type kind;
            if (item.prefab != null) continue;
            if (!itemObjects.TryGetValue(item.name, out kind)) kind = typeof(ItemDrop);
            if (kind == typeof(Ammo)) continue;
            // Pickups on the default layer, traps (but the workbench) on the layer monsters attack, the rest interactable.
            int layer = kind == typeof(ItemDrop) || kind == typeof(GemItemDrop) ? 0
                : typeof(Trap).IsAssignableFrom(kind) && kind != typeof(WorkStationTrap) ? Definitions.kBlockTrap : Definitions.kInteractableLayer;
            item.prefab = WorldPrefab(item.name, kind, layer);
            if (kind == typeof(Pet)) item.prefab.GetComponent<Pet>().itemAsset = item;
            else item.prefab.GetComponent<Objects>().itemAsset = item;
        }
        foreach (UnitAsset unit in game.unitsList.units)
        {
            Type kind;
            if (unit.prefab != null || !unitObjects.TryGetValue(unit.name, out kind)) continue;
            unit.prefab = WorldPrefab(unit.name, kind, 21);
            unit.prefab.GetComponent<Unit>().unit = unit;
        }
        FastPoolManager.GetPool(10002, Prefab(new GameObject("deathEffect")));

        Transform map = game.map.transform;
        var arena = Zone<ArenaMapController>(map, "arena", 0);
        Array(arena, "spawnPoints", 2);
        var survival = Zone<SurvivalZoneController>(map, "survival", 1);
        survival.dayReward = game.survivalCurrency;
        foreach (Zone zone in new Zone[] { arena, survival })
        {
            var exit = Place<Teleporter>(zone.transform, "portal", "exit", 5);
            exit.exit = true;
            exit.fromZone = zone.zoneAsset.zoneId;
            exit.zoneAsset = AssetLoader.Load<ZoneAsset>("town");
        }

        // The town: its portals to the zones, its NPCs and a few things to harvest, open and break.
        Transform town = game.town.transform;
        game.town.entry.localPosition = new Vector3(2, 0, 0);
        game.map.townEntry.position = game.town.entry.position;
        Place<Teleporter>(town, "portal", "toArena", 20).zoneAsset = AssetLoader.Load<ZoneAsset>("arena");
        Place<Teleporter>(town, "portal", "toSurvival", 24).zoneAsset = AssetLoader.Load<ZoneAsset>("survival");
        Npc(town, typeof(Crafter), "Crafter", 6);
        var store = (StoreKeeper)Npc(town, typeof(StoreKeeper), "Merchant", 8);
        store.shopItems = new[] { "apple", "bread", "spikeTrap", "regenRing" }.Select(n => AssetLoader.Load<ItemAsset>(n)).ToArray();
        store.quests = AssetLoader.Load<QuestAsset>("woodQuest");
        Npc(town, typeof(StorageKeeper), "Banker", 10);
        Npc(town, typeof(GateKeeper), "Gatekeeper", 12);
        Npc(town, typeof(NpcIAP), "Jeweler", 14);
        Spawn(town, "tree", 30);
        Spawn(town, "rock", 32);
        Spawn(town, "lockedChest", 34).GetComponent<LockedChest>().requiredKey = AssetLoader.Load<ItemAsset>("key");
        var wall = Place<WallToHouseEvent>(town, "wall", "wall", 40);
        wall.quest = AssetLoader.Load<QuestAsset>("wallQuest");
    }

    /// <summary>A scene object of the given kind at x, with the parts world objects have.</summary>
    static T Place<T>(Transform parent, string sprite, string name, float x) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0, 0);
        go.layer = 8;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<PhotonView>();
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(sprite);
        var c = go.AddComponent<T>();
        SceneLoader.Fill(go);
        return c;
    }

    /// <summary>An NPC: its body (child 0: animator and sprite), collider and script.</summary>
    static Npc Npc(Transform town, Type kind, string npcName, float x)
    {
        var go = new GameObject(npcName);
        go.transform.SetParent(town, false);
        go.transform.localPosition = new Vector3(x, 0, 0);
        go.layer = 24;
        Body(go);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<PhotonView>();
        var npc = (Npc)go.AddComponent(kind);
        npc.npcName = npcName;
        SceneLoader.Fill(go);
        return npc;
    }

    /// <summary>A copy of an item's world object standing in the scene.</summary>
    static GameObject Spawn(Transform parent, string item, float x)
    {
        var go = UnityEngine.Object.Instantiate(AssetLoader.Load<ItemAsset>(item).prefab, parent);
        go.name = item;
        go.transform.localPosition = new Vector3(x, 0, 0);
        return go;
    }

    /// <summary>A unit's body: child 0 with the animator and the sprite.</summary>
    static void Body(GameObject unit)
    {
        var body = new GameObject("body");
        body.transform.SetParent(unit.transform, false);
        body.AddComponent<Animator>();
        body.AddComponent<SpriteRenderer>();
    }

    static T Zone<T>(Transform map, string name, float x) where T : Zone
    {
        var go = new GameObject(name);
        go.transform.SetParent(map, false);
        go.transform.localPosition = new Vector3(1000 * (x + 1), 0, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.GetComponent<BoxCollider2D>().size = new Vector2(60, 20);
        go.AddComponent<PhotonView>();
        var zone = go.AddComponent<T>();
        zone.zoneAsset = AssetLoader.Load<ZoneAsset>(name);
        SceneLoader.Fill(go);
        return zone;
    }

    /// <summary>A world object prefab: its script, a collider, a body, a view and a sprite.</summary>
    static GameObject WorldPrefab(string name, Type kind, int layer)
    {
        var go = new GameObject(name);
        go.transform.SetParent(prefabs, false);
        go.layer = layer;
        if (typeof(Unit).IsAssignableFrom(kind)) Body(go);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<PhotonView>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent(kind);
        SceneLoader.Fill(go);
        // The zone a resource stands in is set when it spawns there.
        var resource = go.GetComponent<Resource>();
        if (resource != null) Share(resource, "myZone", null);
        PhotonNetwork.PrefabRegistry[name] = go;
        return go;
    }

    /// <summary>The player NetworkManager spawns by name: body, collider, view, look and weapon hitbox.</summary>
    static GameObject PlayerPrefab()
    {
        var player = new GameObject("Player");
        player.transform.SetParent(prefabs, false);
        player.layer = 10;
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<PhotonView>();
        new GameObject("sprite").AddComponent<PlayerSprite>().transform.SetParent(player.transform, false);
        var controller = player.AddComponent<PlayerController>();
        Prefab(player);
        Array(controller, "legSprites", 2);
        Array(controller, "armSprites", 2);
        Get<WeaponTrigger>(controller, "weaponTrigger").transform.localPosition = new Vector3(0.5f, 0, 0);
        return player;
    }

    /// <summary>Puts the parts under a container object.</summary>
    static void Under(GameObject container, params object[] parts)
    {
        foreach (object part in parts)
        {
            var go = part as GameObject ?? ((Component)part).gameObject;
            go.transform.SetParent(container.transform, false);
        }
    }

    /// <summary>Makes count children of parent carrying T (filled), in sibling order.</summary>
    static T[] Children<T>(Transform parent, int count, Action<T, int> init) where T : Component
    {
        var list = new T[count];
        for (int i = 0; i < count; i++)
        {
            var go = new GameObject(typeof(T).Name + "_" + i);
            go.transform.SetParent(parent, false);
            list[i] = go.AddComponent<T>();
            SceneLoader.Fill(go);
            if (init != null) init(list[i], i);
        }
        return list;
    }

    /// <summary>Fills an array field with count new children (plain objects or filled components).</summary>
    static void Array(Component owner, string field, int count)
    {
        var f = Field(owner, field);
        Type type = f.FieldType.GetElementType();
        var holder = new GameObject(field).transform;
        holder.SetParent(owner.transform, false);
        var array = System.Array.CreateInstance(type, count);
        for (int i = 0; i < count; i++)
        {
            var go = new GameObject(field + "_" + i);
            go.transform.SetParent(holder, false);
            if (type == typeof(GameObject)) { array.SetValue(go, i); continue; }
            array.SetValue(go.AddComponent(type), i);
            SceneLoader.Fill(go);
        }
        f.SetValue(owner, array);
    }

    /// <summary>Points a GameObject field at a part the scene shares, which moves to the field's place.</summary>
    static void ShareObject(Component owner, string field, GameObject shared)
    {
        var old = Get<GameObject>(owner, field);
        shared.transform.SetParent(old.transform.parent, false);
        UnityEngine.Object.DestroyImmediate(old);
        Set(owner, field, shared);
    }

    /// <summary>Points a field at a part the scene shares, in place of the copy the filling made.</summary>
    static void Share(Component owner, string field, Component shared)
    {
        var old = Get<Component>(owner, field);
        if (old != null && old != shared) UnityEngine.Object.DestroyImmediate(old.gameObject);
        Set(owner, field, shared);
    }

    /// <summary>Turns an object into a prefab: moved under the inactive holder, given its components, filled.</summary>
    static GameObject Prefab(GameObject go, params Type[] components)
    {
        go.transform.SetParent(prefabs, false);
        foreach (Type t in components) go.AddComponent(t);
        SceneLoader.Fill(go);
        return go;
    }

    static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    static T Get<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    static System.Reflection.FieldInfo Field(object target, string name)
    {
        for (Type t = target.GetType(); ; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f != null) return f;
        }
    }
}
