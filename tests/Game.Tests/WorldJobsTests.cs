using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world jobs J22–J32 (shared/jobs.md), played from the host's typed commands.</summary>
public class WorldJobsTests : GameTest
{
    /// <summary>Holds the arrow for that long.</summary>
    void Walk(string arrow, float seconds)
    {
        Run("ActionButton.Move" + arrow + " true");
        Run("wait " + seconds);
        Run("ActionButton.Move" + arrow + " false");
    }

    /// <summary>Empties the hotbar's slots 2 to 4 and fills them with these items, in order.</summary>
    void HotbarWith(params string[] items)
    {
        for (int slot = 1; slot < 4; slot++)
            Inv.RemoveItems(Inv.InventorySlotItemId(slot), Inv.InventorySlotItemQty(slot));
        foreach (string item in items)
            Inv.AddToInventory(Item(item), item == "spikeTrap" ? 2 : 1);
    }

    /// <summary>From town: the Gatekeeper's panel opens the survival portal, which the player hits to go in.</summary>
    void WalkIntoSurvival()
    {
        Walk("Right", 3.2f);
        Swing();
        Run("UI_TeleportButton#2.Activate");
        Run("wait 1");
        Walk("Right", 4.4f);
        Swing();
        Run("wait 0.5");
        Assert.Equal(1, game.map.myCurrentZone);
    }

    /// <summary>Holds the attack button, turning to the enemy, until it dies or the time is up.</summary>
    bool FightUntilDead(Enemy enemy, float seconds, System.Action<string> seen)
    {
        Run("ActionButton.Down");
        for (float t = 0; t < seconds && enemy.alive; t += 0.25f)
        {
            float dx = enemy.transform.position.x - game.player.Position.x;
            if (dx < 0 != game.player.Left || Mathf.Abs(dx) > 1.2f) Walk(dx < 0 ? "Left" : "Right", Mathf.Abs(dx) > 1.2f ? 0.2f : 0.05f);
            else Run("wait 0.2");
            seen(Screen());
        }
        Run("ActionButton.Up");
        return !enemy.alive;
    }

    /// <summary>Waits that long, walking away from any monster that comes within 8.</summary>
    void KeepAway(Zone zone, float seconds)
    {
        for (float until = Time.time + seconds; Time.time < until; )
        {
            Enemy near = zone.enemiesSpawned.Where(e => e.alive).OrderBy(e => Mathf.Abs(e.transform.position.x - game.player.Position.x)).FirstOrDefault();
            if (near != null && Mathf.Abs(near.transform.position.x - game.player.Position.x) < 8)
                Walk(near.transform.position.x < game.player.Position.x ? "Right" : "Left", 0.5f);
            else Run("wait 0.5");
        }
    }

