// The host's part: starts the engine stand-in on the scene, turns typed commands into the
// on-screen buttons and the device's clock, network and orientation, and draws the camera's view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command either changes the device's clock, network or orientation, or presses a button;
/// every button press is followed by at least one frame, so the game reacts before the next command
/// is read.
/// </summary>
public sealed class Session
{
    // Which buttons the menu's animation shows in each of its states; buttons not listed here are
    // on screen whenever their object is active.
    private static readonly Dictionary<string, string[]> Screens = new Dictionary<string, string[]>
    {
        ["MenuOn"] = new[] { "play", "characters", "settings", "leaderboard", "shop", "social" },
        ["ControlsOn"] = new[] { "left", "right", "stop", "jump", "release" },
        ["GameOver"] = new[] { "play", "restart", "characters", "settings", "leaderboard", "shop", "social" },
        ["CharacterSelectionMenu"] = new[] { "play", "next", "prev", "back" },
        ["NoUI"] = new string[0],
    };

    /// <summary>
    /// Every button named in any screen list. Such a button is on screen only in the states that
    /// list it; the others, such as sound, credits or video, depend only on being active.
    /// </summary>
    private static readonly HashSet<string> Animated = new HashSet<string>(Screens.Values.SelectMany(s => s));

    /// <summary>
    /// The mark for each sprite tag in Look; a sprite whose tag is not here, such as a cloud or
    /// flower, is not drawn.
    /// </summary>
    private static readonly Dictionary<string, char> Marks = new Dictionary<string, char>
    {
        ["player"] = '@', ["Tile"] = '#', ["CloudTile"] = '~', ["UselessTile"] = '%', ["MovingTile"] = '=',
        ["AlterningTile"] = 'a', ["ColorizeTile"] = 'C', ["BounceTile"] = 'B', ["SpineTile"] = '^',
        ["Donut"] = 'o', ["Pencil"] = '<', ["Shuriken"] = '*',
    };

    public const string Help = "buttons: play left right stop jump release restart characters next prev back settings sound credits closecredits stats closestats leaderboard shop social video share like gift randomgift closeprize; device: wait [S] look offline online portrait landscape quit";

    /// <summary>Starts the game on the scene and runs its first frames (0.1 s), so that the menu is
    /// up and the platforms ahead are generated and started, as they are before a person can tap.</summary>
    public Session(string prefsFile = "playerprefs.txt", int? seed = null, bool echo = true, bool online = true)
    {
        // Preferences file, network and seed are all set before the scene loads, so the scene's
        // objects see them when they wake, and every random draw from the build on follows the
        // seed.
        PlayerPrefs.FilePath = prefsFile;
        Engine.Echo = echo;
        Engine.Reset();
        if (!online) Application.internetReachability = NetworkReachability.NotReachable;
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Engine.RegisterScene(MainScene.Name, MainScene.Build);
        Engine.LoadScene(MainScene.Name);
        Engine.Run(0.1f);
    }

