// Starts the game through the host's own scenes in a fresh save folder, as the player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Log = new List<string>();

        protected GameTest()
        {
            Debug.Logged += OnLogged;
        }

        private void OnLogged(string text, LogType type) => Log.Add(text);

        /// <summary>Boots the game (first start, or a restart on the same save) and lets it run.</summary>
        protected void Start(float seconds = 2f)
        {
            Game.Boot(SaveFolder);
            Engine.Run(seconds);
        }

        /// <summary>Quits as the player does: OnApplicationQuit reaches every component.</summary>
        protected void Quit() => Engine.Quit();

        /// <summary>The player's input, as typed to the host: "Type.Method args".</summary>
        protected static void Tap(string target, params string[] args)
        {
            Commands.Tap(target, args);
            Engine.Frame();
        }

        protected static void Wait(float seconds) => Engine.Run(seconds);

        protected static void WaitUntil(Func<bool> done, float seconds = 20f)
        {
            for (float t = 0f; t < seconds && !done(); t += 0.1f)
            {
                Wait(0.1f);
            }
        }

        protected static bool ResultShown() => Find<Script.GamePlay.HUD.LevelCompleteDisplayHandler>().GetComponent<Canvas>().enabled;

        // Start, then the pedal pressed so that the revs meet the target as the lights turn green.
        protected static void Drive()
        {
            Tap("HUD.OnStartButtonPress");
            Wait(1.6f);
            Tap("Pedal.OnPointerDown");
        }

        // A run until its star car is destroyed: the pop-up shows the car, and its OK opens the spotlight.
        protected static void DriveToTheSpotlight(Vehicles starCar)
        {
            Drive();
            WaitUntil(() => Find<Script.GamePlay.HUD.VehicleUnlockedPopUp>().GetComponent<Canvas>().enabled, 30f);
            Assert.Contains($"[image: {starCar}_0]", Screen());
            Tap("VehicleUnlockedPopUp.OnClosePressed");
            Wait(10f);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("SpotLightScreen").isLoaded);
        }

        protected static string Screen() => UnityEngine.UI.ScreenDump.Render();

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>The level select screen's button for that level.</summary>
        protected static Script.UI.LevelSelect.LevelSelectButton Level(int number) =>
            UnityEngine.Object.FindObjectsOfType<Script.UI.LevelSelect.LevelSelectButton>().Single(b => b.LevelNumberText.text == number.ToString());

        public void Dispose()
        {
            Debug.Logged -= OnLogged;
            if (Directory.Exists(SaveFolder))
            {
                Directory.Delete(SaveFolder, true);
            }
        }
    }
}
