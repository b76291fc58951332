/*
 * Any line that is not play, left, right or a valid wait prints a message and skips both the
 * frames and the printout. Show reads the state only through the scene's components, so it shows
 * what the views last wrote.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The start: builds the scene, then reads one command a line (play, left, right, wait SECONDS), runs
// the frames and prints what the screen shows.
var scene = GameScene.Build();
Show(scene);
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A blank line gives an empty command, which ends up as unknown.
    var command = words.Length > 0 ? words[0] : "";
    float seconds = 0f;
    if (command == "play")
    {
        scene.GameManager.StartGame();
    }
    else if (command == "left")
    {
        scene.GameManager.SortLeft();
    }
    else if (command == "right")
    {
        scene.GameManager.SortRight();
    }
    else if (command != "wait")
    {
        Console.WriteLine("unknown command: " + line.Trim());
        continue;
    }
    else if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
    {
        Console.WriteLine("wait needs a number of seconds, such as: wait 1.5");
        continue;
    }
    // A press shows on the next frame; a wait runs 60 frames a second
    EngineLoop.RunFrames(command == "wait" ? (int)Math.Round(seconds * 60f) : 1, GameScene.Step);
    Show(scene);
}

// Alpha is left out; Color32(230, 60, 60, 255) converts to floats and back to "#E63C3C".
static string Hex(Color c) => "#" + string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255f)).ToString("X2")));

static string Trigger(Component component)
{
    // For a tile this is the Animator on its Cube child, since the tile object itself has none.
    var trigger = component.GetComponentInChildren<Animator>().LastTrigger;
    return trigger == null ? "" : " " + trigger;
}

static void Show(GameScene scene)
{
    Console.WriteLine($"> score {scene.Score.text} | best {scene.BestScore.text} | last {scene.LastScore.text} | clock{scene.Clock.text}");
    Console.WriteLine($"  time slider {scene.TimeSlider.value:0.0} fill {Hex(scene.TimeFill.color)} | time background {Hex(scene.TimeBackground.color)}"
        + $" | camera {Hex(scene.Camera.backgroundColor)} | countdown {Hex(scene.Countdown.color)} fill {scene.Countdown.fillAmount:0.00}");
    Console.WriteLine("  targets: " + string.Join(", ", scene.Targets.Select(t => t.enabled ? Hex(t.color) + Trigger(t) : "hidden")));
    Console.WriteLine("  stack: " + string.Join(", ", scene.Stack().Select(t => $"{t.TileType}/{t.TileBonus} {Hex(t.ImageRenderer.color)}"
        + $" x{t.Cube.transform.localScale.x:0.00}{(t.OutlineRenderer.enabled ? " outline" : "")}")));
    // The complement of Stack: active tiles whose Animator is enabled.
    var leaving = GameScene.Active<Tile>(scene.GameManager.TileParent).Where(t => t.TileAnimator.enabled);
    Console.WriteLine("  leaving: " + string.Join(", ", leaving.Select(t => $"{t.TileType}/{t.TileBonus}{Trigger(t)}")));
    var popups = GameScene.Active<Text>(scene.GameManager.TextParent);
    Console.WriteLine("  popups: " + string.Join(", ", popups.Select(p => $"\"{p.text}\" {Hex(p.color)}{Trigger(p)}")));
}
