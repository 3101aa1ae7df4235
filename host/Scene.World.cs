using System.Linq;
using UnityEngine;

/// <summary>
/// What the world jobs need in the scene: the arena's spawn points, the survival zone laid where the
/// game expects it with its hazards, the bullets and missiles, the turret and the healing totem, the
/// flying bat, the pet, the background, the player's death effect and resurrect marker, the town's sign, the story wall's tool and the game-over rewards.
/// </summary>
public static partial class Scene
{
    static partial void WorldParts(GameController game)
    {
        // The town's portals stand closed until the Gatekeeper opens one.
        foreach (Teleporter portal in game.town.GetComponentsInChildren<Teleporter>(true))
        {
            portal.GetComponent<Collider2D>().enabled = false;
            portal.GetComponent<SpriteRenderer>().enabled = false;
        }

        Transform map = game.map.transform;
        var arena = map.GetComponentInChildren<ArenaMapController>(true);
        arena.spawnPoints[0].localPosition = new Vector3(-10, 0, 0);
        arena.spawnPoints[1].localPosition = new Vector3(10, 0, 0);

        // The survival zone lies inside the rectangle PlayerController.ValidateSurvivalZonePlayer allows,
        // its map stretching right from its origin; monsters spawn 3 above the ground, at the players' height.
        var survival = map.GetComponentInChildren<SurvivalZoneController>(true);
        survival.transform.position = new Vector3(-130, 30, 0);
        survival.map.GridWidth = 120;
        survival.ground = -3;
        survival.entryPoint.localPosition = new Vector3(60, 0, 0);
        survival.GetComponentInChildren<Teleporter>(true).transform.localPosition = new Vector3(50, 0, 0);
        var area = survival.GetComponent<BoxCollider2D>();
        area.offset = new Vector2(60, 0);
        area.size = new Vector2(120, 20);
        // Its hazards: a piston left of the entry and, past the exit portal, a pit.
        Place<LevelTraps>(survival.transform, "piston", "piston", 56);
        Place<InstaFuc>(survival.transform, "pit", "pit", 40);

        // The bat flies and shoots; the turret fires homing missiles.
        var bat = AssetLoader.Load<UnitAsset>("bat");
        bat.prefab.GetComponent<Rigidbody2D>().gravityScale = 0;
        bat.prefab.GetComponent<Rigidbody2D>().drag = 2;
        AmmoPrefab(bat.rangeAttack, Definitions.kEnemyMissile);
        var turretItem = AssetLoader.Load<ItemAsset>("missileTurret");
        AmmoPrefab(turretItem.ammo, 0).AddComponent<HomingMissle>();
        var turret = turretItem.prefab.GetComponent<HousingMissle>();
        turret.hasTrigger = false;
        turret.ammo = 5;
        turret.offsets = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            turret.offsets[i] = new GameObject("offset" + i);
            turret.offsets[i].transform.SetParent(turret.transform, false);
            turret.offsets[i].transform.localPosition = new Vector3(i - 1, 2, 0);
        }

        var puppy = AssetLoader.Load<ItemAsset>("puppy").prefab.GetComponent<Pet>();
        puppy.unit = AssetLoader.Load<UnitAsset>("puppyUnit");
        puppy.AttackPet = true;

        // The sky and the hills behind the world, tinted by the time of day.
        foreach (string layer in new[] { "sky", "hills" })
        {
            var background = new GameObject(layer).AddComponent<SpriteRenderer>();
            background.sprite = Sprite.Blank(layer);
            background.transform.SetParent(game.background.transform, false);
        }
        var player = PhotonNetwork.PrefabRegistry["Player"].GetComponent<PlayerController>();
        player.deathEffect = (DeathEffect)10002;
        // The resurrect marker a dead player shows to the others: a teammate's swing at it revives him.
        var marker = Get<GameObject>(player, "ressurectObject");
        marker.layer = Definitions.kInteractableLayer;
        marker.AddComponent<BoxCollider2D>().isTrigger = true;
        // A sign by the town's entry says one of its lines to a player walking in.
        Place<DialogTrigger>(game.town.transform, "sign", "sign", 4).dialogs = new[] { "dialog.town1", "dialog.town2" };
        game.town.GetComponentInChildren<WallToHouseEvent>(true).itemAsset = AssetLoader.Load<ItemAsset>("ironPickaxe");
        game.hud.gameover.rewards = new[] { "key", "combineScroll", "steelSword" }.Select(n => AssetLoader.Load<ItemAsset>(n)).ToArray();
    }

    /// <summary>A shot of the item: its sprite on the first child, a trigger, the Ammo that flies it.</summary>
    static GameObject AmmoPrefab(ItemAsset item, int layer)
    {
        var go = new GameObject(item.name);
        go.transform.SetParent(prefabs, false);
        go.layer = layer;
        new GameObject("sprite").AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<PhotonView>();
        go.AddComponent<Ammo>().ammo = item;
        PhotonNetwork.PrefabRegistry[item.name] = go;
        item.prefab = go;
        return go;
    }
}
