using System;
using System.IO;
using System.Reflection;
using rds;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The world rules: drops fly out and are looted, and resource nodes give in to the right tool and
/// drop their loot. Offline, on a minimal scene built here.
/// </summary>
public class WorldTests : IDisposable
{
    readonly string dir;
    readonly GameController gc;
    readonly Zone zone;

    public WorldTests()
    {
        EngineLoop.Reset();
        FastPoolManager.Reset();
        dir = Path.Combine(Path.GetTempPath(), "worldtests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        PhotonNetwork.offlineMode = true;

        gc = new GameObject("GameController").AddComponent<GameController>();
        GameObject hud = new GameObject("hud");
        hud.SetActive(false);
        gc.hud = hud.AddComponent<HudController>();
        gc.hud.uiGems = hud.AddComponent<UI_Gems>();
        gc.hud.uiGems.inGameGemCount = hud.AddComponent<TextMeshProUGUI>();
        gc.goods = new GameObject("goods").AddComponent<Goods>();
        GameObject sound = new GameObject("sound");
        sound.SetActive(false);
        gc.sound = sound.AddComponent<SoundController>();
        typeof(SoundController).GetField("soundNode", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(gc.sound, new GameObject("sfx").AddComponent<InAudioNode>());
        gc.dropManager = new GameObject("drops").AddComponent<DropManager>();

        // The map finds its zones as children when it wakes.
        GameObject map = new GameObject("map");
        map.SetActive(false);
        zone = new GameObject("zone").AddComponent<Zone>();
        zone.transform.SetParent(map.transform, false);
        zone.zoneAsset = ScriptableObject.CreateInstance<ZoneAsset>();
        gc.map = map.AddComponent<Map>();
        map.SetActive(true);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        FastPoolManager.Reset();
        Directory.Delete(dir, true);
    }

    static ItemAsset Item(int id, ItemType type)
    {
        ItemAsset item = ScriptableObject.CreateInstance<ItemAsset>();
        item.id = id;
        item.type = type;
        return item;
    }

    // An inactive prefab on a layer, with a sprite on its first child and a box collider.
    static GameObject Prefab(string name, int layer, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = layer;
        new GameObject("sprite").AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return go;
    }

    static T Pickup<T>(ItemAsset item) where T : ItemDrop
    {
        GameObject go = Prefab(item.name, Definitions.kInteractableLayer, true);
        go.AddComponent<Rigidbody2D>();
        T drop = go.AddComponent<T>();
        drop.itemAsset = item;
        item.prefab = go;
        return drop;
    }

    static GameObject Player(Vector3 at)
    {
        GameObject player = new GameObject("player");
        player.layer = Definitions.kPlayerLayer;
        player.AddComponent<BoxCollider2D>();
        player.transform.position = at;
        return player;
    }

    [Fact]
    public void DropFliesOutIsLootableAfterASecondAndIsPickedUp()
    {
        ItemAsset gem = Item(7, ItemType.Null);
        Pickup<GemItemDrop>(gem);
        Vector3 at = new Vector3(3, 1, 0);

        gc.dropManager.DropItem(at, 0, 0, gem, 4, 0, false);
        ItemDrop drop = (ItemDrop)zone.spawned[0];
        Assert.Equal(at.x, drop.transform.position.x);

        Player(at);
        EngineLoop.Tick(0.5f);
        Assert.Equal(0, gc.goods.Gems);

        EngineLoop.Tick(1f);
        Assert.Equal(4, gc.goods.Gems);
        Assert.False(drop.gameObject.activeSelf);
    }

    [Fact]
    public void ResourceGivesInToTheRightToolAndDropsItsLoot()
    {
        ItemAsset stone = Item(20, ItemType.Null);
        Pickup<ItemDrop>(stone);
        ItemAsset rock = Item(21, ItemType.Null);
        rock.toolType = ItemType.PickAxe;
        rock.maxhp = 2;
        rock.minDrop = rock.maxDrop = 1;
        rock.drops = ScriptableObject.CreateInstance<DropAssetList>();
        rock.drops.lootTable = new RDSTable();
        rock.drops.lootTable.AddEntry(new RDSItem(0, stone), 1);
        GameObject node = Prefab("rock", Definitions.kInteractableLayer, false);
        node.AddComponent<Resource>().itemAsset = rock;
        rock.prefab = node;

        Resource resource = FastPoolManager.GetPool(rock.id, rock.prefab).FastInstantiate().GetComponent<Resource>();
        resource.transform.SetParent(zone.transform, true);
        zone.AddSpawned(resource);
        resource.Init(1, 0);
        resource.myZone = zone;

        WeaponTrigger weapon = new GameObject("weapon").AddComponent<WeaponTrigger>();
        weapon.transform.position = new Vector3(1, 0, 0);
        ItemAsset axe = Item(30, ItemType.Axe);
        ItemAsset pickaxe = Item(31, ItemType.PickAxe);
        pickaxe.toolDamage = 1;

        weapon.Equip(axe);
        weapon.Swing();
        EngineLoop.Tick(0.5f);
        Assert.Equal(2, resource.currentHp);

        weapon.Equip(pickaxe);
        weapon.Swing();
        EngineLoop.Tick(0.5f);
        weapon.Swing();
        EngineLoop.Tick(1f);

        Assert.Equal(0, resource.currentHp);
        Assert.False(resource.gameObject.activeSelf);
        ItemDrop loot = (ItemDrop)zone.spawned.Find(o => o is ItemDrop);
        Assert.Same(stone, loot.itemAsset);
        Assert.True(loot.gameObject.activeSelf);
    }
}
