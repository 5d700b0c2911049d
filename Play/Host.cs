// Play: the host's part that Unity plays, for the console and the tests: it loads the scene "Main", turns input
// lines into held buttons, axes and frames, clicks the menus' buttons, and tells in one line what the screen shows.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// A word in neither this list nor axisNames makes the whole line unreadable.
    /// </summary>
    static readonly string[] buttons = { "Fire1", "Fire2", "Reload", "Sprint", "Jump", "Escape" };
    static readonly string[] axisNames = { "Horizontal", "Vertical", "Mouse X", "Mouse Y" };

    // a fresh start of the program: the scene "Main" loaded and its first frame run
    public static void Start()
    {
        // The previous run's manager is destroyed, and Instance is cleared as well, so nothing
        // reads the old manager once the new scene loads.
        if (GameManager.Instance)
        {
            Object.Destroy(GameManager.Instance.gameObject);
        }
        GameManager.Instance = null;
        Engine.AddScene("Main", MainScene.Build);
        SceneManager.LoadScene("Main");
        // This runs the first frames, rounded as in Line, so the menu is already set up when Start
        // returns.
        Line("0.04");
    }

    // "click <button>", "chunks", or "<seconds> [button or key ...] [axis=value ...]"
    public static string Line(string line)
    {
        // "Mouse X=…" and "Mouse Y=…" stay one word despite their space. For example, "0.5 Mouse
        // X=-3 Fire1" gives "0.5", "Mouse X=-3", "Fire1".
        string[] words = Regex.Matches(line, @"Mouse [XY]=\S+|\S+").Select(m => m.Value).ToArray();
        if (words.Length == 1 && words[0] == "chunks")
        {
            return Chunks() + "\n" + Screen();
        }
        // A click on a name Click doesn't know falls through to the number check and comes back as
        // "can't read".
        if (words.Length == 2 && words[0] == "click" && Click(words[1]))
        {
            return Screen();
        }
        // The invariant culture reads "0.5" the same under any CurrentCulture, including one with
        // a decimal comma.
        if (words.Length == 0 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            return "can't read: " + line;
        }
        HashSet<string> held = new HashSet<string>();
        Dictionary<string, float> axes = new Dictionary<string, float>();
        foreach (string word in words.Skip(1))
        {
            string[] axis = word.Split('=');
            if (axis.Length == 2 && axisNames.Contains(axis[0]) && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                // A later value for the same axis overwrites the earlier one.
                axes[axis[0]] = value;
            }
            else if (buttons.Contains(word))
            {
                held.Add(word);
            }
            else
            {
                // One unknown word rejects the whole line before any input is changed or any frame
                // is run.
                return "can't read: " + line;
            }
        }
        // These replace the previous input, so a button or axis that is not named is released or
        // reads zero.
        Input.held = held;
        Input.axes = axes;
        // The frame count is seconds / frameTime, rounded to the even count on a half. For
        // example, 1 s at 0.02 s per frame gives 50 frames. Zero or negative seconds run no frame
        // and only report the screen.
        for (int frames = (int)System.Math.Round(seconds / Engine.frameTime); frames > 0; frames--)
        {
            Engine.Step();
        }
        return Screen();
    }

    // a menu's button: the public GameManager method that the scene's button calls, then the frame that it acts in
    // and the one drawn after it (a scene asked for loads at the end of the first and starts in the second)
    static bool Click(string button)
    {
        GameManager manager = GameManager.Instance;
        System.Action click = button switch
        {
            "PlayGame" => manager.PlayGame,
            "ResumeGame" => manager.ResumeGame,
            "RestartGame" => manager.RestartGame,
            "ExitGame" => manager.ExitGame,
            _ => null
        };
        // Building the delegate needs a GameManager instance, as Start leaves one.
        if (click == null)
        {
            return false;
        }
        // All input is released so that no held button acts in the click's two frames.
        Input.held = new HashSet<string>();
        Input.axes = new Dictionary<string, float>();
        click();
        Engine.Step();
        Engine.Step();
        return true;
    }

    public static string Chunks() => string.Join("\n", MainScene.chunkManager.GetComponentsInChildren<ChunkScript>()
        .Select(c => $"{c.gameObject.name} {c.transform.position}: {string.Join(", ", c.objectsInChunk.Select(o => o.name))}"));

    public static string Screen()
    {
        GameManager manager = GameManager.Instance;
        GameObject player = GameObject.FindWithTag("Player");
        // Only the panels active in the hierarchy are listed, always in this order.
        IEnumerable<string> shown = new[] { manager.mainMenu, manager.pauseMenu, manager.gameUI, manager.endGame, manager.UIcam }
            .Where(go => go.activeInHierarchy).Select(go => go.name);
        return $"[{string.Join(" ", shown)}] {manager.livesText.text} | {manager.scoreText.text} | {manager.timerText.text} | ammo {MainScene.bulletCounter.text} | "
            + (MainScene.crosshair.activeInHierarchy ? "crosshair " + MainScene.dot.color : "no crosshair")
            + $" | cursor {Cursor.lockState} | timeScale {Time.timeScale} | "
            + (player ? $"player {player.transform.position} health {player.GetComponent<CharacterMovementScript>().Health}" : "no player")
            + $" | enemies {GameObject.FindGameObjectsWithTag("Enemy").Length} | ammo boxes {GameObject.FindGameObjectsWithTag("AmmoBox").Length}"
            + (manager.endGame.activeInHierarchy ? " | " + manager.endText.text : "");
    }
}
