// Starts the game through the host's own scenes in a fresh save folder, as the player would.
using System;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Boots the game (first start, or a restart on the same save) and lets it run.</summary>
        protected void Start(float seconds = 2f)
        {
            Game.Boot(SaveFolder);
            Engine.Run(seconds);
        }

        /// <summary>Quits as the player does: OnApplicationQuit reaches every component.</summary>
        protected void Quit() => Engine.Quit();

        public void Dispose()
        {
            if (Directory.Exists(SaveFolder))
            {
                Directory.Delete(SaveFolder, true);
            }
        }
    }
}
