/*
 * Resets the engine and the game's static state, loads the Loading scene, and then turns one-line
 * text commands into game actions. The actions are frame waits, button clicks, reflective method
 * calls, toggles, key presses and pointer gestures on the input area, plus text dumps of the scene
 * and the bubble grid. Run returns what a command printed: empty on success, or a short phrase
 * such as "no button X" when a lookup fails. Start must come first. The pointer gesture lives in
 * pointer_ from a press, through moves, to its release.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectrosity;

/// <summary>
/// Starts the game as the player would and runs typed commands against it; the start program and
/// the tests share it.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// The gesture between a press and its release, or null when there is none; a move or release
    /// without a press then does nothing.
    /// </summary>
    static PointerEventData pointer_;

    /// <summary>A fresh start: the Loading scene on the given save file, seed and carrier.</summary>
    public static void Start(string prefsPath, int seed = 0, string carrier = "CM")
    {
        // Every static that outlives a scene is reset here, so a second Start begins from the same
        // state as the first.
        Engine.Reset(seed);
        PlayerPrefs.path = prefsPath;
        // Enum.Parse throws for a carrier that is not an SMSType member; the member's integer
        // value is what gets stored.
        AndroidJavaObject.carrier = (int)Enum.Parse<SMSType>(carrier);
        AndroidJavaObject.paid = false;
        AndroidJavaObject.calls.Clear();
        MasterAudio.played.Clear();
        MasterAudio.MixerMuted = false;
        MasterAudio.playlistsMuted = false;
        VectorLine.lines.Clear();
        pointer_ = null;
        GlobalRef.MapNewSmallLevelUnlocked = false;
        GlobalRef.MapNewBigLevelUnlocked = false;
        GlobalRef.MapPlayNextLevel = false;
        GlobalRef.BigLevelToLoad = 1;
        GlobalRef.SmallLevelToLoad = 1;
        GlobalRef.StartSceneIsLoaded = false;
        GlobalRef.stringFormatResource = null;
        // Scene builders must be registered before the first LoadScene, or "Loading" would have
        // nothing to build it.
        Scenes.Register();
        Engine.LoadScene("Loading");
    }

    /// <summary>
    /// True once the engine has seen a quit request; Program's read loop and the wait command both
    /// stop on it.
    /// </summary>
    public static bool quit { get { return Engine.quitRequested; } }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so "click  A" equals "click A"; arg rejoins every word after
        // the command with single spaces, so a path containing spaces survives.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
        switch (words[0])
        {
            case "wait":
                // Frames are counted at 30 a second: "wait 1.5" runs Round(45) = 45 frames, and
                // "wait 0.01" rounds 0.3 to 0 and runs none. Invariant parsing makes the dot the
                // decimal mark on every machine.
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 30); i > 0 && !Engine.quitRequested; i--) Engine.RunFrame();
                return "";
            case "click":
                var button = Find<Button>(arg);
                if (button == null) return "no button " + arg;
                // A disabled or non-interactable button reports "refused" instead of invoking its
                // handlers.
                if (!button.enabled || !button.interactable) return "refused";
                button.onClick.Invoke();
                return "";
            case "call":
                // Only the second and third words are read, as in "call Type.Method value", so a
                // value containing spaces passes just its first word.
                return Call(words[1], words.Length > 2 ? words[2] : null);
            case "toggle":
                var toggle = Find<Toggle>(words[1]);
                if (toggle == null) return "no toggle " + words[1];
                // Any word but exactly "on", including "On", switches the toggle off.
                toggle.isOn = words[2] == "on";
                return "";
            case "key":
                // One frame runs after the press so that frame code sees the key.
                Engine.PressKey(Enum.Parse<KeyCode>(arg));
                Engine.RunFrame();
                return "";
            case "press":
            case "move":
            case "release":
            case "touch":
                return Pointer(words[0], float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
            case "show":
                return Show();
            case "grid":
                return Grid();
            case "quit":
                Application.Quit();
                return "";
        }
        return "unknown command " + words[0];
    }

    static T Find<T>(string path) where T : Component
    {
        // Matches a full transform path or a trailing part after a slash. "CloseButton" finds
        // "Windows/PlayLevel/CloseButton" but not "MyCloseButton". When several objects match, the
        // first in FindAll order wins.
        return Engine.FindAll<T>().FirstOrDefault(c => c.transform.path == path || c.transform.path.EndsWith("/" + path));
    }

    static string Call(string target, string arg)
    {
        string[] parts = target.Split('.');
        // The first live MonoBehaviour whose class name equals the text before the dot is used.
        // The text after the dot must name a public method taking no parameter when no value is
        // given, or exactly one when a value is given.
        var component = Engine.FindAll<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        if (component == null) return "no component " + parts[0];
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null) return "no method " + target;
        object[] args = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
        object result = method.Invoke(component, args);
        return result == null ? "" : result.ToString();
    }

    static object Convert(string value, Type type)
    {
        // Enums parse by member name. Any other type goes through Convert.ChangeType with the
        // invariant culture, so "0.5" reads the same everywhere.
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The pointer on the game's input area, at screen coordinates (720 x 1280).</summary>
    static string Pointer(string action, float x, float y)
    {
        var input = Engine.FindAll<InputController>().FirstOrDefault();
        if (input == null) return "no input area";
        var position = new Vector2(x, y);
        // "touch" runs both this press block and the release block below at one position: a tap
        // without movement.
        if (action == "press" || action == "touch")
        {
            pointer_ = new PointerEventData { position = position };
            input.OnPointerDown(pointer_);
        }
        if (action == "move" && pointer_ != null)
        {
            pointer_.position = position;
            // moving is set only for the single frame run here and is cleared straight after it.
            pointer_.moving = true;
            Engine.RunFrame();
            pointer_.moving = false;
        }
        if ((action == "release" || action == "touch") && pointer_ != null)
        {
            pointer_.position = position;
            input.OnPointerUp(pointer_);
            // Clearing the gesture turns later moves and releases into no-ops until the next
            // press.
            pointer_ = null;
        }
        return "";
    }

    /// <summary>The scene, the open windows, drawn lines and every active text by path.</summary>
    static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + Application.loadedLevelName);
        sb.AppendLine("windows " + string.Join(" ", Engine.FindAll<CommonWindow>().Select(w => w.windowName)));
        // Only lines with at least one drawn point are listed, each with its points after its
        // name.
        foreach (VectorLine line in VectorLine.lines.Where(l => l.drawnPoints.Count > 0))
            sb.AppendLine("line " + line.name + " " + string.Join(" ", line.drawnPoints));
        foreach (Text text in Engine.FindAll<Text>())
            sb.AppendLine(text.transform.path + ": " + text.text);
        // TrimEnd removes the last newline, so Program prints no trailing blank line.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// The grid's state and its rows: B R Y G basic colours (lower case: a target), M metal, S spike,
    /// F frozen, D death, X morph, + plus, - minus, * a skill bubble, . empty; odd rows are shifted.
    /// </summary>
    static string Grid()
    {
        GridManager grid = GridManager.Instance();
        if (grid == null) return "no grid";
        var sb = new StringBuilder();
        sb.AppendFormat("state {0} targets {1}/{2} shots {3} score {4}", grid.state, grid.curTargetCount, grid.maxTargetCount,
            OpManager.Instance().remainingBubbleCount, ScoreManager.Instance().score);
        // lastRow ends as the lowest row holding any bubble, or -1 for an empty grid, which then
        // prints only the state line.
        int lastRow = -1;
        for (int row = 0; row < GameConfig.MaxRow; row++)
            for (int col = 0; col < GameConfig.MaxCol; col++)
                if (grid.GetBubbleByRowCol(new RowCol(row, col)) != null) lastRow = row;
        for (int row = 0; row <= lastRow; row++)
        {
            sb.AppendLine();
            // Rows whose parity with ColOffset is odd get one leading space to picture the
            // half-bubble shift; with ColOffset 0, rows 1, 3 and 5 are indented.
            sb.Append((row + GlobalRef.ColOffset) % 2 == 1 ? " " : "");
            // Columns that are not valid for the row are left out, so a shifted row can print
            // fewer cells.
            sb.Append(string.Join(" ", Enumerable.Range(0, GameConfig.MaxCol).Where(col => RowColUtility.IsValidPos(row, col))
                .Select(col => Letter(grid.GetBubbleByRowCol(new RowCol(row, col))))));
        }
        return sb.ToString().TrimEnd();
    }

    static char Letter(Bubble bubble)
    {
        if (bubble == null) return '.';
        // Plus and minus are tested on normalType before the obstacle switch on type, so they take
        // precedence over it.
        if (bubble.normalType == BubbleTypeEnum.OBSTACLE_BUBBLE_PLUS) return '+';
        if (bubble.normalType == BubbleTypeEnum.OBSTACLE_BUBBLE_MINUS) return '-';
        switch (bubble.type)
        {
            case BubbleTypeEnum.OBSTACLE_BUBBLE_METAL: return 'M';
            case BubbleTypeEnum.OBSTACLE_BUBBLE_SPIKE: return 'S';
            case BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN: return 'F';
            case BubbleTypeEnum.OBSTACLE_BUBBLE_DEATH: return 'D';
            case BubbleTypeEnum.OBSTACLE_BUBBLE_MORPH: return 'X';
        }
        if (!BubbleUtility.IsBasicBubble(bubble.basicType)) return '*';
        // The numeric value of basicType indexes "BRYG", so the basic colours must be the first
        // four values of their enum in that order.
        char letter = "BRYG"[(int)bubble.basicType];
        // A target keeps its colour letter, in lower case.
        return bubble.normalType == BubbleTypeEnum.TARGET_BUBBLE ? char.ToLower(letter) : letter;
    }
}
