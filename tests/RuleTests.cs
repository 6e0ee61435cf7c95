/*
 * Checks the game's save-backed player data, its board geometry, skill and score tables, and its
 * services by calling the game's own classes directly. Player data cases start the game on a fresh
 * temporary save holding only the entries they pass, then read the manager back. Board cases call
 * static utilities without starting a game. Service cases reach the map or start screen first.
 * Several cases set static GlobalRef fields that the code under test reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the save, the board and the services, through the game's own classes.
/// </summary>
public class PlayerDataRuleTests
{
    /// <summary>
    /// Starts the game on a new save made of exactly these entries, then returns the manager
    /// singleton, whose values therefore come from those entries.
    /// </summary>
    static PlayerDataManager Load(params string[] save)
    {
        Play.Start(Play.NewSave(save));
        return PlayerDataManager.Instance();
    }

    [Fact]
    public void Energy_IsSpentRecoveredUpToTheCapAndUpgradedByThree()
    {
        // With one energy and a cap of five, the first use spends it to zero and the second fails.
        // Recovering nine stops at the cap of 5, and adding one at the cap changes nothing.
        // Upgrading raises the cap by three to 8 and fills energy to 8.
        var data = Load("energy_count=1", "energyMax_count=5");
        Assert.True(data.UseEnergy());
        Assert.False(data.UseEnergy());
        data.RecoverEnergy(9);
        Assert.Equal(5, data.Energy);
        data.AddOneEnergy();
        Assert.Equal(5, data.Energy);
        data.UpgradeMaxEnergy();
        Assert.Equal(8, data.EnergyMax);
        Assert.Equal(8, data.Energy);
        // Reading the prefs key shows the refilled energy was written to the save, not only held
        // in memory.
        Assert.Equal(8, PlayerPrefs.GetInt(PlayerDataManager.ENERGY_COUNT_KEY));

        // The recovery clock is kept in Unix time on a device east of UTC too.
        string zone = System.Environment.GetEnvironmentVariable("TZ");
        // Clearing the cached zone data makes .NET pick up the new TZ. The upgrade's stored
        // recovery time must then be within two seconds of Unix UTC now, so a local-time value
        // eight hours off would fail.
        System.Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
        System.TimeZoneInfo.ClearCachedData();
        try
        {
            data.UpgradeMaxEnergy();
            Assert.InRange(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - PlayerPrefs.GetInt(PlayerDataManager.LAST_ENERGY_RECOVER_TIME_KEY), 0, 2);
        }
        finally
        {
            // Restored in finally so a failed assertion does not leave the zone set for later
            // tests in the same process.
            System.Environment.SetEnvironmentVariable("TZ", zone);
            System.TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void Purchases_SpendTheStorePriceOnlyWhenTheCoinsAreThere()
    {
        // Price trace: 370 to 290 means the aimer costs 80. At 290 the three-star item fails. The
        // coin pack brings it to 490, so 490 to 190 means 300. The stone costs 150 (190 to 40),
        // and a second one fails at 40.
        var data = Load("coin_count=370");
        Assert.True(data.BuyDaoju(ItemType.SuperAimer));
        Assert.Equal(290, data.Coin);
        Assert.Equal(1, data.GetDaojuItemByType(ItemType.SuperAimer).count);
        Assert.False(data.BuyDaoju(ItemType.BuyThreeStar));
        Assert.Equal(290, data.Coin);
        data.BuyStaffWithCurrency(CoinItemType.Coin_200);
        Assert.True(data.BuyDaoju(ItemType.BuyThreeStar));
        Assert.Equal(190, data.Coin);
        Assert.True(data.BuyDaoju(ItemType.GuanyinStone));
        Assert.False(data.BuyDaoju(ItemType.GuanyinStone));
        Assert.Equal(40, data.Coin);
        Assert.Equal(1, data.GetDaojuItemByType(ItemType.GuanyinStone).count);
        // Using two stones when only one is held returns false.
        Assert.False(data.UseItem(ItemType.GuanyinStone, 2));
    }

    [Fact]
    public void NextLevel_UnlocksInAChapterButCrossesTheGateOnlyWithEnoughStars()
    {
        // Chapter 1 levels 1 to 10 unlocked at two stars each, 20 stars in all, which is not
        // enough to open chapter 2.
        string[] tenLevels = Play.Unlocked(1, 10).Concat(Enumerable.Range(1, 10).Select(s => "level_scorestar_1_" + s + "=2")).ToArray();
        var data = Load(tenLevels);
        GlobalRef.BigLevelToLoad = 1;
        GlobalRef.SmallLevelToLoad = 10;
        Assert.Equal(20, data.GetCurStarCount());
        data.UnlockNextLevel();
        Assert.False(data.GetLevelInfo(2, 1).IsUnlocked());
        Assert.False(GlobalRef.MapNewBigLevelUnlocked);

        // Level 1-10 and levels 1-1 to 1-7 rise to three stars, giving 8 × 3 + 2 × 2 = 28, which
        // does cross the gate.
        data.UpdateCurLevelInfo(9000, 3);
        for (int small = 1; small <= 7; small++) data.GetLevelInfo(1, small).UpdateScoreStar(3);
        data.UnlockNextLevel();
        Assert.True(data.GetLevelInfo(2, 1).IsUnlocked());
        Assert.True(GlobalRef.MapNewBigLevelUnlocked);

        // Inside chapter 2, finishing 2-1 opens 2-2, sets the new-level flag and clears the
        // new-chapter flag left from above.
        GlobalRef.BigLevelToLoad = 2;
        GlobalRef.SmallLevelToLoad = 1;
        data.UnlockNextLevel();
        Assert.True(data.GetLevelInfo(2, 2).IsUnlocked());
        Assert.True(GlobalRef.MapNewSmallLevelUnlocked);
        Assert.False(GlobalRef.MapNewBigLevelUnlocked);
    }

    [Fact]
    public void StarCount_StopsAtTheFirstLockedLevel()
    {
        // Level 1-2 has no unlock entry, so counting stops there and the three stars of 1-3 are
        // left out of both totals.
        var data = Load("level_scorestar_1_1=3", "level_scorestar_1_3=3", "level_unlocke_1_3=1");
        Assert.Equal(3, data.GetCurStarCount());
        Assert.Equal(3, data.GetCurMaxStarCount());
    }

    [Fact]
    public void LevelInfo_KeepsTheBestScoreAndStarsOfUnlockedLevelsOnly()
    {
        // The empty save leaves 3-4 locked, so the score of 500 is ignored. Once it is unlocked,
        // 1200 beats 900 and two stars beat one. A fresh LevelInfo reads back the kept values.
        Load();
        var info = new LevelInfo(3, 4);
        info.Init();
        info.UpdateHighScore(500);
        Assert.Equal(0, info.highScore);
        info.Unlock();
        info.UpdateHighScore(1200);
        info.UpdateHighScore(900);
        info.UpdateScoreStar(2);
        info.UpdateScoreStar(1);
        var reread = new LevelInfo(3, 4);
        reread.Init();
        Assert.Equal(1200, reread.highScore);
        Assert.Equal(2, reread.scoreStar);
    }
}

public class BoardRuleTests
{
    /// <summary>
    /// Joins cells as "row,col" so that both the order and the contents of a neighbour list compare
    /// as one string.
    /// </summary>
    static string Cells(List<RowCol> list) { return string.Join(" ", list.Select(rc => rc.row + "," + rc.col)); }

    [Fact]
    public void Neighbours_FollowRowParityAndStopAtTheEdges()
    {
        // Zeroed first so the parity results do not depend on a value left by an earlier game.
        GlobalRef.ColOffset = 0;
        // Order runs clockwise from the upper left. Even row 2 takes columns 4 and 5 above and
        // below, while odd row 1 takes 5 and 6. Cells off the board are dropped: the corner keeps
        // two, and (1,10) loses its right side because odd rows end at column 10.
        Assert.Equal("1,4 1,5 2,6 3,5 3,4 2,4", Cells(RowColUtility.GetAround(2, 5)));
        Assert.Equal("0,5 0,6 1,6 2,6 2,5 1,4", Cells(RowColUtility.GetAround(1, 5)));
        Assert.Equal("0,1 1,0", Cells(RowColUtility.GetAround(0, 0)));
        Assert.Equal("0,10 0,11 2,11 2,10 1,9", Cells(RowColUtility.GetAround(1, 10)));
        Assert.False(RowColUtility.IsValidPos(1, 11));
        Assert.True(RowColUtility.IsValidPos(149, 10));
        Assert.False(RowColUtility.IsValidPos(150, 0));
        // Two rings around a cell: 6 + 12 = 18.
        Assert.Equal(18, RowColUtility.GetBigAround(5, 5).Count);
    }

    [Fact]
    public void Skills_CombineWhateverTheOrderAndCoverTheirAreas()
    {
        // Pairs combine regardless of order. Repeating one skill gives none, three distinct skills
        // give the three-skill type, and all four give the ultimate.
        Assert.Equal(SkillType.SkillAC, SkillUtility.GetCombineSkillType(new List<SkillType> { SkillType.SkillC, SkillType.SkillA }));
        Assert.Equal(SkillType.SkillBD, SkillUtility.GetCombineSkillType(new List<SkillType> { SkillType.SkillD, SkillType.SkillB }));
        Assert.Equal(SkillType.SkillNone, SkillUtility.GetCombineSkillType(new List<SkillType> { SkillType.SkillD, SkillType.SkillD }));
        Assert.Equal(SkillType.SkillNone, SkillUtility.GetCombineSkillType(new List<SkillType> { SkillType.SkillC, SkillType.SkillC }));
        Assert.Equal(SkillType.SkillThree, SkillUtility.GetCombineSkillType(new List<SkillType> { SkillType.SkillA, SkillType.SkillB, SkillType.SkillD }));
        Assert.Equal(SkillType.SkillUltimate, SkillUtility.GetCombineSkillType(new List<SkillType> { SkillType.SkillA, SkillType.SkillB, SkillType.SkillC, SkillType.SkillD }));
        Assert.True(SkillUtility.IsSkillTypeListHasMultiLine(new List<SkillType> { SkillType.SkillB, SkillType.SkillC }));
        Assert.False(SkillUtility.IsSkillTypeListHasMultiLine(new List<SkillType> { SkillType.SkillA, SkillType.SkillB, SkillType.SkillC }));

        // SkillA pops the centre plus two rings, 1 + 6 + 12 = 19. SkillD clears the whole of odd
        // row 3, whose columns run 0 to 10, giving 11 cells.
        Assert.Equal(19, SkillUtility.GenerateSkillEffectInfo(SkillType.SkillA, new RowCol(5, 5)).bubbleToPopList.Count);
        var row = SkillUtility.GenerateSkillEffectInfo(SkillType.SkillD, new RowCol(3, 2));
        Assert.Equal(11, row.bubbleToPopList.Count);
        Assert.All(row.bubbleToPopList, rc => Assert.Equal(3, rc.row));
        // SkillC around two adjacent cells covers 10 distinct cells. An empty skill list yields no
        // effect at all.
        var fire = SkillUtility.GenerateSkillEffectInfo(new List<SkillType> { SkillType.SkillC }, new List<RowCol> { new RowCol(4, 4), new RowCol(4, 5) });
        Assert.Equal(10, fire.bubbleToPopList.Count);
        Assert.Null(SkillUtility.GenerateSkillEffectInfo(new List<SkillType>(), new List<RowCol> { new RowCol(1, 1) }));
    }

    [Fact]
    public void Scores_ComeFromTheTablesByUnitAndCount()
    {
        Assert.Equal(10, ScoreConfig.GetPopScore(ScoreUnitType.Basic));
        Assert.Equal(500, ScoreConfig.GetPopScore(ScoreUnitType.Target));
        Assert.Equal(800, ScoreConfig.GetDropScore(ScoreUnitType.Target));
        // A combo of zero scores nothing. Larger counts are checked only against ranges.
        Assert.Equal(0, ScoreConfig.GetComboScore(0));
        Assert.InRange(ScoreConfig.GetComboScore(9), 1000, 2000);
        Assert.InRange(ScoreConfig.GetDropRewardScore(8), 200, 400);
        Assert.Equal("NICE!", ScoreConfig.GetPraiseStr(3));
        Assert.Equal("AWESOME!", ScoreConfig.GetPraiseStr(25));
    }

    [Fact]
    public void ShotAngles_StayBetweenTenAnd170Degrees()
    {
        // Shots are allowed only strictly between 10 and 170 degrees. The angle helpers are
        // compared in degrees to three decimal places.
        Assert.True(GameUtility.IsAngleCanShot(10.1f * Mathf.Deg2Rad));
        Assert.True(GameUtility.IsAngleCanShot(169.9f * Mathf.Deg2Rad));
        Assert.False(GameUtility.IsAngleCanShot(9.9f * Mathf.Deg2Rad));
        Assert.False(GameUtility.IsAngleCanShot(171 * Mathf.Deg2Rad));
        Assert.Equal(-160f, GameUtility.CalculateLeftAngle(170 * Mathf.Deg2Rad) * Mathf.Rad2Deg, 3);
        Assert.Equal(60f, GameUtility.CalculateRightAngle(90 * Mathf.Deg2Rad) * Mathf.Rad2Deg, 3);
    }
}

public class ServiceRuleTests
{
    [Fact]
    public void Windows_StackOnceEachAndReopenTheSavedOne()
    {
        // Opening Setting twice stacks it once, and an unknown name opens nothing. The close with
        // the extra true leaves no window open.
        Play.Home();
        var windows = CommonWindowManager.Instance();
        windows.OpenWindow("Setting");
        windows.OpenWindow("Setting");
        windows.OpenWindow("Nothing");
        windows.CloseCurWindow(false, true);
        Assert.False(windows.hasWindowOpened);
        // Setting stacks over BuyEnergy: one close leaves BuyEnergy closable, and a second leaves
        // nothing to close. Reopening the saved window brings back Setting, read from the second
        // line of the show command.
        windows.OpenWindow("BuyEnergy");
        windows.OpenWindow("Setting");
        windows.CloseCurWindow(false);
        Assert.True(windows.canCloseCurWindow);
        windows.CloseCurWindow(false);
        Assert.False(windows.canCloseCurWindow);
        windows.OpenSavedWindow();
        Assert.Equal("windows Setting", Play.Run("show").Split('\n')[1]);
    }

    [Fact]
    public void PayCodes_AreLookedUpPerCarrier()
    {
        // Codes are looked up both ways per carrier. An unknown code gives Coin_None or "Illegal",
        // and the NONE carrier has no table.
        var cm = SMSPayInfo.GetPayInfo(SMSType.CM);
        Assert.Equal("30000887725902", cm.GetPayCodeByCoinType(CoinItemType.Coin_700));
        Assert.Equal(CoinItemType.Coin_Yimao, cm.GetCoinTypeByPaycode("30000887725906"));
        Assert.Equal(CoinItemType.Coin_None, cm.GetCoinTypeByPaycode("42"));
        Assert.Equal(18, cm.GetPriceOfPayCode("30000887725904"));
        var cu = SMSPayInfo.GetPayInfo(SMSType.CU);
        Assert.Equal("002", cu.GetPayCodeByCoinType(CoinItemType.Coin_BeginnerGift));
        Assert.Equal(CoinItemType.Coin_700, cu.GetCoinTypeByPaycode("002"));
        Assert.Equal("Illegal", cu.GetNameOfPayCode("999"));
        Assert.Null(SMSPayInfo.GetPayInfo(SMSType.NONE));
    }

    [Fact]
    public void Levels_EveryLevelOnTheMapLoadsWithATargetAndRisingStars()
    {
        Play.Start();
        for (int big = 1; big <= 10; big++)
            for (int small = 1; small <= 10; small++)
            {
                // The load targets are set before the component is added. The short wait then lets
                // the engine run it before levelData is read.
                GlobalRef.BigLevelToLoad = big;
                GlobalRef.SmallLevelToLoad = small;
                var levels = new GameObject("Level").AddComponent<LevelDataManager>();
                Play.Run("wait 0.04");
                LevelData data = levels.levelData;
                Assert.True(data != null, big + "-" + small);
                Assert.Contains(data.bubbles, b => b.normalBubbleSubType == BubbleTypeEnum.TARGET_BUBBLE);
                Assert.True(data.star1 < data.star2 && data.star2 < data.star3, big + "-" + small);
                Assert.True(data.remainingBubble > 1);
                // Destroyed each pass so that only one level manager exists while the next level
                // loads.
                Object.Destroy(levels.gameObject);
            }
    }
}
