/*
 * Checks core game rules on a scene built by GameTest: the gem balance and its HUD count, the
 * account uid and new-account flag, the per-slot survival-zone save, status effects on
 * PlayerStats, and equipment bonuses on the stat maxima. The tests that call Start() rebuild the
 * scene on the same data folder, so what they assert afterwards is only what the save kept.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The core rules: gems, the account uid, the survival-zone save, status effects and equipment bonuses.
/// </summary>
public class CoreTests : GameTest
{
    [Fact]
    public void GemsAreAddedAndRemovedButNotBelowZero()
    {
        game.goods.AddGem(5);
        game.goods.RemoveGems(3);
        Assert.Equal(2, game.goods.Gems);
        Assert.Equal("2", game.hud.uiGems.inGameGemCount.text);

        // Removing more gems than the balance holds is refused outright: the balance stays at 2
        // rather than dropping to zero.
        game.goods.RemoveGems(10);
        Assert.Equal(2, game.goods.Gems);

        // The balance is in the save.
        Start();
        Assert.Equal(2, game.goods.Gems);
    }

    [Fact]
    public void UidIsMadeOnceAndKeptAcrossARestart()
    {
        string first = game.uid;
        Assert.False(string.IsNullOrEmpty(first));
        // The constructor's Start ran on an empty data folder, so the account counts as new; after
        // a restart on the same folder it no longer does.
        Assert.True(GameController.newAcc);

        Start();

        Assert.Equal(first, game.uid);
        Assert.False(GameController.newAcc);
    }

    [Fact]
    public void ZoneSaveIsFoundPerSlotAndDeleted()
    {
        game.playerSlot = 1;
        // -1 means the current character slot has no zone save; the save made for slot 1 is not
        // seen from slot 2.
        Assert.Equal(-1, game.CheckSavedZone());

        game.SaveZone(3);
        Assert.Equal(3, game.CheckSavedZone());
        game.playerSlot = 2;
        Assert.Equal(-1, game.CheckSavedZone());

        game.playerSlot = 1;
        game.DeleteZoneSave();
        Assert.Equal(-1, game.CheckSavedZone());
    }

    [Fact]
    public void StatusIsAddedOnceAndRemoved()
    {
        Talvoria.PlayerStats stats = new Talvoria.PlayerStats();

        Assert.True(stats.AddStatus(UnitStatus.Poison));
        // A second AddStatus of the same status returns false and adds nothing.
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
        // The race base of 10 HP plus 4 (body) and 2 (head) gives 16; 5 MP plus 1 gives 6.
        // AddHP(100) is capped at that maximum, 16.
        Assert.Equal(16, stats.MaxHP);
        Assert.Equal(6, stats.MaxMP);
        Assert.True(stats.AddHP(100));
        Assert.Equal(16, stats.currentHP);

        // A body bonus of 0 takes its 4 off: MaxHP falls to 10 + 2 = 12, and currentHP is pulled
        // down from 16 to 12 with it.
        stats.ExtraHP(EquipSlot.Body, 0);
        Assert.Equal(12, stats.MaxHP);
        Assert.Equal(12, stats.currentHP);
    }
}