    [Fact]
    public void J22_PlayerWalksJumpsOnStaminaAndSwingsWithACooldown()
    {
        NewGame();
        Pick(1);
        Assert.Equal("woodSword", game.player.EquippedWeapon.name);

        float x = game.player.Position.x;
        Walk("Right", 1);
        Assert.InRange(game.player.Position.x - x, 2.5f, 3.5f);
        Assert.False(game.player.Left);

        // A jump off the ground is free; each jump in the air costs 1 stamina; with none left it is refused.
        Rigidbody2D body = game.player.GetComponent<Rigidbody2D>();
        Run("PlayerController.Jump");
        Assert.True(game.player.Position.y > 0);
        int jumps = 0;
        while (!Screen().Contains("stamina/text: 0/5") && jumps++ < 7) Run("PlayerController.Jump");
        Assert.InRange(jumps, 5, 6);
        float rising = body.velocity.y;
        Run("PlayerController.Jump");
        Assert.True(body.velocity.y < rising);
        // Stamina comes back 1 every 2.5 s; the player lands where it jumped from.
        Run("wait 4");
        Assert.InRange(game.player.Stats.currentStamina, 1, 2);
        Assert.Contains("stamina/text: " + game.player.Stats.currentStamina + "/5", Screen());
        Run("wait 10");
        Assert.Equal(0, game.player.Position.y);

        // The Gatekeeper stands at 12: a swing talks to him; a second press inside the cooldown does nothing.
        Walk("Right", 2.1f);
        Swing();
        Assert.Contains("teleport/mainContainer", Screen());
        Swing();
        Assert.Contains("teleport/mainContainer", Screen());
        Run("wait 0.5");
        Swing();
        Assert.DoesNotContain("teleport/mainContainer", Screen());
        Run("wait 0.5");
        Walk("Left", 0.3f);
        Assert.True(game.player.Left);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J23_EnemiesChargeJumpAndShootAndAKilledOneDropsItsLoot()
    {
        NewGame();
        Inv.AddToInventory(Item("steelSword"), 1);
        Pick(5);
        WalkIntoSurvival();
        Zone zone = game.map.CurrentZone;

        // By day no monster comes; a slime (Charger) put 2 to the right sees the player and charges.
        Run("SurvivalZoneController.AddEnemy 62 0 slime");
        Enemy slime = zone.enemiesSpawned.Single();
        Assert.IsType<Charger>(slime);
        Assert.Equal(100, slime.hp);
        // A swing the other way hits nothing.
        Walk("Left", 0.05f);
        Swing();
        Assert.Equal(100, slime.hp);
        bool numbers = false, knocked = false;
        Assert.True(FightUntilDead(slime, 40, screen =>
        {
            numbers |= screen.Contains("damageText(Clone): 8");
            knocked |= slime.transform.position.y > zone.transform.position.y;
        }));
        Assert.True(numbers && knocked);
        Assert.Empty(zone.enemiesSpawned);
        Run("wait 1");
        Assert.False(slime.gameObject.activeInHierarchy);
        ItemDrop[] loot = zone.spawned.OfType<ItemDrop>().ToArray();
        Assert.InRange(loot.Length, 1, 2);
        Assert.All(loot, o => Assert.Contains(o.itemAsset.name, new[] { "coinCurrency", "rawMeat", "gem" }));

        // A bat (Witch) keeps its distance and shoots: its bullet flies through Ammo and hurts the player.
        float x = game.player.Position.x - zone.transform.position.x;
        Run("SurvivalZoneController.AddEnemy " + (x + 3) + " 0 bat");
        Enemy bat = zone.enemiesSpawned.Single();
        Assert.IsType<Witch>(bat);
        int hp = game.player.Stats.currentHP;
        Ammo shot = null;
        for (int i = 0; i < 40 && shot == null; i++)
        {
            Run("wait 0.1");
            shot = Object.FindObjectsOfType<Ammo>().FirstOrDefault(a => a.gameObject.activeInHierarchy);
        }
        Assert.Equal("batShot", shot.ammo.name);
        Run("wait 1.5");
        Assert.True(game.player.Stats.currentHP < hp);

        // The dino boss (BossDino) winds up, then charges or jumps.
        Run("SurvivalZoneController.AddEnemy " + (x - 4) + " 0 dinoBoss");
        Enemy boss = zone.enemiesSpawned.Single(e => e is BossDino);
        Assert.Equal(1000, boss.hp);
        Animator look = boss.GetComponentInChildren<Animator>();
        bool charging = false;
        for (int i = 0; i < 50 && !charging; i++)
        {
            Run("wait 0.1");
            charging = look.GetBool(Definitions.anim_Charging);
        }
        Assert.True(charging);
        Vector3 from = boss.transform.position;
        bool moved = false;
        for (int i = 0; i < 25 && !moved; i++)
        {
            Run("wait 0.1");
            moved = Mathf.Abs(boss.transform.position.x - from.x) > 1 || boss.transform.position.y > from.y + 0.5f;
        }
        Assert.True(moved);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J24_HazardsPoisonAndFatigueHurtTheRingGuardsAndArmorBlocks()
    {
        NewGame();
        foreach (string item in new[] { "poisonMushroom", "antidoteRing", "leatherArmor" })
            Inv.AddToInventory(Item(item), 1);
        WalkIntoSurvival();

        // The piston left of the entry hurts for 1, with a damage number.
        Walk("Left", 1.2f);
        Assert.Contains("hp/text: 9/10", Screen());
        Assert.Contains("damageText(Clone): 1", Screen());
        Walk("Right", 0.6f);

        // Eaten, the poison mushroom takes 1 HP every 2 s while it lasts (10 s).
        Run("wait 1");
        Pick(5);
        Run("wait 0.5");
        Swing();
        Assert.Contains("[Poison]", Screen());
        Run("wait 4.1");
        Assert.Contains("hp/text: 7/10", Screen());
        Run("wait 8");
        Assert.Contains("hp/text: 4/10", Screen());
        Assert.DoesNotContain("[Poison]", Screen());

        // Fatigue (a monster's special attack) holds stamina back while it lasts (10 s).
        Run("PlayerController.AddStatus Fatigue");
        Assert.Contains("[Fatigue]", Screen());
        Run("wait 3");
        Run("PlayerController.Jump");
        Run("PlayerController.Jump");
        Assert.Contains("stamina/text: 4/5", Screen());
        Run("wait 6");
        Assert.Contains("stamina/text: 4/5", Screen());
        Run("wait 5");
        Assert.Contains("stamina/text: 5/5", Screen());

        // Worn, the antidote ring turns poison away; the leather armor adds 2 HP and blocks a little.
        Run("HudController.ShowInventory true");
        Drag("UI_InventorySlot#6", "UI_EquipementSlot#4");
        Drag("UI_InventorySlot#7", "UI_EquipementSlot#2");
        Run("HudController.ShowInventory true");
        Run("PlayerController.AddStatus Poison");
        Assert.DoesNotContain("[Poison]", Screen());
        Assert.Contains("hp/text: 4/12", Screen());
        Run("PlayerController.TakeDamage 3");
        Assert.InRange(game.player.Stats.currentHP, 1, 3);

        // A damage number shown under a parent (the zone, up at 30) rises from its own spot.
        var text = FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastInstantiate().GetComponent<DamageText>();
        text.SetDamage(8, game.map.CurrentZone.transform, false, game.player.Position);
        Run("wait 1.1");
        Assert.InRange(text.transform.position.y - game.player.Position.y, 1, 1.5f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J25_DeathEndsTheRunWithAGameOverAndASurvivalRewardByDaysThenTownRefills()
    {
        NewGame();
        WalkIntoSurvival();
        Assert.True(game.hud.suicideButton.activeInHierarchy);

        // Day 1: past the exit portal the pit kills at once; the game over shows no reward before day 7.
        Walk("Left", 7);
        Assert.True(game.player.dead);
        Run("wait 2");
        Assert.Equal(-1, game.map.myCurrentZone);
        Assert.True(game.hud.gameover.gameObject.activeInHierarchy);
        Assert.False(game.hud.gameover.reward.activeInHierarchy);
        Run("UI_Gameover.ReturnToTown");
        Assert.False(game.player.dead);
        Assert.False(game.hud.gameover.gameObject.activeInHierarchy);
        Assert.Contains("hp/text: 10/10", Screen());
        Assert.Contains("mp/text: 5/5", Screen());

        // Day 8: the suicide button ends the run; the game over counts the days and gives the first reward.
        WalkIntoSurvival();
        Run("TimeController.SetTime 0 8");
        Run("PlayerController.Suicide");
        Run("wait 2");
        Assert.Contains("score: 8" + Definitions.kDaysRewardText, Screen());
        Assert.Contains("rewardImage: [key]", Screen());
        Assert.True(Inv.HaveItems(Item("key").id, 1));
        Run("UI_Gameover.ReturnToTown");
        Assert.Equal(new Vector3(2, 0, 0), game.player.Position);

        // A slime whose hit kills the player while it winds up a charge gives the charge up.
        WalkIntoSurvival();
        Run("PlayerController.TakeDamage 9");
        Run("SurvivalZoneController.AddEnemy 60.5 0 slime");
        Animator slime = game.map.CurrentZone.enemiesSpawned.Single().GetComponentInChildren<Animator>();
        for (int i = 0; i < 30 && !game.player.dead; i++) Run("wait 0.1");
        Run("wait 2");
        Assert.False(slime.GetBool(Definitions.anim_Charging));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J26_TrapsHurtMonstersAndWearOutTheTurretFiresItsAmmoTheTotemHealsThenExpires()
    {
        NewGame();
        HotbarWith("spikeTrap", "missileTurret", "healTrap");

        // In the survival zone: hurt by the piston, the player stands on a healing totem, which heals 1 every 2 s
        // and expires after 10 s.
        WalkIntoSurvival();
        Zone zone = game.map.CurrentZone;
        Walk("Left", 1.2f);
        Walk("Right", 0.6f);
        Assert.Contains("hp/text: 9/10", Screen());
        Pick(4);
        Run("wait 0.5");
        Swing();
        LifeTimeTrap totem = zone.spawned.OfType<LifeTimeTrap>().Single();
        Run("wait 2.1");
        Assert.Contains("hp/text: 10/10", Screen());
        Run("wait 9");
        Assert.False(totem.gameObject.activeInHierarchy);

        // The missile turret fires at the monsters in its range every 2 s until its 5 missiles are spent.
        Pick(3);
        Run("wait 0.5");
        Swing();
        GunTrap turret = zone.spawned.OfType<GunTrap>().Single();
        Walk("Right", 2);
        float x = turret.transform.position.x - zone.transform.position.x;
        for (int i = 0; i < 40 && turret.CurrentAmmo > 0; i++)
        {
            if (!zone.enemiesSpawned.Any(e => Mathf.Abs(e.transform.position.x - turret.transform.position.x) < 4))
                Run("SurvivalZoneController.AddEnemy " + (x + 1) + " 0 slime");
            Run("wait 1");
        }
        Assert.Equal(0, turret.CurrentAmmo);
        Assert.Contains("missileTurret(Clone)/ammoText: 0", Screen());
        Assert.Contains(zone.enemiesSpawned, e => e.hp < 100);

        // A spike trap hurts the slimes that come onto it; they attack it back until it wears out.
        Walk("Right", 4);
        Pick(2);
        Run("wait 0.5");
        Swing();
        Trap spikes = zone.spawned.OfType<Trap>().Last();
        Assert.Equal(1, Inv.InventorySlotItemQty(1));
        Walk("Right", 4);
        x = spikes.transform.position.x - zone.transform.position.x;
        int before = zone.enemiesSpawned.Count;
        for (int i = 0; i < 10 && spikes.alive; i++)
        {
            Run("SurvivalZoneController.AddEnemy " + x + " 0 slime");
            Run("wait 3");
        }
        Assert.False(spikes.alive);
        Assert.All(zone.enemiesSpawned.Skip(before), e => Assert.True(e.hp < 100));
        Run("wait 1");
        Assert.False(spikes.gameObject.activeInHierarchy);
        Assert.DoesNotContain(spikes, zone.spawned);

        // A slime that comes onto a worn-out spike trap while it fades away is not hurt.
        Walk("Right", 4);
        Swing();
        spikes = zone.spawned.OfType<Trap>().Last();
        Walk("Right", 4);
        x = spikes.transform.position.x - zone.transform.position.x;
        for (int i = 0; i < 300 && spikes.alive; i++)
        {
            if (i % 30 == 0) Run("SurvivalZoneController.AddEnemy " + x + " 0 slime");
            Run("wait 0.1");
        }
        Run("SurvivalZoneController.AddEnemy " + x + " 0 slime");
        Run("wait 0.2");
        Assert.Equal(100, zone.enemiesSpawned.Last().hp);

        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J27_TheEquippedPetIsSummonedOneAtATimeFollowsAndFights()
    {
        NewGame();
        HotbarWith("puppy");
        WalkIntoSurvival();
        Zone zone = game.map.CurrentZone;
        Pick(2);
        Run("wait 0.5");
        Swing();
        Pet pet = Object.FindObjectsOfType<Pet>().Single(p => p.gameObject.activeInHierarchy);
        Run("wait 0.5");
        Assert.InRange(pet.transform.position.x - game.player.Position.x, 0.5f, 1.5f);

        // Summoned again, the old pet goes: one at a time.
        Run("wait 0.5");
        Swing();
        Run("wait 0.5");
        Assert.Single(Object.FindObjectsOfType<Pet>(), p => p.gameObject.activeInHierarchy);
        pet = Object.FindObjectsOfType<Pet>().Single(p => p.gameObject.activeInHierarchy);

        // It follows the player and bites a slime near it.
        Walk("Right", 3);
        Run("wait 2");
        Assert.InRange(Mathf.Abs(pet.transform.position.x - game.player.Position.x), 0, 2);
        float x = game.player.Position.x - zone.transform.position.x;
        Run("SurvivalZoneController.AddEnemy " + (x + 3) + " 0 slime");
        Enemy slime = zone.enemiesSpawned.Single();
        for (int i = 0; i < 20 && slime.hp == 100; i++) Run("wait 0.5");
        Assert.True(slime.hp < 100);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J28_TheGatekeeperOpensAPaidPortalTheZoneIsEnteredAndLeft()
    {
        NewGame();
        Walk("Right", 3.2f);
        Swing();
        Assert.Contains("zonePrefab(Clone)/title: Arena", Screen());
        Assert.Contains("zonePrefab(Clone)/requireCost: 10", Screen());

        // The arena costs 10 coins: without them it stays shut.
        Run("UI_TeleportButton.Activate");
        Run("wait 0.5");
        Assert.Contains(Definitions.kZoneCostNeed, Screen());
        Assert.Equal(-1, game.town.GetActiveTeleporter());

        Inv.AddToInventory(game.coinCurrency, 12);
        Run("UI_TeleportButton.Activate");
        Run("wait 0.5");
        Assert.DoesNotContain("zonePrefab(Clone)", Screen());
        Assert.True(Inv.HaveItems(game.coinCurrency.id, 2));
        Assert.False(Inv.HaveItems(game.coinCurrency.id, 3));
        Assert.Contains("town/toArena/title: Arena", Screen());

        // Hit, the portal takes the player into the arena and closes behind him (closeOnUse).
        Walk("Right", 2.9f);
        Swing();
        Run("wait 0.5");
        Assert.Equal(0, game.map.myCurrentZone);
        Assert.Equal(game.map.ZoneEntryPoint(0).x, game.player.Position.x);
        Assert.Equal(-1, game.town.GetActiveTeleporter());
        Assert.True(game.hud.suicideButton.activeInHierarchy);

        // The exit portal, 5 to the right, takes him back to town.
        Walk("Right", 1.6f);
        Swing();
        Run("wait 0.5");
        Assert.Equal(-1, game.map.myCurrentZone);
        Assert.Equal(game.map.townEntry.position.x, game.player.Position.x);
        Assert.False(game.hud.suicideButton.activeInHierarchy);
        Assert.Empty(game.map.Zone(0).enemiesSpawned);
        // Offline there is no host elsewhere: no host portal.
        Assert.False(game.town.hostPortal.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J29_TheArenaSendsWavesThenWarnsOfTheBossAfter180sAndSpawnsIt()
    {
        NewGame();
        Inv.AddToInventory(game.coinCurrency, 10);
        Walk("Right", 3.2f);
        Swing();
        Run("UI_TeleportButton.Activate");
        Run("wait 0.5");
        Walk("Right", 2.9f);
        Swing();
        float start = Time.time;
        Run("wait 0.5");
        Zone arena = game.map.CurrentZone;
        Assert.IsType<ArenaMapController>(arena);
        Assert.True(InAudio.Music.IsPlaying(game.sound.musicGroups[2]));

        // Waves come from the spawn points every 2 to 5 s; the player keeps out of their way.
        Walk("Right", 20);
        Assert.True(arena.enemiesSpawned.Count > 3);
        KeepAway(arena, start + 178 - Time.time);
        Assert.DoesNotContain(Definitions.kImminentBoss, Screen());
        Assert.DoesNotContain(arena.enemiesSpawned, e => e is BossDino);
        KeepAway(arena, start + 182 - Time.time);
        Assert.Contains(Definitions.kImminentBoss, Screen());
        int count = arena.enemiesSpawned.Count;
        KeepAway(arena, 5);
        Assert.Contains(arena.enemiesSpawned, e => e is BossDino);
        // No more waves after the warning.
        KeepAway(arena, 10);
        Assert.Equal(count + 1, arena.enemiesSpawned.Count);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J30_SurvivalNightsBringWavesDaysRewardLeavingSavesAndContinueRestores()
    {
        NewGame();
        HotbarWith("spikeTrap");
        WalkIntoSurvival();
        var survival = (SurvivalZoneController)game.map.CurrentZone;
        Assert.Contains("clock/day: Day 1", Screen());

        // By day no monster comes; at night (hour 16) they come near the player, with the night music.
        KeepAway(survival, 100);
        Assert.Empty(survival.enemiesSpawned);
        while (game.time.dayTime) KeepAway(survival, 1);
        Assert.True(InAudio.Music.IsPlaying(game.sound.musicGroups[1]));
        KeepAway(survival, 6);
        Assert.NotEmpty(survival.enemiesSpawned);

        // A new day past the second gives the day's reward: the clock (synced to 23:00 of day 2) turns to day 3.
        Assert.False(Inv.HaveItems(game.survivalCurrency.id, 1));
        Run("TimeController.SetTime 23 2");
        KeepAway(survival, 10.5f);
        Assert.Contains("clock/day: Day 3", Screen());
        Assert.True(Inv.HaveItems(game.survivalCurrency.id, 1));

        // Leaving the game saves the zone: its trap, its monsters, the time and the day.
        Pick(2);
        Run("wait 0.5");
        Swing();
        int monsters = survival.enemiesSpawned.Count(e => e.alive);
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        Assert.Equal(1, game.CheckSavedZone());

        // The next run continues it: back in the survival zone, all of it is there again.
        Start();
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        Assert.Contains("readyContinue/label: Continue", Screen());
        Run("UI_Menu.SinglePlayer");
        Run("wait 1");
        WalkIntoSurvival();
        survival = (SurvivalZoneController)game.map.CurrentZone;
        Assert.Contains("clock/day: Day 3", Screen());
        Assert.Single(survival.spawned.OfType<Trap>());
        Assert.Equal(monsters, survival.enemiesSpawned.Count);

        // Out through the exit portal, the zone is reset (offline, back in town the whole map is).
        Walk("Left", 3.3f);
        Swing();
        Run("wait 0.5");
        Assert.Equal(-1, game.map.myCurrentZone);
        Assert.Empty(survival.enemiesSpawned);
        Assert.Empty(survival.spawned);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J31_ADayTurnsTheClockTintsTheBackgroundSwitchesTheMusicAndCountsTheDay()
    {
        NewGame();
        SpriteRenderer sky = game.background.GetComponentInChildren<SpriteRenderer>();
        var vignette = Camera.main.GetComponent<Colorful.FastVignette>();
        Assert.Equal(Color.white, sky.color);
        Assert.Equal(35, vignette.Darkness);
        // The day count shows only in the survival zone.
        Assert.DoesNotContain("clock/day", Screen());

        // One hour is 10 s: the clock turns 15 degrees an hour; sunset at 11, dusk at 14, night at 16.
        float angle = game.hud.clock.spinner.localEulerAngles.z;
        Run("wait " + (113 - Time.time));
        Assert.Equal(11, game.time.currentTime);
        Assert.Equal((angle + 165) % 360, game.hud.clock.spinner.localEulerAngles.z, 1);
        Assert.Equal(new Color(1f, 0.85f, 0.63f), sky.color);
        Assert.Equal(45, vignette.Darkness);
        Run("wait " + (143 - Time.time));
        Assert.Equal(new Color(0.875f, 0.65f, 0.96f), sky.color);
        Assert.Equal(55, vignette.Darkness);
        Run("wait " + (164 - Time.time));
        Assert.False(game.time.dayTime);
        Assert.Equal(new Color(0.25f, 0.25f, 0.25f), sky.color);
        Assert.True(InAudio.Music.IsPlaying(game.sound.musicGroups[1]));
        Assert.Equal(65, vignette.Darkness);

        // At 24 the next day begins: its colours and music come back.
        Run("wait " + (244 - Time.time));
        Assert.Equal(2, (int)game.time.day);
        Assert.True(game.time.dayTime);
        Assert.Equal(Color.white, sky.color);
        Assert.True(InAudio.Music.IsPlaying(game.sound.musicGroups[0]));
        Assert.False(InAudio.Music.IsPlaying(game.sound.musicGroups[1]));

        // Set from night to a morning hour (as a saved zone or the host's clock does), it is day again.
        Run("TimeController.SetTime 17 2");
        Run("TimeController.SetTime 5 2");
        Assert.True(game.time.dayTime);
        Assert.Equal(Color.white, sky.color);
        Assert.True(InAudio.Music.IsPlaying(game.sound.musicGroups[0]));

        // Out of a game the clock stands still (once the hour under way is out).
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        Run("wait 10");
        int hour = game.time.currentTime;
        Run("wait 30");
        Assert.Equal(hour, game.time.currentTime);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J32_AQuestIsToldCompletedWithItsItemsUnlessTheInventoryIsFullAndTheWallNeedsItsTool()
    {
        NewGame();
        ItemAsset wood = Item("wood"), axe = Item("axe");
        Inv.AddToInventory(Item("ironPickaxe"), 1);

        // On the way the sign (at 4) says one of its two lines (both start "The ").
        Assert.DoesNotContain("town/sign/text", Screen());
        Walk("Right", 1.9f);
        Assert.Contains("town/sign/text: The ", Screen());

        // The Merchant (at 8) tells his quest, typed out with his talking head.
        Swing();
        Run("wait 0.6");
        Assert.Contains("conversation/mainContainer/npcName: Merchant", Screen());
        Assert.Contains("conversation/mainContainer/text: Bring me 5 wood, traveller.", Screen());
        Run("UI_Conversation.Next");
        Assert.DoesNotContain("conversation/mainContainer", Screen());

        // With the wood but a full inventory he can't give the reward: the quest stays open.
        Inv.AddToInventory(wood, 5);
        while (Inv.AddToInventory(axe, 1)) { }
        Run("wait 0.5");
        Swing();
        Run("wait 0.6");
        Assert.Contains(Definitions.kInventoryFullText, Screen());
        Assert.Contains("text: Bring me 5 wood, traveller.", Screen());
        Run("UI_Conversation.Next");
        Assert.True(Inv.HaveItems(wood.id, 5));

        // With room, the wood is taken, the reward given and the next quest of the chain is told.
        Inv.RemoveItems(axe.id, 10);
        Run("wait 0.5");
        Swing();
        Run("wait 0.6");
        Assert.Contains("text: Thank you! Here are some coins.", Screen());
        Run("UI_Conversation.Next");
        Assert.False(Inv.HaveItems(wood.id, 1));
        Assert.True(Inv.HaveItems(game.coinCurrency.id, 10));
        Run("wait 0.5");
        Swing();
        Run("wait 0.6");
        Assert.Contains("text: Now bring me 5 stone.", Screen());
        Run("UI_Conversation.Next");

        // The story wall (at 40) wants the iron pickaxe: the plain one won't do; five blows break it.
        while (game.player.Position.x < 39) Walk("Right", 0.1f);
        Pick(3);
        Run("wait 0.5");
        Swing();
        Assert.Contains(Definitions.kNeedBetterEquipement, Screen());
        Pick(5);
        for (int i = 0; i < 5; i++)
        {
            Run("wait 0.5");
            Swing();
        }
        Run("wait 1");
        Assert.False(game.town.GetComponentInChildren<WallToHouseEvent>(true).gameObject.activeSelf);
        Assert.True(Inv.HaveItems(game.coinCurrency.id, 15));
        Assert.True(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=quest_3"));
        Assert.Empty(EngineLoop.Errors);
    }
}