    /// <summary>Runs one typed command; false when the session ends.</summary>
    public bool Do(string line)
    {
        // Runs of spaces are dropped and only the command word is lower-cased; a blank line does
        // nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string command = words[0].ToLowerInvariant();
        switch (command)
        {
            case "quit":
                return false;
            case "wait":
                // Without an argument, wait runs one second. The number is read with the invariant
                // culture, so 0.5 works in any locale.
                float seconds = 1f;
                if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Engine.Say("wait takes a number of seconds");
                    return true;
                }
                Engine.Run(seconds);
                Engine.Say(Status());
                return true;
            case "look":
                Engine.Say(Look());
                return true;
            case "offline":
            case "online":
                // Going online means reachable over a local network, the only online state this
                // sets.
                Application.internetReachability = command == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                Engine.Say("network " + command);
                return true;
            case "portrait":
            case "landscape":
                Screen.orientation = command == "portrait" ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
                // One frame runs before the size is printed, so code that reacts to the
                // orientation during its frame has done so.
                Engine.Frame();
                Engine.Say($"{command}: camera size {Camera.main?.orthographicSize}");
                return true;
        }
        if (!MainScene.Buttons.TryGetValue(command, out var button))
        {
            Engine.Say("unknown command: " + command + "\n" + Help);
            return true;
        }
        if (!OnScreen(command, button.button))
        {
            Engine.Say($"{command}: that button is not on screen");
            return true;
        }
        // A failing action is reported and the session goes on, and the frame below still runs.
        try
        {
            button.click();
        }
        catch (Exception e)
        {
            Engine.Say($"error: {command}: {e.GetType().Name}: {e.Message}");
        }
        // The animator is saved before the frame, because Build gives MainScene a new one when the
        // press reloaded the scene.
        Animator menu = MainScene.MenuAnimator;
        Engine.Frame();
        // A press that reloaded the scene: one more frame starts it, so that its menu is up.
        if (MainScene.MenuAnimator != menu) Engine.Frame();
        return true;
    }

    /// <summary>
    /// An animated button also needs the menu animator's last trigger to name a state that lists
    /// it. After CharacterSelectionMenu, next passes and settings is refused; with no trigger yet,
    /// every animated button is refused.
    /// </summary>
    private static bool OnScreen(string command, GameObject button)
    {
        if (!button || !button.activeInHierarchy) return false;
        if (!Animated.Contains(command)) return true;
        string state = MainScene.MenuAnimator ? MainScene.MenuAnimator.lastTrigger : null;
        return state != null && Screens.TryGetValue(state, out string[] shown) && shown.Contains(command);
    }

    /// <summary>
    /// Divides by 20 and rounds halves away from zero: 10 gives 1, -10 gives -1 and 9.9 gives 0.
    /// </summary>
    private static int Cell(float coordinate) => (int)Math.Round(coordinate / 20, MidpointRounding.AwayFromZero);

    private static string TextOf(string tag) => GameObject.FindGameObjectWithTag(tag)?.GetComponent<Text>().text;

    /// <summary>
    /// A label that is not found gives null, which prints as empty.
    /// </summary>
    public static string Status()
    {
        GameObject player = GameObject.FindGameObjectWithTag("player");
        string where = player ? $"player {player.transform.position}" : "no player";
        return string.Format(CultureInfo.InvariantCulture, "t={0:0.00}s {1} height {2} donuts {3}", Time.time, where, TextOf("HeightText"), TextOf("DonutPointsText"));
    }

    /// <summary>The camera's view as 20-unit cells, one mark per visible sprite by its tag.</summary>
    public static string Look()
    {
        Camera camera = Camera.main;
        if (!camera) return "no camera";
        bool portrait = Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
        // The width follows the orientation, 9:16 upright and 16:9 otherwise. Size 230 upright
        // gives 23 rows and ceil(258.75 / 20) = 13 columns.
        float halfHeight = camera.orthographicSize, halfWidth = halfHeight * (portrait ? 9f / 16f : 16f / 9f);
        Vector3 c = camera.transform.position;
        int rows = (int)Math.Ceiling(2 * halfHeight / 20), cols = (int)Math.Ceiling(2 * halfWidth / 20);
        // With the camera at (0, 100), 23 rows and 13 columns, the top grid row is cell row 5 + 11
        // = 16 and the left column is cell 0 - 6 = -6.
        var grid = new char[rows, cols];
        for (int r = 0; r < rows; r++) for (int k = 0; k < cols; k++) grid[r, k] = ' ';
        // Cells are centred on multiples of 20, where the tiles stand.
        int firstCol = Cell(c.x) - cols / 2, topRow = Cell(c.y) + rows / 2;
        // false sorts before true, so the player comes last and its mark covers anything that
        // shares its cells.
        foreach (GameObject go in Engine.Live().OrderBy(g => g.CompareTag("player")).ToList())
        {
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            if (renderer == null || !renderer.enabled || renderer.sprite == null || !Marks.TryGetValue(go.tag, out char mark)) continue;
            // A player tinted any colour other than white is marked ? instead of @.
            if (renderer.color != Color.white && go.CompareTag("player")) mark = '?';
            Vector3 p = go.transform.position, s = go.transform.localScale;
            float w = renderer.sprite.size.x * Math.Abs(s.x) / 2, h = renderer.sprite.size.y * Math.Abs(s.y) / 2;
            // The 10-unit inset keeps an edge lying on a cell border from taking the next cell,
            // and the min and max with the centre keep at least that cell. A 20-wide tile at x 0
            // covers only cell 0; the 400-wide ground covers cells -10 to 10.
            int k0 = Math.Min(Cell(p.x - w + 10), Cell(p.x)), k1 = Math.Max(Cell(p.x + w - 10), Cell(p.x));
            int j0 = Math.Min(Cell(p.y - h + 10), Cell(p.y)), j1 = Math.Max(Cell(p.y + h - 10), Cell(p.y));
            for (int j = j0; j <= j1; j++)
                for (int k = k0; k <= k1; k++)
                    if (topRow - j >= 0 && topRow - j < rows && k - firstCol >= 0 && k - firstCol < cols) grid[topRow - j, k - firstCol] = mark;
        }
        var text = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "camera ({0:0}, {1:0}) size {2}\n", c.x, c.y, camera.orthographicSize));
        for (int r = 0; r < rows; r++)
        {
            text.Append('|');
            for (int k = 0; k < cols; k++) text.Append(grid[r, k]);
            text.Append("|\n");
        }
        text.Append("@ player (? greyed) # tile ~ cloud % useless = moving a alternating C colorize B bounce ^ spine o donut < pencil * shuriken\n");
        text.Append("buttons on screen:");
        foreach (var pair in MainScene.Buttons)
        {
            // stop and release share the left and jump objects, so they are skipped to avoid
            // listing one button twice.
            if (pair.Key == "stop" || pair.Key == "release" || !OnScreen(pair.Key, pair.Value.button)) continue;
            ButtonBlink blink = pair.Value.button.GetComponent<ButtonBlink>();
            // Any tint other than white on the button's image counts as dimmed.
            text.Append(' ').Append(pair.Key).Append(blink != null && blink.blinkActive ? "(blinking)" : "")
                .Append(pair.Value.button.GetComponent<Image>().color != Color.white ? "(dimmed)" : "");
        }
        return text.ToString();
    }
}
