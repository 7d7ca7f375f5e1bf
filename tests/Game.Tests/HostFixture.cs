using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// Starts the host at the main menu with profiles in a fresh temporary file.
    public abstract class HostTest : IDisposable
    {
        protected readonly GameHost host = new GameHost();
        protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".tsv");

        protected void Start() { host.Start(prefs); }

        /// Starts with the named profiles already made through the first-launch panel.
        protected void StartWith(params string[] players)
        {
            Start();
            Run("wait 1");
            foreach (string name in players)
            {
                if (GameHost.FindActive("NewPlayerPanel") == null) Run("click Profiles", "click Create");
                Run("type NameInput " + name, "click NewPlayerPanel/Ok");
            }
            Run("wait 1");
        }

        protected string Run(params string[] commands)
        {
            string output = "";
            foreach (string c in commands) output += host.Execute(c);
            return output;
        }

        protected string Screen() { return host.Execute("screen"); }

        protected static T Find<T>(string name) where T : Component { return GameHost.Find<T>(name); }

        protected static string TextOf(string name) { return Find<tk2dTextMesh>(name).text; }

        public void Dispose()
        {
            Runtime.Reset();
            if (File.Exists(prefs)) File.Delete(prefs);
        }
    }
}
