/*
 * Runs xUnit tests against a freshly built game scene, advancing time only through Wait, which
 * converts seconds to frames at 60 per second. Sort and Score drive play directly through
 * GameManager's swipe calls, and those calls advance no frames, so any amount of scoring takes no
 * game time. Checks read the scene's tiles, texts, images and camera after a set number of frames.
 * Tests run one at a time because every Wait steps frames through the static EngineLoop.RunFrames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the start's scene afresh and runs frames with the stand-in's loop
/// </summary>
public class GameTests
{
    private readonly GameScene _scene = GameScene.Build();

    private GameManager Game => _scene.GameManager;

    /// <summary>
    /// Stack() is read again on each access, so after a sort Front names the tile that moved up.
    /// </summary>
    private Tile Front => _scene.Stack()[0];

    /// <summary>
    /// Rounds to whole frames: 0.6 s runs 36 frames and 60.1 s runs 3606.
    /// </summary>
    private static void Wait(float seconds) => EngineLoop.RunFrames((int)Math.Round(seconds * 60f), GameScene.Step);

    /// <summary>
    /// A tile belongs on the left when its type matches target 0 or target 1; any other type counts
    /// as the right side.
    /// </summary>
    private bool OnLeft(Tile tile) => Game.GetTarget(0).TileType == tile.TileType || Game.GetTarget(1).TileType == tile.TileType;

    /// <summary>
    /// Give the front tile this bonus and swipe it to its own side, or to the other one
    /// </summary>
    private void Sort(bool right, Tile.Bonus bonus = Tile.Bonus.None)
    {
        var tile = Front;
        // Rewrites the bonus while keeping the tile's own type, so the swipe scores with that
        // bonus.
        tile.ApplyStyle(tile.TileType, bonus);
        // With right true, a left-side tile gives OnLeft == right and swipes left. With right
        // false, the same tile swipes right, to the wrong side.
        if (OnLeft(tile) == right)
            Game.SortLeft();
        else
            Game.SortRight();
    }

    private void Score(int points)
    {
        // Bomb sorts score 10 each until fewer than 10 points remain, then plain sorts add 1 each.
        // For 1005 that is 100 bombs to 1000, then 5 singles. For 9 the first loop never runs, so
        // the score never jumps past a 10-point threshold.
        while (Game.GetScore() + 10 <= points)
            Sort(true, Tile.Bonus.Bomb);
        while (Game.GetScore() < points)
            Sort(true);
    }

    private static void Near(Color expected, Color actual)
    {
        // Sums the absolute red, green and blue differences and ignores alpha.
        Assert.True(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b) < 0.01f,
            $"expected {expected.r:0.000} {expected.g:0.000} {expected.b:0.000}, got {actual.r:0.000} {actual.g:0.000} {actual.b:0.000}");
    }

    /// <summary>
    /// Converts 0–255 channels to the 0–1 range Color expects.
    /// </summary>
    private static Color Rgb(float r, float g, float b) => new Color(r / 255f, g / 255f, b / 255f);

    [Fact]
    public void Job1_AGameLaysOutTheStackRunsTheClockAndEndsWhenTimeIsUp()
    {
        Game.StartGame();
        Wait(1f);
        var stack = _scene.Stack();
        // Five tiles sit at heights 0, 2.6, 3.5, 4.4 and 5.3, compared after scaling by ten and
        // rounding.
        Assert.Equal(new[] { 0, 26, 35, 44, 53 }, stack.Select(tile => (int)Math.Round(tile.TargetY * 10)));
        // At the start only the two middle targets are in play, so every tile matches one of them.
        Assert.All(stack, tile => Assert.Contains(tile.TileType, new[] { Game.GetTarget(1).TileType, Game.GetTarget(2).TileType }));
        Assert.Equal(60f, Game.GetTimeLeft(), 0.01f);
        // The extra 0.1 s carries the clock past the full 60 s.
        Wait(60.1f);
        Assert.False(Game.IsPlaying());
        Assert.Equal(0f, Game.GetTimeLeft());
        Assert.Empty(_scene.Stack());
    }

    [Fact]
    public void Job2_TheRightSideScoresTheWrongSideGreysAndTheStackMovesUp()
    {
        Game.StartGame();
        var first = Front;
        var second = _scene.Stack()[1];
        // The expected animation depends on which side the front tile actually belongs to.
        var trigger = OnLeft(first) ? "SortLeft" : "SortRight";
        Sort(true);
        Assert.Equal((1, trigger), (Game.GetScore(), first.TileAnimator.LastTrigger));
        Assert.Same(second, Front);
        // The tile that moves to the front gets the outline, and the stack is refilled to five.
        Assert.True(second.OutlineRenderer.enabled);
        Assert.Equal(5, _scene.Stack().Count);
        Sort(false);
        // A wrong-side swipe leaves the score at 1 and greys the tile.
        Assert.Equal((1, "Wrong"), (Game.GetScore(), second.TileAnimator.LastTrigger));
        Near(Color.grey, second.ImageRenderer.color);
        Wait(0.6f);
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
    }

    [Fact]
    public void Job3_TheCountdownRingEmptiesAndSendsTheFrontTileOn()
    {
        Game.StartGame();
        var first = Front;
        Wait(1.5f);
        // Half the time left fills 0.25, and the pulse adds up to 0.04
        Assert.InRange(_scene.Countdown.fillAmount, 0.249f, 0.291f);
        // By 3.1 s the ring has run out, so the front tile is sent on as wrong without scoring.
        Wait(1.6f);
        Assert.Equal("Wrong", first.TileAnimator.LastTrigger);
        Assert.NotSame(first, Front);
        Assert.Equal(0, Game.GetScore());
    }

    [Fact]
    public void Job4_APopupShowsThePointsJustTakenBonusPointsInTheBonusColour()
    {
        Game.StartGame();
        Sort(true, Tile.Bonus.Bomb);
        var popup = GameScene.Active<Text>(Game.TextParent).Single();
        Assert.Equal(("+10", "PlusOne"), (popup.text, popup.GetComponent<Animator>().LastTrigger));
        // A bomb's ten points show in orange, 255, 140, 0.
        Near(Rgb(255, 140, 0), popup.color);
        Wait(0.6f);
        Assert.Empty(GameScene.Active<Text>(Game.TextParent));
        // The tenth popup after it reuses its pooled view, which must not keep the bonus colour
        for (int i = 0; i < 10; ++i)
            Sort(true);
        // Ten plain points later the same view shows +1 in white.
        Assert.Equal("+1", popup.text);
        Near(Color.white, popup.color);
    }

    [Fact]
    public void Job5_ATimeBonusAddsSecondsAndShowsThem()
    {
        Game.StartGame();
        var timeLeft = Game.GetTimeLeft();
        Sort(true, Tile.Bonus.Time);
        // A time bonus adds exactly 3 seconds, and its view hides within 1.1 s.
        Assert.Equal(timeLeft + 3f, Game.GetTimeLeft());
        var bonus = GameScene.Active<BonusTimeView>(Game.TextParent).Single();
        Assert.Equal("+ 3'", bonus.GetComponent<Text>().text);
        Wait(1.1f);
        Assert.False(bonus.gameObject.activeSelf);
    }

    [Fact]
    public void Job6_TargetsShowEachColourOnceHideOffPlayAndPopToFourColoursAtTenPoints()
    {
        Game.TimeMax = 5f;
        Game.StartGame();
        Wait(0.1f);
        // At the start only the two middle targets are shown, and the first one uses its tile
        // colour and pops.
        Assert.Equal(new[] { false, true, true, false }, _scene.Targets.Select(target => target.enabled));
        Near(Game.GetTarget(1).TileColor, _scene.Targets[1].color);
        Assert.Equal("TargetPop", _scene.Targets[1].GetComponent<Animator>().LastTrigger);
        var (left, right) = (Game.GetTarget(1).TileType, Game.GetTarget(2).TileType);
        // Nine points stay below the threshold, so the outer targets remain hidden.
        Score(9);
        Wait(0.1f);
        Assert.False(_scene.Targets[0].enabled || _scene.Targets[3].enabled);
        Sort(true);
        Wait(0.1f);
        // After the tenth point all four targets hold distinct types, and the middle two keep
        // their earlier types.
        var types = Enumerable.Range(0, 4).Select(i => Game.GetTarget(i).TileType).ToList();
        Assert.Equal(4, types.Distinct().Count());
        Assert.Equal((left, right), (types[1], types[2]));
        Assert.All(_scene.Targets, target => Assert.True(target.enabled));
        Near(Game.GetTarget(3).TileColor, _scene.Targets[3].color);
        Assert.Equal("TargetPop", _scene.Targets[3].GetComponent<Animator>().LastTrigger);
        // Waiting out the 5-second game hides every target.
        Wait(5f);
        Assert.All(_scene.Targets, target => Assert.False(target.enabled));
    }

    [Fact]
    public void Job7_ScoreBestAndLastScoreTextsUseTheThousandsSeparator()
    {
        Game.TimeMax = 2f;
        Game.StartGame();
        Score(1005);
        Wait(0.1f);
        // Score text updates during play, while best and last scores change only at game over.
        Assert.Equal(("1,005", "0", "0"), (_scene.Score.text, _scene.BestScore.text, _scene.LastScore.text));
        Wait(2f);
        Assert.Equal(("1,005", "1,005"), (_scene.BestScore.text, _scene.LastScore.text));
    }

    [Fact]
    public void Job8_TheClockShowsWholeSecondsLessOne()
    {
        Game.StartGame();
        Wait(0.5f);
        // With 59.5 s left the clock reads 59.
        Assert.Equal(" 59'", _scene.Clock.text);
        Wait(60.6f);
        Assert.Equal(" 0'", _scene.Clock.text);
    }

    [Fact]
    public void Job9_TheTimeSliderFallsWithTheSquaredTimeLeft()
    {
        Game.TimeMax = 11f;
        Game.StartGame();
        Wait(0.1f);
        // Early in the game the fill is the good green, 0, 200, 0.
        Near(Rgb(0, 200, 0), _scene.TimeFill.color);
        Wait(4.9f);
        // 6 of 10 seconds squared is 0.36 of the span from 75, with a pulse of 1% of it
        Assert.InRange(_scene.TimeSlider.value, 83.74f, 84.26f);
    }

    [Fact]
    public void Job10_TheTimeBackgroundIsGoodWithTimeLeft()
    {
        Game.StartGame();
        Wait(0.1f);
        Near(Rgb(0, 100, 0), _scene.TimeBackground.color);
    }

    [Fact]
    public void Job11_TheCameraIsGoodOffPlayAndPulsesTowardWarningInTheLastTenSeconds()
    {
        // Before any game starts the camera already shows its good colour.
        Near(Rgb(20, 40, 80), _scene.Camera.backgroundColor);
        Game.TimeMax = 11f;
        Game.StartGame();
        Wait(0.1f);
        // The red channel stays between the good value and the good value plus the pulse's share.
        Assert.InRange(_scene.Camera.backgroundColor.r * 255f, 20f, 34.1f);
        Wait(5.9f);
        // 5 s left blends 0.75 toward warning, and the pulse adds up to 0.1
        Assert.InRange(_scene.Camera.backgroundColor.r * 255f, 124.9f, 139.1f);
    }

    [Fact]
    public void Job12_TheStackTakesItsLookFromStylesAndDepthAndEasesEachFrame()
    {
        Game.StartGame();
        var (front, second) = (Front, _scene.Stack()[1]);
        // Setup takes a depth index and the stack size, here 0 of 5 for the front tile and 1 of 5
        // for the one behind.
        front.Setup(0, 5, Tile.Type.A, Tile.Bonus.None);
        second.Setup(1, 5, Tile.Type.B, Tile.Bonus.Match);
        var styleA = _scene.StyleHolder.GetTileStyle(Tile.Type.A);
        var styleB = _scene.StyleHolder.GetTileStyle(Tile.Type.B);
        Assert.Same(styleA.TileSprite, front.ImageRenderer.sprite);
        Assert.False(front.BonusRenderer.enabled);
        // Each depth step lowers the three sorting orders by 3, so the front tile's 63–65 draws
        // above the 60–62 behind it. Only the front tile shows the outline.
        Assert.Equal((63, 64, 65, true), (front.OutlineRenderer.sortingOrder, front.ImageRenderer.sortingOrder, front.BonusRenderer.sortingOrder, front.OutlineRenderer.enabled));
        Near(styleA.TileColor, front.ImageRenderer.color);
        // A tile with a bonus uses its type's bonus sprite, and the badge comes from the matching
        // bonus style.
        Assert.Same(styleB.TileBonus, second.ImageRenderer.sprite);
        Assert.Same(_scene.StyleHolder.BonusStyles[1].BonusSprite, second.BonusRenderer.sprite);
        Assert.Equal((60, 61, 62, false), (second.OutlineRenderer.sortingOrder, second.ImageRenderer.sortingOrder, second.BonusRenderer.sortingOrder, second.OutlineRenderer.enabled));
        // Depth 1 of 5: size 0.1 + 0.6 * 0.8, brightness 0.1 + 0.5 * 0.8²
        Assert.Equal(0.58f, second.Cube.transform.localScale.x, 0.001f);
        Near(Rgb(60 * 0.42f, 200 * 0.42f, 90 * 0.42f), second.ImageRenderer.color);
        Near(new Color(0.42f, 0.42f, 0.42f), second.BonusRenderer.color);
        second.TargetScale = 0f;
        second.TargetBrightness = 1f;
        // Six frames close scale from 0.58 toward 0 down to 0.28 and brightness from 0.42 toward 1
        // up to 0.72. Both gaps start at 0.58 and shrink by 0.30, so the two values ease at the
        // same rate.
        Wait(0.1f);
        Assert.Equal(0.28f, second.Cube.transform.localScale.x, 0.006f);
        Near(Rgb(60 * 0.72f, 200 * 0.72f, 90 * 0.72f), second.ImageRenderer.color);
        Near(new Color(0.72f, 0.72f, 0.72f), second.BonusRenderer.color);
    }

    [Fact]
    public void Job13_PoolsHandOutSlotsInTurnAndAFreshOneWhenTheSlotIsBusy()
    {
        var parent = Game.TextParent;
        // The pools hold 30 tiles, 10 point displays and 2 time bonuses.
        InTurn(() => _scene.Spawner.SpawnTile(Game.TileParent), 30, tile => tile.Desactive());
        InTurn(() => _scene.Spawner.SpawnPointDisplayer(parent), 10, point => point.Desactive());
        InTurn(() => _scene.Spawner.SpawnBonusTime(parent), 2, bonus => bonus.Desactive());
    }

    private static void InTurn<T>(Func<T> spawn, int size, Action<T> free) where T : class
    {
        var taken = Enumerable.Range(0, size + 1).Select(_ => spawn()).ToList();
        // All size+1 objects are distinct, so the one spawned while every slot was busy is a fresh
        // object.
        Assert.Equal(size + 1, taken.Distinct().Count());
        taken.ForEach(free);
        // After every object is freed, the next spawn hands out the second object taken.
        Assert.Same(taken[1], spawn());
    }

    [Fact]
    public void GameManager_IgnoresSwipesOffPlayAndThePlayButtonWhilePlaying()
    {
        // Swipes before StartGame change nothing, and a second StartGame during play resets
        // neither the score nor the stack.
        Game.SortLeft();
        Game.SortRight();
        Game.StartGame();
        Sort(true);
        Game.StartGame();
        Assert.Equal(1, Game.GetScore());
        Assert.Equal(5, _scene.Stack().Count);
    }

    [Fact]
    public void GameManager_GameOverSetsTheLastScoreAndKeepsTheHigherBest()
    {
        Game.TimeMax = 1f;
        Game.StartGame();
        Score(3);
        // The extra 0.1 s past a 1-second game lets it end before the next one starts.
        Wait(1.1f);
        Game.StartGame();
        Score(2);
        Wait(1.1f);
        // The later, lower score becomes the last score, while the best stays at the earlier 3.
        Assert.Equal((2, 3), (Game.GetLastScore(), Game.GetBestScore()));
    }

    [Theory]
    [InlineData(999, "999")]
    [InlineData(1050, "1,050")]
    [InlineData(1234, "1,234")]
    public void ScoreView_PadsTheThousandsRemainder(int score, string text)
    {
        Game.StartGame();
        Score(score);
        Wait(0.1f);
        Assert.Equal(text, _scene.Score.text);
    }

    [Fact]
    public void StyleHolder_FallsBackToTheFirstStyle()
    {
        var holder = _scene.StyleHolder;
        Assert.Same(holder.BonusStyles[0], holder.GetBonusStyle(Tile.Bonus.None));
        holder.TileStyles = holder.TileStyles.Skip(1).ToArray();
        // With type A's style removed, the lookup falls back to whatever is now first.
        Assert.Same(holder.TileStyles[0], holder.GetTileStyle(Tile.Type.A));
    }

    [Fact]
    public void TimeAndCountdownViews_BlendOkThenWarningAsTheSquaredRatioFalls()
    {
        Game.TimeMax = 11f;
        Game.StartGame();
        Wait(1.5f);
        // Countdown ratio 0.5, squared 0.25: Lerp(ok, good, (0.25 - 0.2) / (0.5 - 0.2))
        Near(Rgb(212.5f, 42.5f, 255f), _scene.Countdown.color);
        // At 2.1 s the countdown's ratio is down to 0.3.
        Wait(0.6f);
        // Ratio 0.3, squared 0.09: Lerp(warning, ok, 0.09 / 0.2)
        Near(Rgb(255f, 44f, 114.75f), _scene.Countdown.color);
        // After 6 s of an 11-second game, 5 s remain.
        Wait(3.9f);
        // 5 of 10 seconds left, the same blend as the countdown's
        Near(Rgb(183.33f, 216.67f, 0f), _scene.TimeFill.color);
        Near(Rgb(83.33f, 100f, 0f), _scene.TimeBackground.color);
        // After 8 s, 3 s remain.
        Wait(2f);
        // 3 of 10 seconds left
        Near(Rgb(220f, 99f, 0f), _scene.TimeFill.color);
        Near(Rgb(100f, 45f, 0f), _scene.TimeBackground.color);
    }
}
