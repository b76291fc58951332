/*
 * Builds the whole playing scene in code and hands back references to the pieces the example
 * reads. Build creates every object under one inactive root and sets component fields while
 * nothing has awoken. A single SetActive(true) then awakes the tree, so each Awake that searches
 * with FindObjectOfType finds its peers already present and configured. Prefabs stay outside the
 * root and inactive, which keeps the frame loop and FindObjectOfType away from them. Stack and
 * Active then read the live tile and text children of the parents handed to GameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the game's objects as a scene would hold them, built and activated as Unity
/// loads a scene
/// </summary>
public class GameScene
{
    /// <summary>
    /// One frame's length in seconds; Build runs one frame of it, and the example's wait runs 60 of
    /// them per second.
    /// </summary>
    public const float Step = 1f / 60f;

    public Camera Camera;
    public StyleHolder StyleHolder;
    public Spawner Spawner;
    public GameManager GameManager;
    public Text Score, BestScore, LastScore, Clock;
    public Slider TimeSlider;
    public Image TimeFill, TimeBackground, Countdown;
    /// <summary>
    /// Index i matches the TargetIndex that Build gives its TargetView; GameManager treats slots 0
    /// and 1 as the left side, 2 and 3 as the right.
    /// </summary>
    public Image[] Targets = new Image[4];

    /// <summary>
    /// Begin a fresh scene, build its objects under an inactive root, activate it so that every
    /// Awake finds what it looks for, and run the first frame
    /// </summary>
    public static GameScene Build()
    {
        EngineLoop.NewScene();
        var scene = new GameScene();
        var root = new GameObject("Scene");
        // While the root is inactive, AddComponent and SetParent call AwakeTree, which returns at
        // once, so no Awake runs before the fields below are set.
        root.SetActive(false);

        scene.Camera = Add<Camera>(root, "Main Camera");
        var background = scene.Camera.gameObject.AddComponent<BackgroundView>();
        background.ColorGood = new Color32(20, 40, 80, 255);
        background.ColorWarning = new Color32(160, 0, 20, 255);

        scene.StyleHolder = Add<StyleHolder>(root, "StyleHolder");
        scene.StyleHolder.TileStyles = new[]
        {
            Style(Tile.Type.A, new Color32(230, 60, 60, 255)),
            Style(Tile.Type.B, new Color32(60, 200, 90, 255)),
            Style(Tile.Type.C, new Color32(60, 120, 230, 255)),
            Style(Tile.Type.D, new Color32(240, 200, 40, 255)),
        };
        scene.StyleHolder.BonusStyles = new[]
        {
            new BonusStyle { BonusType = Tile.Bonus.Bomb, BonusSprite = new Sprite { name = "Bomb" } },
            new BonusStyle { BonusType = Tile.Bonus.Match, BonusSprite = new Sprite { name = "Match" } },
            new BonusStyle { BonusType = Tile.Bonus.Time, BonusSprite = new Sprite { name = "Time" } },
        };

        scene.Spawner = Add<Spawner>(root, "Spawner");
        // Not a child of root: the tile prefab stays inactive on its own, so it is never awoken,
        // updated or found.
        var tile = Prefab("Tile");
        tile.AddComponent<Tile>();
        var cube = Child(tile, "Cube");
        // Each part is tagged with its own name, so a depth-first tag search such as
        // UIExt.FindObjectWithTag can reach it below the tile.
        cube.tag = "Cube";
        cube.AddComponent<Animator>();
        foreach (var part in new[] { "CubeImage", "CubeBonus", "CubeOutline" })
        {
            Add<SpriteRenderer>(cube, part).gameObject.tag = part;
        }
        scene.Spawner.TileCellPrefab = tile;
        scene.Spawner.PointTextPrefab = TextPrefab<PointView>("PointText");
        // Set on the prefab: Object.Instantiate copies field values, so every copy carries this
        // colour.
        scene.Spawner.PointTextPrefab.GetComponent<PointView>().BonusColor = new Color32(255, 140, 0, 255);
        scene.Spawner.BonusTimePrefab = TextPrefab<BonusTimeView>("BonusTime");

        scene.GameManager = Add<GameManager>(root, "GameManager");
        scene.GameManager.TileParent = Child(root, "Tiles");
        scene.GameManager.TextParent = Child(root, "Texts");

        scene.Score = Add<Text>(root, "Score");
        scene.Score.gameObject.AddComponent<ScoreView>();
        scene.BestScore = Add<Text>(root, "BestScore");
        scene.BestScore.gameObject.AddComponent<BestScoreView>();
        scene.LastScore = Add<Text>(root, "LastScore");
        scene.LastScore.gameObject.AddComponent<LastScoreView>();
        scene.Clock = Add<Text>(root, "Clock");
        scene.Clock.gameObject.AddComponent<TimeChronoView>();

        scene.TimeSlider = Add<Slider>(root, "TimeLeft");
        // Slider.value is clamped to minValue..maxValue, so the slider holds values from 0 to 100.
        scene.TimeSlider.maxValue = 100f;
        scene.TimeFill = Add<Image>(Child(scene.TimeSlider.gameObject, "Fill Area"), "Fill");
        var timeLeft = scene.TimeSlider.gameObject.AddComponent<TimeLeftView>();
        timeLeft.ColorGood = new Color32(0, 200, 0, 255);
        timeLeft.ColorOk = new Color32(220, 220, 0, 255);
        timeLeft.ColorWarning = new Color32(220, 0, 0, 255);
        timeLeft.ValueGood = 0.5f;
        timeLeft.ValueOk = 0.2f;

        scene.TimeBackground = Add<Image>(root, "TimeBackground");
        var timeBackground = scene.TimeBackground.gameObject.AddComponent<TimeBackgroundView>();
        timeBackground.ColorGood = new Color32(0, 100, 0, 255);
        timeBackground.ColorOk = new Color32(100, 100, 0, 255);
        timeBackground.ColorWarning = new Color32(100, 0, 0, 255);
        timeBackground.ValueGood = 0.5f;
        timeBackground.ValueOk = 0.2f;

        scene.Countdown = Add<Image>(root, "Countdown");
        var countdown = scene.Countdown.gameObject.AddComponent<CountdownView>();
        countdown.ColorGood = new Color32(0, 255, 255, 255);
        countdown.ColorOk = new Color32(255, 0, 255, 255);
        countdown.ColorWarning = new Color32(255, 80, 0, 255);
        countdown.ValueGood = 0.5f;
        countdown.ValueOk = 0.2f;

        for (int i = 0; i < 4; ++i)
        {
            scene.Targets[i] = Add<Image>(root, "Target" + i);
            scene.Targets[i].gameObject.AddComponent<Animator>();
            scene.Targets[i].gameObject.AddComponent<TargetView>().TargetIndex = i;
        }

        // Awakes the tree depth first: each child's components, then that child's own children, in
        // the order they were added.
        root.SetActive(true);
        // One frame runs each Start and a first Update, so the views hold their first values
        // before the example prints.
        EngineLoop.RunFrames(1, Step);
        return scene;
    }

    /// <summary>
    /// The tiles of the stack, front first: those whose Animator is not playing a sort
    /// </summary>
    public List<Tile> Stack()
    {
        var stack = new List<Tile>();
        foreach (var tile in Active<Tile>(GameManager.TileParent))
        {
            // An enabled Animator marks a tile that is leaving; the example lists those apart.
            if (!tile.TileAnimator.enabled)
            {
                stack.Add(tile);
            }
        }
        // Front first means lowest TargetY first; List.Sort is not stable, so tiles with equal
        // TargetY may come in either order.
        stack.Sort((a, b) => a.TargetY.CompareTo(b.TargetY));
        return stack;
    }

    /// <summary>
    /// The T of each active child of the parent
    /// </summary>
    public static List<T> Active<T>(GameObject parent) where T : Component
    {
        var found = new List<T>();
        for (int i = 0; i < parent.transform.childCount; ++i)
        {
            var child = parent.transform.GetChild(i).gameObject;
            // Only the child's own active flag counts, and children without a T are skipped;
            // grandchildren are not searched.
            if (child.activeSelf && child.GetComponent<T>() is T component)
            {
                found.Add(component);
            }
        }
        return found;
    }

    private static TileStyle Style(Tile.Type type, Color32 color)
    {
        // type + "" gives the enum name, so type A yields sprites named "A" and "A bonus".
        return new TileStyle { TileType = type, TileColor = color, TileSprite = new Sprite { name = type + "" }, TileBonus = new Sprite { name = type + " bonus" } };
    }

    private static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    private static GameObject TextPrefab<T>(string name) where T : Component, new()
    {
        var prefab = Prefab(name);
        prefab.AddComponent<Text>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<T>();
        return prefab;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static T Add<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name).AddComponent<T>();
    }
}
