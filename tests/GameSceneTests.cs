/*
 * Plays the game scene through the Play helper. Each test loads a level with Play.Level, sometimes
 * with save keys such as coin_count=40, and drives it with text commands passed to Play.Run:
 * press, move, release, touch, click, key, call and wait. It then checks both the text that the
 * show command returns and singletons such as GridManager, OpManager, ScoreManager and
 * PlayerDataManager. Grid rows come from the text of Play.Grid, and the aim line from the points
 * VectorLine kept at its last Draw. The waits sit between actions and checks so that swaps, flying
 * shots and animations are done before a check.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>
/// The game scene, with GridManager's rules. Level 1-1 has, from row 2 down:
/// "G G G B R r r R B G G G" (r: red targets) and row 3 " . . . . B . G . . . ."; its first shot is
/// red and its second blue; a shot straight up parks at row 3, column 5.
/// </summary>
public class GameSceneTests
{
    static GridManager Grid { get { return GridManager.Instance(); } }
    /// <summary>
    /// Play.Grid's text has one line before the first row, so row r is line r + 1, trimmed; for the
    /// same reason the tests count rows as lines minus one, and a count of 1 means an empty grid.
    /// </summary>
    static string Row(int row) { return Play.Grid().Split('\n')[row + 1].Trim(); }

    /// <summary>How far a point of the drawn aim line lies off the ray from the launcher through its first point.</summary>
    static float OffTheAimRay(int point)
    {
        List<Vector2> line = VectorLine.lines.First(l => l.name == "MiddleLine").drawnPoints;
        // The line's points and the pointer coordinates are screen positions, so the launcher's
        // world position is converted with Camera.main first.
        Vector2 shot = Camera.main.WorldToScreenPoint(OpManager.Instance().firstShotPos.position);
        // A negative point counts from the end, so -1 reads the last point.
        Vector2 dir = line[0] - shot, to = line[point < 0 ? line.Count + point : point] - shot;
        // Distance is the 2D cross product over the length of dir: with dir (3, 4) and to (0, 5),
        // 3*5 - 4*0 = 15 and 15 / 5 = 3.
        return Mathf.Abs(dir.x * to.y - dir.y * to.x) / dir.magnitude;
    }

    static IEnumerable<Vector2> Spawned(string name)
    {
        // Takes every transform with that name, whatever its parent, and drops z so positions
        // compare as Vector2.
        return Engine.FindAll<Transform>().Where(t => t.name == name).Select(t => (Vector2)t.position);
    }

    [Fact]
    public void GameStart_BuildsTheLevelWithLabelsBackgroundLanternsReadyGoAndTutorial()
    {
        Play.Level(1, 5);
        Assert.Equal(GameStatus.Play, GameManager.Instance().status);
        Assert.Equal("B B B Y Y Y Y Y Y B B B", Row(0));
        Assert.Equal("g G G B R R R R B G G g", Row(2));
        string show = Play.Run("show");
        // Two targets, matching the two lowercase g cells of row 2, and 22 shots to start.
        Assert.Contains("ScoreManager/TargetLabel: 0/2", show);
        Assert.Contains("OpManager/RemainingCountLabel: 22", show);
        Assert.Contains("TutorialWindowWithBtn/DesLabel: Popping bubbles fills the lantern of their colour.", show);
        Assert.Equal("World_01", GameManager.Instance().backgroundImage.sprite.name);
        Assert.False(GameManager.Instance().readyGoPanelGo.activeSelf);
        var lantern = Object.FindObjectOfType(typeof(Lantern)) as Lantern;
        Assert.Equal(BubbleTypeEnum.SUPER_BUBBLE_BOMB, lantern.type);
        // The lantern of level 1-5 starts three quarters full; the last argument is the number of
        // decimals compared.
        Assert.Equal(0.75f, lantern.lanternProgressBar.value, 3);
        Assert.Equal(-330f, lantern.transform.localPosition.x, 0);
    }

    [Fact]
    public void AimAndShoot_PressShowsTheAimerAndAWallBounceParksInTheRightCell()
    {
        Play.Level(1, 1);
        // Swapping loads the blue second shot before the press brings up the aimer.
        Play.Run("call OpManager.SwapShotBubble", "wait 0.4", "press 600 500");
        Assert.Contains("line MiddleLine", Play.Run("show"));
        Play.Run("move 700 400");
        Assert.Equal(719f, VectorLine.lines.First(l => l.name == "MiddleLine").drawnPoints[1].x);
        Assert.InRange(OffTheAimRay(1), 0f, 0.1f);
        // Dragging down to y 140 hides the aimer, and releasing there fires nothing: the grid
        // stays Ready with 22 shots.
        Play.Run("move 700 140");
        Assert.DoesNotContain("line MiddleLine", Play.Run("show"));
        Play.Run("release 700 140", "wait 0.5");
        Assert.Equal(GridState.Ready, Grid.state);
        Assert.Equal(22, OpManager.Instance().remainingBubbleCount);

        // Press and release at one point fires; the bubble is still flying after 0.4 s and, after
        // a wall bounce, parks at row 3, column 7, costing one shot.
        Play.Run("press 600 500", "release 600 500", "wait 0.4");
        Assert.Equal(GridState.Shot, Grid.state);
        Play.Run("wait 1.5");
        Assert.Equal(". . . . B . G B . . .", Row(3));
        Assert.Equal(GridState.Ready, Grid.state);
        Assert.Equal(21, OpManager.Instance().remainingBubbleCount);
    }

    [Fact]
    public void MatchPopDropAndScore_ThreeOfAColourPopAndWhatHangsFromThemFalls()
    {
        Play.Level(1, 1);
        Bubble hanging = Grid.GetBubbleByRowCol(new RowCol(3, 6));
        // The red shot parks at row 3, column 5 and pops the R r r R run; 1 s later the G from row
        // 3 is still active but below its cell, so it is falling, and three rows remain.
        Play.Run(Play.ShootUp, "wait 1");
        Assert.Equal("G G G B . . . . B G G G", Row(2));
        Assert.True(hanging.gameObject.activeSelf && hanging.transform.position.y < Grid.GetWorldPosByRowCol(3, 6).y);
        Assert.Equal(3, Play.Grid().Split('\n').Length - 1);
        Assert.Equal(2, Grid.curTargetCount);
        Assert.Equal(1, ScoreManager.Instance().combo);
        // After 2 s more the fallen bubble is deactivated; the bound is 500 for each of two
        // targets plus 10 for each of three bubbles, 1030.
        Play.Run("wait 2");
        Assert.False(hanging.gameObject.activeSelf);
        Assert.True(ScoreManager.Instance().score >= 500 * 2 + 10 * 3);
        Assert.Matches("RewardScore/PraiseText: (NICE|SUPER)!", Play.Run("show"));
    }

    [Fact]
    public void Obstacles_BehaveAsTheirCodeSays()
    {
        Play.Level(1, 9);
        Bubble metal = Play.Find(b => b.type == BubbleTypeEnum.OBSTACLE_BUBBLE_METAL);
        // A metal bubble keeps its cell through PerformPop.
        metal.PerformPop();
        Assert.Same(metal, Grid.GetBubbleByRowCol(metal.GetRowCol()));

        Play.Level(2, 3);
        Bubble frozen = Play.Find(b => b.type == BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN);
        // Popping a basic-coloured neighbour gives the frozen bubble that colour.
        Bubble neighbour = RowColUtility.GetAround(frozen.GetRowCol()).Select(Grid.GetBubbleByRowCol).First(b => b != null && BubbleUtility.IsBasicBubble(b.basicType));
        neighbour.PerformPop();
        Assert.Equal(neighbour.basicType, frozen.type);

        Play.Level(2, 6);
        Bubble morph = Play.Find(b => b.type == BubbleTypeEnum.OBSTACLE_BUBBLE_MORPH);
        BubbleTypeEnum colour = morph.basicType;
        // After the tutorial closes, a touch fires a shot, and the morph bubble has changed colour
        // within 3 s.
        Play.Run("click TutorialWindowWithSprite/WindowBtn", "touch 120 1200", "wait 3");
        Assert.NotEqual(colour, morph.basicType);

        Play.Level(2, 8);
        // Levels 2-8 and 2-9 start with 24 shots; a minus obstacle takes two and a plus obstacle
        // adds two.
        Play.Find(b => b.normalType == BubbleTypeEnum.OBSTACLE_BUBBLE_MINUS).PerformPop();
        Assert.Equal(24 - 2, OpManager.Instance().remainingBubbleCount);
        Play.Level(2, 9);
        Play.Find(b => b.normalType == BubbleTypeEnum.OBSTACLE_BUBBLE_PLUS).PerformPop();
        Assert.Equal(24 + 2, OpManager.Instance().remainingBubbleCount);
    }

    [Fact]
    public void Swap_ExchangesTheBubblesAndAPairDoesNotPop()
    {
        Play.Level(1, 1);
        // The blue shot parks beside the B at column 4; a pair pops nothing and the score stays 0.
        Play.Run("call OpManager.SwapShotBubble", "wait 0.4", Play.ShootUp, "wait 2");
        Assert.Equal(". . . . B B G . . . .", Row(3));
        Assert.Equal(0, ScoreManager.Instance().score);
        // The next shot fired by a tap ends as the red shot of the pop test: the middle of row 2
        // is gone and three rows remain.
        Play.Run("touch 600 500", "wait 1.5");
        Assert.Equal("G G G B . . . . B G G G", Row(2));
        Assert.Equal(3, Play.Grid().Split('\n').Length - 1);
    }

    [Fact]
    public void Lanterns_APopFillsALanternWhoseSkillRidesTheNextShot()
    {
        Play.Level(1, 5);
        // The pop fills the lantern from 0.75; tapping it empties the bar.
        Play.Run(Play.ShootUp, "wait 3");
        var lantern = Object.FindObjectOfType(typeof(Lantern)) as Lantern;
        Assert.Equal(1f, lantern.lanternProgressBar.value, 3);
        Assert.Contains("TutorialWindowWithNoBtn/DesLabel: The lantern is full: tap it.", Play.Run("show"));
        Play.Run("click Lantern_Red/LanternBtn", "wait 1.5");
        Assert.Equal(0f, lantern.lanternProgressBar.value, 3);
        Assert.True(OpManager.Instance().CanDrainLantern(BubbleTypeEnum.SUPER_BUBBLE_SNAKE));
        Assert.False(OpManager.Instance().CanDrainLantern(BubbleTypeEnum.SUPER_BUBBLE_BOMB));

        // The next shot clears cells around its landing: three in row 0, four in row 1 and five in
        // row 2.
        Play.Run(Play.ShootUp, "wait 3");
        Assert.Equal("B B B Y . . . Y Y B B B", Row(0));
        Assert.Equal("B B Y . . . . Y Y B B", Row(1));
        Assert.Equal("g G G . . . . . B G G g", Row(2));

        // One SkillFireEffect spawns at each bombList cell; both sides are sorted by x then y, so
        // spawn order does not matter.
        SkillEffectInfo three = SkillUtility.GenerateSkillEffectInfo(new List<SkillType> { SkillType.SkillA, SkillType.SkillB, SkillType.SkillC }, new List<RowCol> { new RowCol(0, 5) });
        EffectManager.Instance().PerformSkillEffect(three);
        Play.Run("wait 0.1");
        Assert.Equal(three.bombList.Select(rc => (Vector2)Grid.GetWorldPosByRowCol(rc)).OrderBy(p => p.x).ThenBy(p => p.y),
            Spawned("SkillFireEffect").OrderBy(p => p.x).ThenBy(p => p.y));
    }

    [Fact]
    public void Lanterns_AFillerIsBoughtInTheGameForCoins()
    {
        Play.Level(1, 6, "coin_count=40");
        Play.Run("click Lantern_Red/LanternBtn", "wait 0.3");
        Assert.Contains("InGamePurchase/Name: Red Lantern Filler", Play.Run("show"));
        // The filler takes 30 of the 40 coins and fills the bar.
        Play.Run("click InGamePurchase/PurchaseButton", "wait 1");
        var lantern = Object.FindObjectOfType(typeof(Lantern)) as Lantern;
        Assert.Equal(1f, lantern.lanternProgressBar.value, 3);
        Assert.Equal(10, PlayerDataManager.Instance().Coin);

        // A recycled bubble lets go of the effect and mask it wore, which may serve another bubble now.
        SpawnPool pool = PoolManager.Pools["BubblePool"];
        Bubble first = Play.Find(b => b.normalType == BubbleTypeEnum.TARGET_BUBBLE);
        Bubble second = Play.Find(b => b != first);
        // Despawning first returns its effect and mask to the pool, so the next spawns hand back
        // those same objects.
        Transform effect = pool.Spawn("BombEffect");
        Transform mask = first.maskTransform;
        first.AddBubbleEffect(BubbleTypeEnum.SUPER_BUBBLE_BOMB, effect);
        pool.Despawn(first.selfTrans);
        Assert.Same(effect, pool.Spawn("BombEffect"));
        second.AddBubbleEffect(BubbleTypeEnum.SUPER_BUBBLE_BOMB, effect);
        second.maskTransform = pool.Spawn("BubbleMask");
        Assert.Same(mask, second.maskTransform);
        Assert.Same(first.selfTrans, pool.Spawn("Bubble"));
        // Despawning first again leaves effect and mask spawned under second, so the recycled
        // bubble no longer holds them.
        pool.Despawn(first.selfTrans);
        Assert.True(pool.IsSpawned(effect) && pool.IsSpawned(mask));
        Assert.Same(second.selfTrans, effect.parent);
        Assert.Same(second.selfTrans, mask.parent);
    }

    [Fact]
    public void Boosters_AddBubblesAimRainbowAndStoneOrOpenThePurchasePanel()
    {
        Play.Level(1, 1, "addFiveBubble_unlock=1", "addFiveBubble_count=1", "superAimer_unlock=1", "superAimer_count=1",
            "rainbowBubble_unlock=1", "rainbowBubble_count=1", "guanyinStone_unlock=1", "guanyinStone_count=1");
        // Five more shots raise 22 to 27.
        Play.Run("click DaojuBar/AddFiveBubble", "click DaojuBar/SuperAimer", "wait 0.2");
        Assert.Equal(27, OpManager.Instance().remainingBubbleCount);
        Assert.True(AimerManager.Instance().isAimerOn);
        Play.Run("press 700 400");
        Assert.InRange(OffTheAimRay(1), 0f, 0.1f);
        Play.Run("move 600 1000");
        // With the super aimer, the last point also lies on the ray for this pointer position.
        Assert.InRange(OffTheAimRay(-1), 0f, 0.1f);
        // A second AddFiveBubble with none left opens the purchase panel instead.
        Play.Run("move 700 140", "release 700 140");
        Play.Run("click DaojuBar/AddFiveBubble", "wait 0.3");
        Assert.Contains("InGamePurchase/Name: Five More Bubbles", Play.Run("show"));
        Play.Run("click InGamePurchase/CloseButton", "wait 0.3");

        // A rainbow on the blue shot pops the red run as a red shot would.
        Play.Run("call OpManager.SwapShotBubble", "wait 0.4", "click DaojuBar/RainbowBubble", Play.ShootUp, "wait 2");
        Assert.Equal("G G G B . . . . B G G G", Row(2));

        // With the Guanyin stone the next shot clears every row.
        Play.Level(1, 1, "guanyinStone_unlock=1", "guanyinStone_count=1");
        Play.Run("click DaojuBar/GuanyinStone");
        Assert.False(OpManager.Instance().CanDrainLantern(BubbleTypeEnum.SUPER_BUBBLE_HORZ));
        Play.Run(Play.ShootUp, "wait 3");
        Assert.Equal(1, Play.Grid().Split('\n').Length);
    }

    [Fact]
    public void Win_TheLastTargetWinsWithStarsHighScoreAndTheNextLevel()
    {
        Play.Level(1, 1);
        Play.Run(Play.ShootUp, "wait 3");
        Assert.Equal(GridState.Win, Grid.state);
        Play.Run("wait 8");
        string show = Play.Run("show");
        Assert.Contains("windows Win", show);
        Assert.Contains("Windows/Win/Star3: *", show);
        Assert.DoesNotContain("BuyStarButton", show);
        LevelInfo info = PlayerDataManager.Instance().GetLevelInfo(1, 1);
        Assert.Equal(3, info.scoreStar);
        // "{0:0,0}" groups thousands: 12345 shows as 12,345.
        Assert.Contains("Windows/Win/HighScoreLabel: " + string.Format("{0:0,0}", info.highScore), show);
        Assert.True(PlayerDataManager.Instance().GetLevelInfo(1, 2).IsUnlocked());
        Assert.Equal(5, PlayerDataManager.Instance().Energy);

        // A win leaves energy at 5; a replay spends one.
        Play.Run("call GameManager.OnReplay", "wait 3.5");
        Assert.Equal(4, PlayerDataManager.Instance().Energy);
        Assert.Equal(GameStatus.Play, GameManager.Instance().status);
    }

    [Fact]
    public void Win_ThreeStarsCanBeBoughtForThreeHundredCoins()
    {
        Play.Level(1, 1, "coin_count=350");
        // Key W wins with two stars; 300 of 350 coins buy the third, after which the button
        // refuses clicks.
        Play.Run("key W", "wait 0.5");
        Assert.Equal(2, PlayerDataManager.Instance().GetLevelInfo(1, 1).scoreStar);
        Assert.Contains("BuyStarButton", Play.Run("show"));
        Play.Run("call WinUI.OnBuyStarClick", "wait 1");
        Assert.Equal(50, PlayerDataManager.Instance().Coin);
        Assert.Equal(3, PlayerDataManager.Instance().GetLevelInfo(1, 1).scoreStar);
        Assert.Contains("Windows/Win/Star3: *", Play.Run("show"));
        Assert.Equal("refused", Play.Run("click Windows/Win/BuyStarButton"));
        Play.Run("call GameManager.OnMap", "wait 1");
        Assert.StartsWith("scene Home", Play.Run("show"));
    }

    [Fact]
    public void Lose_TheLastShotWithoutAllTargetsOpensNoBubbleThenLoseAndADeathBubbleLoses()
    {
        Play.Level(1, 1, "coin_count=60");
        // Taking 21 of 22 shots leaves one; the swapped blue shot pops nothing, so targets remain
        // when the shots run out.
        Play.Run("call OpManager.DecRemainingBubble 21", "call OpManager.SwapShotBubble", "wait 0.4", Play.ShootUp, "wait 2");
        Assert.Equal(GridState.NoBubble, Grid.state);
        Assert.Contains("windows NoBubble", Play.Run("show"));
        // The first continue adds five shots; the coins left then no longer cover a second one.
        Play.Run("call GameUIManager.AddMoreBubbleToContinue", "wait 0.5");
        Assert.Equal(5, OpManager.Instance().remainingBubbleCount);
        Assert.Equal(GridState.Ready, Grid.state);
        Play.Run("call OpManager.DecRemainingBubble 6", "wait 0.3");
        Assert.Equal(GridState.NoBubble, Grid.state);
        Play.Run("call GameUIManager.AddMoreBubbleToContinue", "wait 0.5");
        Assert.Contains("windows InSufficientCoin", Play.Run("show"));
        // Closing both windows loses the game.
        Play.Run("click InSufficientCoin/CloseButton", "wait 0.3", "call GameManager.OnCloseNoBubble", "wait 0.5");
        Assert.Contains("windows Lose", Play.Run("show"));
        Assert.Equal(GameStatus.Over, GameManager.Instance().status);

        Play.Level(3, 1);
        Bubble death = Play.Find(b => b.type == BubbleTypeEnum.OBSTACLE_BUBBLE_DEATH);
        Vector2 deathAt = death.transform.position;
        // A death bubble's pop spawns one DeathEffect at its spot, and the grid turns to Lose.
        death.PerformPop();
        Assert.Equal(new[] { deathAt }, Spawned("DeathEffect"));
        Play.Run("wait 0.5");
        Assert.Equal(GridState.Lose, Grid.state);
        Assert.Contains("windows Lose", Play.Run("show"));
    }

    [Fact]
    public void Pause_EscapeOrTheButtonPausesAndKeysWinLoseOrShowTheUltimate()
    {
        Play.Level(1, 1);
        // Escape pauses; Escape with OnResume closes every window and resumes play.
        Play.Run("key Escape", "wait 0.3");
        Assert.Equal(GameStatus.Pause, GameManager.Instance().status);
        Assert.Contains("windows Pause", Play.Run("show"));
        Play.Run("key Escape", "wait 0.3", "call GameManager.OnResume");
        Assert.Contains("windows \n", Play.Run("show"));
        Assert.Equal(GameStatus.Play, GameManager.Instance().status);
        // While a shot is flying, OnPause leaves the game playing.
        Play.Run(Play.ShootUp, "wait 0.4", "call GameManager.OnPause");
        Assert.Equal(GameStatus.Play, GameManager.Instance().status);

        Play.Run("key X");
        Assert.NotNull(GameObject.Find("SkillUltimateEffect"));
        Play.Run("key L", "wait 0.3");
        Assert.Contains("windows Lose", Play.Run("show"));
        Play.Level(1, 1);
        Play.Run("key W", "wait 0.3");
        Assert.Contains("windows Win", Play.Run("show"));
    }

    [Fact]
    public void Tutorials_ShowOnTheirLevelsAndTheirActionsClearThem()
    {
        // The swap itself closes the swap tutorial.
        Play.Level(1, 2);
        Assert.Contains("TutorialWindowWithBtn/DesLabel: Tap the bubble box to swap bubbles.", Play.Run("show"));
        Assert.True(TutorialManager.Instance().isInTutorial);
        Play.Run("call OpManager.SwapShotBubble", "wait 0.1");
        Assert.Null(GameObject.Find("TutorialWindowWithBtn"));
        Assert.False(TutorialManager.Instance().isInTutorial);

        // The arrow over the booster goes once the booster is used.
        Play.Level(1, 4, "addFiveBubble_unlock=1", "addFiveBubble_count=1");
        Assert.NotNull(GameObject.Find("TutorialDownArrow"));
        Assert.Contains("TutorialWindowWithSprite/DesLabel: Tap to get five more bubbles.", Play.Run("show"));
        Play.Run("click DaojuBar/AddFiveBubble");
        Assert.Null(GameObject.Find("TutorialDownArrow"));

        Play.Level(1, 1);
        Assert.NotNull(GameObject.Find("TutorialFinger"));
        // The finger hint of level 1-1 is gone after 5 s.
        Play.Run("wait 5");
        Assert.Null(GameObject.Find("TutorialFinger"));
    }
}
