/*
 * Runs the game without the Unity player and drives it from text commands. Start resets the
 * Runtime, points PlayerPrefs at a file, finds the StreamingAssets folder, registers the scene
 * builders, makes the global objects, loads the first scene and runs half a second of frames.
 * Execute turns each command into simulated input, such as a click on a tk2dUIItem, a text or
 * scrollbar value, a key press, a mouse drag or wheel notches, then advances frames through
 * Runtime.Step and Runtime.Run. FindActive resolves the names that commands use, and Screen prints
 * a text dump of every active object by walking Runtime.Roots. Execute and Screen both work on the
 * objects that Start's scene load created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TimeManagerEngine;
using UnityEngine;

namespace Host
{
    /// Plays the Unity player's part: makes the global objects once, loads scenes through their builders,
    /// runs frames and takes the typed commands.
    public class GameHost
    {
        /// Frames run after each click, type or key, so that what it started can be seen.
        public const float SettleSeconds = 0.5f;

        /// <summary>
        /// Walks up from the application's base directory and checks each ancestor for
        /// 001_Assets/src/Assets/StreamingAssets. The nearest match wins. If no ancestor up to the
        /// filesystem root has it, this throws DirectoryNotFoundException.
        /// </summary>
        public static string FindStreamingAssets()
        {
            // Parent is null at the filesystem root, which ends the loop.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "001_Assets", "src", "Assets", "StreamingAssets");
                if (Directory.Exists(path)) return path;
            }
            throw new DirectoryNotFoundException("001_Assets/src/Assets/StreamingAssets");
        }

        /// <summary>
        /// A non-empty PLAYERPREFS_FILE environment variable overrides the default. Otherwise the
        /// file is playerprefs.tsv in a fixed subfolder of LocalApplicationData.
        /// </summary>
        public static string DefaultPrefsFile()
        {
            string env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (!string.IsNullOrEmpty(env)) return env;
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GnomesGarden");
            // Creates the folder so that later writes to the prefs file have a directory to land
            // in; this does nothing if the folder already exists.
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "playerprefs.tsv");
        }

        /// Starts a fresh player at the MainMenu scene, with the profiles kept in prefsFile.
        public void Start(string prefsFile, string firstScene = "MainMenu")
        {
            // The order matters: the runtime is cleared first, FilePath is set before Reload so
            // the given file is read, and scenes are registered before LoadSceneNow looks one up
            // by name. The globals exist before the first scene's objects are made.
            Runtime.Reset();
            PlayerPrefs.FilePath = prefsFile;
            PlayerPrefs.Reload();
            Application.streamingAssetsPath = FindStreamingAssets();
            Scenes.Register();
            Scenes.CreateGlobals();
            Runtime.LoadSceneNow(firstScene);
            Runtime.Run(SettleSeconds);
        }

        /// <summary>
        /// The command loop in Program stops reading once this is true, for example after the quit
        /// command.
        /// </summary>
        public bool Quit { get { return Runtime.QuitRequested; } }

        /// Runs one command line and returns what it prints besides the Debug output.
        public string Execute(string line)
        {
            // Blank lines and lines starting with # act as comments; they return "" and run no
            // frames.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return "";
            // Splits only at the first space, so the argument can itself contain spaces, as the
            // text of a type command does.
            string[] parts = line.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                    // A missing object and an object without a tk2dUIItem both give "no button".
                    tk2dUIItem item = FindActive(arg)?.GetComponent<tk2dUIItem>();
                    if (item == null) return "no button " + arg;
                    // The cover check runs before the click, so a covered button is never clicked.
                    // If uncovered, a false result from SimulateClick is reported as disabled.
                    string cover = CoveredBy(item.gameObject);
                    string result = cover != null ? arg + " is behind " + cover : item.SimulateClick() ? "" : arg + " is disabled";
                    // Frames run in all three outcomes, so the command advances time even when
                    // nothing was clicked.
                    Runtime.Run(SettleSeconds);
                    return result;
                case "type":
                    // Splits into the object's name and the rest. With no text after the name, the
                    // input is set to "", which clears it.
                    string[] nameText = arg.Split(new[] { ' ' }, 2);
                    GameObject target = FindActive(nameText[0]);
                    string text = nameText.Length > 1 ? nameText[1] : "";
                    // A text input takes priority over a scrollbar on the same object. A
                    // scrollbar's text is a percent: "type SoundSlider 75" sets Value to 0.75. A
                    // percent that fails to parse falls through to "no input".
                    if (target != null && target.GetComponent<tk2dUITextInput>() != null)
                        target.GetComponent<tk2dUITextInput>().Text = text;
                    else if (target != null && target.GetComponent<tk2dUIScrollbar>() != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float percent))
                        target.GetComponent<tk2dUIScrollbar>().Value = percent / 100f;
                    else
                        return "no input " + nameText[0];
                    Runtime.Run(SettleSeconds);
                    return "";
                case "wait":
                    // The invariant culture makes "1.5" parse the same way on any system locale.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait SECONDS";
                    Runtime.Run(seconds);
                    return "";
                case "key":
                    // The key name is matched without regard to case, so "escape" gives
                    // KeyCode.Escape.
                    if (!Enum.TryParse(arg, true, out KeyCode key)) return "no key " + arg;
                    // The key stays in KeysDown for exactly one Step and is then cleared, so the
                    // game sees a single press.
                    Input.KeysDown.Add(key);
                    Runtime.Step();
                    Input.KeysDown.Clear();
                    Runtime.Run(SettleSeconds);
                    return "";
                case "drag":
                    string[] d = arg.Split(' ');
                    // Needs exactly two numbers separated by one space; a double space yields an
                    // empty part and the usage message.
                    if (d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx) || !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)) return "drag DX DY";
                    Input.mousePosition = Vector3.zero;   // the stand-in's screen middle
                    // The press is shown for one frame at the origin, then the button is held at
                    // (dx, dy) for one frame. A drag is therefore two frames with a move of
                    // exactly dx, dy.
                    Input.MouseDown = true;
                    Runtime.Step();
                    Input.MouseDown = false;
                    Input.MouseHeld = true;
                    Input.mousePosition = new Vector3(dx, dy, 0f);
                    Runtime.Step();
                    // The held flag is cleared before settling, so the later frames see the button
                    // up.
                    Input.MouseHeld = false;
                    Runtime.Run(SettleSeconds);
                    return "";
                case "wheel":
                    // The sign gives the direction and the size gives the count: "wheel -3" runs
                    // three frames with ScrollWheel at -1 each. "wheel 0" runs none.
                    if (!int.TryParse(arg, out int notches)) return "wheel N";
                    Input.mousePosition = Vector3.zero;
                    for (int i = 0; i < Math.Abs(notches); i++)
                    {
                        Input.ScrollWheel = Math.Sign(notches);
                        Runtime.Step();
                    }
                    // Reset so the settle frames and later commands see no scrolling.
                    Input.ScrollWheel = 0f;
                    Runtime.Run(SettleSeconds);
                    return "";
                case "screen":
                    return Screen();
                case "quit":
                    Runtime.QuitRequested = true;
                    return "";
                default:
                    // Any unknown command word returns this usage list.
                    return "commands: click NAME, type NAME TEXT, wait SECONDS, key KEYCODE, drag DX DY, wheel N, screen, quit";
            }
        }

        /// The active object whose name, path (or path ending) or sprite name is `name`; `name#N` takes the N-th of them.
        public static GameObject FindActive(string name)
        {
            // A "#N" suffix picks the N-th match: "Ok#2" gives index 1. Because hash > 0 is
            // required, a leading # is kept as part of the name. If the suffix is not a number,
            // the index is 0 and the suffix is still cut off.
            int hash = name.LastIndexOf('#');
            int index = hash > 0 && int.TryParse(name.Substring(hash + 1), out int n) ? n - 1 : 0;
            if (hash > 0 && index >= 0) name = name.Substring(0, hash);
            // Matches follow Runtime.Objects order. Both paths are wrapped in slashes, so
            // "Panel/Ok" matches "UI/Panel/Ok" but not "UI/MyPanel/Ok". The result is null when
            // there are fewer matches than the index asks for.
            return Runtime.Objects.Where(o => o.activeInHierarchy)
                .Where(o => o.name == name || ("/" + o.transform.GetPath() + "/").EndsWith("/" + name + "/") || o.GetComponent<tk2dBaseSprite>()?.SpriteName == name)
                .Skip(index).FirstOrDefault();
        }

        /// What takes a click meant for the object, as in the scenes: the window shadow (just behind the shown windows)
        /// covers all but the windows, and the level's UI blocker covers the map (all but the UI and the tutorial).
        static string CoveredBy(GameObject go)
        {
            // The shadow test comes first, so when both apply the shadow is reported.
            if (go.GetComponentInParent<wqWindow>() == null && UnityEngine.Object.FindObjectsOfType<wqWindowManager>().Any(m => m.shadow != null && m.shadow.activeInHierarchy))
                return "the windows' shadow";
            // uiBlocker is read by name through SceneKit.Get. Only a scene with a GameGUIManager
            // has a blocker, so elsewhere this part never covers anything.
            var blocker = UnityEngine.Object.FindObjectOfType<GameGUIManager>() is GameGUIManager gui ? (GameObject)SceneKit.Get(gui, "uiBlocker") : null;
            // Objects under the same root as the blocker (the level's UI tree) and objects inside
            // a TutorialImplementation stay clickable.
            if (blocker != null && blocker.activeInHierarchy && go.transform.root != blocker.transform.root && go.GetComponentInParent<TutorialImplementation>() == null)
                return "the UI blocker";
            return null;
        }

        /// <summary>
        /// Returns null if no active object matches or if the match lacks a T.
        /// </summary>
        public static T Find<T>(string name) where T : Component
        {
            GameObject go = FindActive(name);
            return go == null ? null : go.GetComponent<T>();
        }

        /// The text screen: scene, windows shown, and each active text, sprite, input, progress, animation and button state by path.
        public string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + Application.loadedLevelName);
            // Windows are listed by object name, in Runtime.Objects order.
            var windows = Runtime.Objects.Where(o => o.activeInHierarchy && o.GetComponent<wqWindow>() != null).Select(o => o.name);
            sb.AppendLine("windows: " + string.Join(", ", windows));
            var camera = UnityEngine.Object.FindObjectOfType<tk2dCamera>();
            // The camera line is left out when there is no tk2dCamera. The zoom keeps up to two
            // decimals and the position is rounded to whole units.
            if (camera != null) sb.AppendLine("camera: zoom " + camera.ZoomFactor.ToString("0.##", CultureInfo.InvariantCulture) + " at " + (int)Math.Round(camera.transform.position.x) + "," + (int)Math.Round(camera.transform.position.y));
            // Roots are copied to a list before the walk.
            foreach (GameObject root in Runtime.Roots.ToList()) Describe(root, sb);
            // TrimEnd drops the final newline.
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Appends one line per active object that has any state. The states come in a fixed order,
        /// for example "UI/TimerPanel/Progress: progress 40". Objects with no state print nothing,
        /// but their children are still visited.
        /// </summary>
        static void Describe(GameObject go, StringBuilder sb)
        {
            // An inactive object's children are inactive in the hierarchy too, so the whole
            // subtree is skipped.
            if (!go.activeInHierarchy) return;
            var states = new List<string>();
            var text = go.GetComponent<tk2dTextMesh>();
            if (text != null && text.text.Length > 0) states.Add("\"" + text.text + "\"");
            var sprite = go.GetComponent<tk2dBaseSprite>();
            // Alpha is shown only when it is below 1.
            if (sprite != null && sprite.SpriteName.Length > 0) states.Add("sprite " + sprite.SpriteName + (sprite.alpha < 1f ? " alpha " + sprite.alpha.ToString("0.##", CultureInfo.InvariantCulture) : ""));
            var input = go.GetComponent<tk2dUITextInput>();
            if (input != null) states.Add("input \"" + input.Text + "\"");
            var bar = go.GetComponent<tk2dUIScrollbar>();
            // Scrollbar and progress values are printed as percent, rounded to a whole number: a
            // Value of 0.4 prints 40.
            if (bar != null) states.Add("value " + Math.Round(bar.Value * 100));
            var progress = go.GetComponent<tk2dUIProgressBar>();
            if (progress != null) states.Add("progress " + Math.Round(progress.Value * 100));
            var anim = go.GetComponent<Animation>();
            if (anim != null && anim.isPlaying) states.Add("animates " + anim.current);
            var toggle = go.GetComponent<tk2dUIToggleButton>();
            if (toggle != null) states.Add(toggle.IsOn ? "on" : "off");
            var spriteButton = go.GetComponent<tk2dSpriteButton>();
            if (spriteButton != null) states.Add(spriteButton.ButtonState.ToString());
            var animator = go.GetComponent<Animator>();
            // The Animator state is printed with the object's rounded world position, which tracks
            // moving units.
            if (animator != null && animator.current != null) states.Add("anim " + animator.current + " at " + Math.Round(go.transform.position.x) + "," + Math.Round(go.transform.position.y));
            var renderer = go.GetComponent<Renderer>();
            if (renderer != null && renderer.material.mainTexture != null) states.Add("texture " + renderer.material.mainTexture.width + "x" + renderer.material.mainTexture.height);
            // Every playing source with a clip is listed, so one object can print several "plays"
            // entries.
            foreach (var source in go.GetComponents<AudioSource>())
                if (source.isPlaying && source.clip != null) states.Add("plays " + source.clip.name + " volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
            if (go.GetComponent<tk2dUIItem>() != null) states.Add("button");
            if (states.Count > 0) sb.AppendLine(go.transform.GetPath() + ": " + string.Join(", ", states));
            // Children are described after the parent's own line, so the output is depth-first
            // with each parent before its subtree.
            foreach (Transform child in go.transform) Describe(child.gameObject, sb);
        }
    }
}
