using System;
using System.IO;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// Starts the host at the main menu with profiles in a fresh temporary file.
    public abstract class HostTest : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own host and its own
        /// prefs file.
        /// </summary>
        protected readonly GameHost host = new GameHost();
        /// <summary>
        /// A new file name per test means no test reads profiles saved by another.
        /// </summary>
        protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".tsv");

        bool started;

        protected void Start()
        {
            host.Start(prefs);
            started = true;
        }

        /// Plays the level with the profile Bob (made on the first call), tutorials off unless asked: its scene loaded, and unless told
        /// otherwise StartPanel and StartMessage passed so that the clock runs.
        protected void PlayLevel(int level, bool tutorials = false, Mode mode = Mode.Standart, bool pressStart = true)
        {
            // The first call makes Bob and later calls reuse him, so a test can play several
            // levels in turn.
            if (!started) StartWith("Bob");
            Player.I.TutorialEnabled = tutorials;
            Player.I.CurrentMode = mode;
            Player.I.MaxAvailableLevel = level;
            Player.I.CurrentLevel = level;
            Runtime.LoadSceneNow("Game_temp");
            Run("wait 3");
            // Until both panels are passed the game clock stands at 0, so tests that check the
            // intro pass pressStart: false.
            if (pressStart) Run("click StartPanel/Ok", "wait 2", "click StartMessage/Ok");
        }

        /// What the action writes to the console.
        protected static string Printed(Action action)
        {
            // The console is put back in finally, so a throwing action doesn't leave later output
            // captured.
            TextWriter saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(saved); }
            return output.ToString();
        }

        /// Starts with the named profiles already made through the first-launch panel.
        protected void StartWith(params string[] players)
        {
            Start();
            Run("wait 1");
            foreach (string name in players)
            {
                // On first launch the new-player panel is already open; every later name has to
                // open it through Profiles and Create.
                if (GameHost.FindActive("NewPlayerPanel") == null) Run("click Profiles", "click Create");
                Run("type NameInput " + name, "click NewPlayerPanel/Ok");
            }
            // PlayersPanel is open only when a name was made through Profiles; closing it returns
            // to the menu.
            if (GameHost.FindActive("PlayersPanel") != null) Run("click PlayersPanel/Ok");
            Run("wait 1");
        }

        protected string Run(params string[] commands)
        {
            string output = "";
            // Outputs are joined in command order; no commands gives an empty string.
            foreach (string c in commands) output += host.Execute(c);
            return output;
        }

        protected string Screen() { return host.Execute("screen"); }

        protected static T Find<T>(string name) where T : Component { return GameHost.Find<T>(name); }

        protected static string TextOf(string name) { return Find<tk2dTextMesh>(name).text; }

        public void Dispose()
        {
            // Tests run one at a time and share the runtime's singletons, so Dispose resets them
            // before the next test.
            Runtime.Reset();
            if (File.Exists(prefs)) File.Delete(prefs);
        }
    }
}
