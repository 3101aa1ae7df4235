using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The core rules: gems, the account uid, the survival-zone save, status effects and equipment bonuses.
/// </summary>
public class CoreTests : IDisposable
{
    readonly string dir;

    public CoreTests()
    {
        EngineLoop.Reset();
        dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(dir, true);
    }

    static GameController NewGameController()
    {
        return new GameObject("GameController").AddComponent<GameController>();
    }

    // A GameController with the part of the HUD the goods write to (inactive, so no Awake runs).
    static GameController WithGoods()
    {
        GameController gc = NewGameController();
        GameObject hud = new GameObject("hud");
        hud.SetActive(false);
        gc.hud = hud.AddComponent<HudController>();
        gc.hud.uiGems = hud.AddComponent<UI_Gems>();
        gc.hud.uiGems.inGameGemCount = hud.AddComponent<TextMeshProUGUI>();
        gc.goods = new GameObject("goods").AddComponent<Goods>();
        return gc;
    }

    [Fact]
    public void GemsAreAddedAndRemovedButNotBelowZero()
    {
        GameController gc = WithGoods();

        gc.goods.AddGem(5);
        gc.goods.RemoveGems(3);
        Assert.Equal(2, gc.goods.Gems);
        Assert.Equal("2", gc.hud.uiGems.inGameGemCount.text);

        gc.goods.RemoveGems(10);
        Assert.Equal(2, gc.goods.Gems);

        // The balance is in the save.
        Goods reloaded = new GameObject("goods2").AddComponent<Goods>();
        reloaded.RefreshFromSave();
        Assert.Equal(2, reloaded.Gems);
    }

    [Fact]
    public void UidIsMadeOnceAndKeptAcrossARestart()
    {
        string first = NewGameController().uid;
        Assert.False(string.IsNullOrEmpty(first));
        Assert.True(GameController.newAcc);

        EngineLoop.Reset();
        Application.persistentDataPath = dir;
        GameController again = NewGameController();

        Assert.Equal(first, again.uid);
        Assert.False(GameController.newAcc);
    }

    [Fact]
    public void ZoneSaveIsFoundPerSlotAndDeleted()
    {
        GameController gc = NewGameController();
        gc.playerSlot = 1;
        Assert.Equal(-1, gc.CheckSavedZone());

        gc.SaveZone(3);
        Assert.Equal(3, gc.CheckSavedZone());
        gc.playerSlot = 2;
        Assert.Equal(-1, gc.CheckSavedZone());

        gc.playerSlot = 1;
        gc.DeleteZoneSave();
        Assert.Equal(-1, gc.CheckSavedZone());
    }

    [Fact]
    public void StatusIsAddedOnceAndRemoved()
    {
        Talvoria.PlayerStats stats = new Talvoria.PlayerStats();

        Assert.True(stats.AddStatus(UnitStatus.Poison));
        Assert.False(stats.AddStatus(UnitStatus.Poison));
        Assert.True(stats.HasStatus(UnitStatus.Poison));
        Assert.False(stats.CanRegenHP);

        stats.RemoveStatus(UnitStatus.Poison);
        Assert.False(stats.HasStatus(UnitStatus.Poison));
        Assert.True(stats.CanRegenHP);
    }

    [Fact]
    public void EquipmentBonusesRaiseTheMaximaAndTakingItOffLowersThem()
    {
        CharacterRaceAsset race = ScriptableObject.CreateInstance<CharacterRaceAsset>();
        race.baseHP = 10;
        race.baseMP = 5;
        race.baseStamina = 3;
        Talvoria.PlayerStats stats = new Talvoria.PlayerStats();
        stats.StatsFromBase(race);

        stats.ExtraHP(EquipSlot.Body, 4);
        stats.ExtraHP(EquipSlot.Head, 2);
        stats.ExtraMP(EquipSlot.Ring1, 1);
        Assert.Equal(16, stats.MaxHP);
        Assert.Equal(6, stats.MaxMP);
        Assert.True(stats.AddHP(100));
        Assert.Equal(16, stats.currentHP);

        stats.ExtraHP(EquipSlot.Body, 0);
        Assert.Equal(12, stats.MaxHP);
        Assert.Equal(12, stats.currentHP);
    }
}
