using System;
using System.Linq;
using Script.GamePlay;
using Script.GamePlay.HUD;
using Script.GamePlay.StackCars;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace GameTests
{
    public class Scratch : GameTest
    {
        private readonly ITestOutputHelper _out;
        public Scratch(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Explore()
        {
            var runs = (Environment.GetEnvironmentVariable("RUNS") ?? "1:0").Split(' ');
            foreach (var r in runs)
            {
                var p = r.Split(':');
                int level = int.Parse(p[0]); float ramp = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture);
                GameHost.Game.Boot(SaveFolder, Environment.GetEnvironmentVariable("GAME_ASSETS_DIR")); Wait(2f);
                var d = DataManager.Data;
                (d.TutorialSeen, d.CurrentTutorialStage, d.Level) = (true, DataManager.TutorialStages.None, level);
                d.HydraulicSlider1 = ramp;
                SceneManager.LoadScene("GamePlay");
                Wait(1f);
                if (ramp > 0) { Tap("PiPWindow.OnPress"); Wait(2.5f); Tap("Slider#0.set_value", p[1]); Tap("PiPWindow.OnPress"); }
                int failed = 0; bool star = false; Junker.StarCarDestroyed h = v => star = true; Junker.OnStarCarDestroyed += h;
                Find<GameController>().OnFailedRun += () => failed++;
                Tap("HUD.OnStartButtonPress"); Wait(1.6f); Tap("Pedal.OnPointerDown");
                for (float t = 0; t < 40 && !Find<LevelCompleteDisplayHandler>().GetComponent<UnityEngine.Canvas>().enabled && failed == 0; t += 0.1f) Wait(0.1f);
                var res = Find<GameController>().GameResult;
                var st = Find<StackCarHandler>();
                _out.WriteLine($"level {level} ramp {ramp}: failed={failed} destroyed={st.NumberOfCarsDestroyed}/{st.NumberOfCarsInStack} exploded={st.NumberOfCarsExploded} pc={res?.CompletePercentage} star={star} stars={d.TempStars}");
                Junker.OnStarCarDestroyed -= h; Quit();
                Dispose2();
            }
        }
        private void Dispose2() { if (System.IO.Directory.Exists(SaveFolder)) System.IO.Directory.Delete(SaveFolder, true); }
    }
}
