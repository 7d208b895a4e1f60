// Level editor, Licence screen, Cheat panel, FPS counter, Scaler, highlight,
// force shield, grid relayout, touch area.
using System;
using System.IO;
using System.Linq;
using GameHost;
using Script.GamePlay;
using Script.GamePlay.Ramp;
using Script.GamePlay.StackCars;
using Script.GamePlay.StarCars;
using Script.LevelEditor;
using Script.UI.Licence;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    public class EditorTests : GameTest
    {
        /// <summary>
        /// Root of the copied assets. xUnit makes a new class instance for each test, so a test
        /// copies once, and its second StartWithAssets boots again on the same copy, including the
        /// level files the editor saved into it.
        /// </summary>
        private string _assets;

        // Boots with a copy of the program's assets as Application.dataPath, so the editor's saves stay in the test.
        private void StartWithAssets()
        {
            if (_assets == null)
            {
                _assets = Path.Combine(SaveFolder, "Assets");
                foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories)
                             .Where(f => f.Contains("/Resources/") || f.Contains("/StreamingAssets/")))
                {
                    var copy = Path.Combine(_assets, Path.GetRelativePath(AppContext.BaseDirectory, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }

                // CreateDirectory does nothing when this folder was copied; otherwise it gives the
                // editor's level saves a place to go.
                Directory.CreateDirectory(Path.Combine(_assets, "StreamingAssets", "Levels"));
            }

            Game.Boot(SaveFolder, _assets);
            Wait(2f);
        }

        /// <summary>
        /// Valid only after StartWithAssets has set _assets; level 7, for example, gives
        /// StreamingAssets/Levels/Level7.txt under the copy.
        /// </summary>
        private string LevelFile(int level) => Path.Combine(_assets, "StreamingAssets", "Levels", $"Level{level}.txt");

        private static void OpenTestScene()
        {
            SceneManager.LoadScene("Test");
            Wait(0.5f);
        }

        /// <summary>The inspector, as typed to the host: "set Type.Field value".</summary>
        private static void Set(string target, string value)
        {
            Commands.Set(target, value);
            // Engine.Frame() follows each set, so whatever reacts to the new value has done so
            // before the next step reads it.
            Engine.Frame();
        }

        [Fact]
        public void TheEditorEditsALevelWithinItsRangesAndLevelSelectPlaysWhatItSaved()
        {
            StartWithAssets();
            OpenTestScene();
            Set("LevelEnum.CurrentLevel", "L2");
            var plotter = Find<VehiclePlotter>();
            var editor = Find<LevelEditor>();
            // Level 2 as shipped has 24 plotted vehicles, the ramp at x 25 and the stack at x 10,
            // with the ramp's truck at the ramp's x.
            Assert.Equal(24, plotter.GetAllVehicles().Length);
            Assert.Equal((25f, 10f), (editor.RampXPosition, editor.StackXPosition));
            Assert.Equal(25f, Find<RampPositioner>().Truck.localPosition.x);

            Tap("LevelEditor.StackCar1_Button");
            Set("LevelEditor.SelectedStarCar", "Testa");
            Tap("LevelEditor.StarCarButton");
            Set("LevelEditor.StackXPosition", "-20");
            Set("LevelEditor.CurrentRamp", "Type3");
            Set("LevelEditor.OneStarPercentage", "50");
            // The stack position was set to -20 but reads back as 0, so the editor kept it within
            // its range; the stack holder sits at world x 215 accordingly.
            Assert.Equal(0f, editor.StackXPosition);
            Assert.Equal(215f, Find<StackHolderPositioner>().StackHolder.position.x);
            Assert.True(Find<RampHandler>().Ramp3.activeSelf);
            Tap("LevelEditor.SaveButton");
            Quit();

            StartWithAssets();
            var data = DataManager.Data;
            // The one-star target set to 50 survived the save: after a fresh boot on the same
            // copy, level 2's targets come back as 50, 60 and 80, compared element by element.
            Assert.Equal(new[] {50, 60, 80}, data.LevelTargets.GetLevelTargets(2));
            (data.TutorialSeen, data.CurrentTutorialStage, data.AwardedStars) = (true, DataManager.TutorialStages.None, 1);
            SceneManager.LoadScene("LevelSelectScreen");
            Wait(3f);
            Tap("LevelSelectButton#1.OnLevelSelectButtonPressed");
            Wait(0.5f);
            Tap("LevelDetailsPopUp.OnPlayButtonPressed");
            Wait(2f);
            var stack = Find<StackCarHandler>();
            // 24 vehicles were plotted before the editor added a stack car and a star car; the
            // saved level now plays with 26 in the stack.
            Assert.Equal(26, stack.NumberOfCarsInStack);
            Assert.Equal(125f, Find<StackHolderPositioner>().StackHolder.localPosition.x);

            DriveToTheSpotlight(Vehicles.Testa);
            Tap("SpotLightPopUp.OnCarBought");
            Wait(7f);
            var result = Find<GameController>().GameResult;
            // CompletePercentage must be the integer division of destroyed cars by 26: for
            // example, 13 destroyed gives 1300 / 26 = 50, and 20 gives 2000 / 26 = 76.
            Assert.Equal((26, result.NumberOfCarsDestroyed * 100 / 26), (result.NumberOfCarsInStack, result.CompletePercentage));
            // The screen dump must show that same percentage as a quoted text, such as "76%".
            Assert.Contains($"\"{result.CompletePercentage}%\"", Screen());
        }

        [Fact]
        public void ChangingLevelSavesTheEditedOneOnlyWhenAskedAndStarCarsAreAdded()
        {
            StartWithAssets();
            OpenTestScene();
            string shipped = File.ReadAllText(LevelFile(1));
            Set("LevelEnum.CurrentLevel", "L7");
            // Switching to L7 with saving off must leave Level1.txt exactly as shipped.
            Assert.Equal(shipped, File.ReadAllText(LevelFile(1)));

            Set("LevelEditor.SelectedStarCar", "Testa");
            Tap("LevelEditor.StarCarButton");
            var plotter = Find<VehiclePlotter>();
            // L7 holds nothing else, so the star car is the plotter's only vehicle, and it must be
            // a StarCar of type Testa.
            Assert.Equal(Vehicles.Testa, Assert.IsType<StarCar>(Assert.Single(plotter.GetAllVehicles())).StarCarType);

            Set("LevelEditor.SaveWhenChangingLevels", "true");
            Set("LevelEnum.CurrentLevel", "L8");
            Assert.Empty(plotter.GetAllVehicles());
            Assert.Equal(8, Find<LevelEnum>().CurrentlyEditingLevel);
            // With SaveWhenChangingLevels on, leaving L7 writes Level7.txt, where StarCarType is
            // stored as the enum's integer value.
            Assert.Contains("\"StarCarType\":" + (int)Vehicles.Testa, File.ReadAllText(LevelFile(7)));

            Set("LevelEditor.SaveWhenChangingLevels", "false");
            Set("LevelEnum.CurrentLevel", "L7");
            // With saving off again, leaving L8 writes no Level8.txt, and L7 reloads its one star
            // car from the file saved above.
            Assert.False(File.Exists(LevelFile(8)));
            Assert.True(Assert.Single(plotter.GetAllVehicles()).IsStarCar);
        }

        [Fact]
        public void LicencePlayFadesOutAndLoadsTheGameThroughTheLoader()
        {
            Start();
            SceneManager.LoadScene("LicenceScreen");
            Wait(0.5f);
            Assert.Contains("# LicenceScreen", Screen());

            Tap("LicenceScreen.OnPlayPressed");
            Wait(0.3f);
            var screen = Find<LicenceScreen>();
            // 0.3 s after Play the licence canvas is off and the covering canvas is on. 0.3 s
            // later both the Loader and the GamePlay scenes have been requested in Single mode, in
            // either order.
            Assert.False(screen.Canvas.enabled);
            Assert.True(screen.CoverAllCanvas.enabled);
            Wait(0.3f);
            Assert.Contains(Log, l => l == "[scene] loading Loader (Single)");
            Assert.Contains(Log, l => l == "[scene] loading GamePlay (Single)");
        }

        [Fact]
        public void TheHiddenCheatPanelSetsProgressFromItsFieldAndANonNumberChangesNothing()
        {
            Start();
            OpenTestScene();
            Assert.Null(Find<Chemax>());
            // The cheat panel does not exist until Button#1 is clicked.
            Tap("Button#1.OnPointerClick");
            Assert.NotNull(Find<Chemax>());

            var data = DataManager.Data;
            // A single typed 7 ends up in rank, Currency1 and Currency2 through the three cheats
            // that follow.
            Tap("InputField.set_text", "7");
            Tap("Chemax.SetRank");
            Tap("Chemax.SetCoins");
            Tap("Chemax.SetNote");
            Assert.Equal((7, 7, 7), (data.Rank, data.Currency1, data.Currency2));
            Tap("InputField.set_text", "3");
            Tap("Chemax.SetCrowd");
            Tap("Chemax.SetPlayerLvl");
            Tap("Chemax.LlvUp");
            Assert.Equal((3, 3), (data.CrowdLevel, data.Rank));
            // After crowd and rank are set to 3, LlvUp leaves rank at 3 and sets XP to
            // GetNextRankXP(3).
            Assert.Equal(data.RankData.GetNextRankXP(3), data.XP);

            Tap("InputField.set_text", "lots");
            // "lots" is not a number, so SetCoins must throw and Currency1 must keep the 7 set
            // earlier.
            Assert.ThrowsAny<Exception>(() => Tap("Chemax.SetCoins"));
            Assert.Equal(7, data.Currency1);
        }

        [Fact]
        public void TheFpsCounterShowsTheFrameRateAndToggles()
        {
            Start();
            OpenTestScene();
            Wait(0.1f);
            var fps = Find<FPSCounter>();
            // Screen() prints texts in quotes, so this matches the counter's label exactly: 50 FPS
            // after 0.1 s in the test scene.
            Assert.Contains("\"50 FPS\"", Screen());

            Tap("FPSCounter.toggle");
            // toggle deactivates the counter's object, so its text leaves the dump; Button#0 then
            // brings it back active and enabled.
            Assert.False(fps.gameObject.activeSelf);
            Assert.DoesNotContain("\"50 FPS\"", Screen());
            Tap("Button#0.OnPointerClick");
            Assert.True(fps.isActiveAndEnabled);
        }

        [Fact]
        public void TheScalerFitsTheHighlightFollowsTheMouseAndTheGridRelayouts()
        {
            Start();
            OpenTestScene();
            Assert.Equal(0.25f, Find<ZendaTra.Scaler>().transform.localScale.x, 3);

            var highlight = Find<TormeNia.highlightAnimated>();
            var onIt = Camera.main.WorldToScreenPoint(highlight.transform.position);
            // Hovering at the highlight's own screen point sets the material's _Highlighted to 1;
            // hovering at the screen corner (0, 0) sets it back to 0.
            Commands.Press("Hover", onIt.x, onIt.y);
            Assert.Equal(1f, highlight.GetComponent<Renderer>().material.GetFloat("_Highlighted"));
            Commands.Press("Hover", 0f, 0f);
            Assert.Equal(0f, highlight.GetComponent<Renderer>().material.GetFloat("_Highlighted"));

            var grid = Find<MyGridGroup>().transform;
            var last = (RectTransform)grid.GetChild(3);
            // The fourth child is activated before MySetDirty, so the relayout places it along
            // with the three others.
            last.gameObject.SetActive(true);
            Tap("MyGridGroup.MySetDirty");
            // Assert.Equal goes through Vector2.Equals, which is exact, not the 1e-5 ==. The
            // values are centres of 100-unit cells, three to a row: child 2 at (2 * 100 + 50, -50)
            // ends row one, and child 3 wraps to (50, -(100 + 50)).
            Assert.Equal(new Vector2(250f, -50f), ((RectTransform)grid.GetChild(2)).anchoredPosition);
            Assert.Equal(new Vector2(50f, -150f), last.anchoredPosition);

        }

        [Fact]
        public void Fire1ShootsABallThatHitsTheShieldAndIsRemovedAfterItsTime()
        {
            Start();
            OpenTestScene();
            var shield = Find<ValraTix.ForceShieldImpactDetection>().GetComponent<Renderer>().material;
            // Half a second after a Fire1 press at the screen centre, the shield shader has a hit
            // time, and its hit position lies at x 0 with z between -2.1 and -1.8.
            Commands.Press("Fire1", UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Wait(0.5f);
            var hitTime = shield.GetFloat("_HitTime");
            Assert.InRange(hitTime, 1f, 499f);
            var hit = shield.GetVector("_HitPosition");
            Assert.Equal(0f, hit.x, 3);
            Assert.InRange(hit.z, -2.1f, -1.8f);
            Wait(0.5f);
            // Another half second later _HitTime is back to 0, so the hit is cleared within a
            // second of the shot.
            Assert.Equal(0f, shield.GetFloat("_HitTime"));

            Assert.NotNull(Find<ValraTix.ForceShieldDestroyBall>());
            Wait(4.1f);
            // The ball still exists 1 s after the shot but is gone after 5.1 s in total (0.5 + 0.5
            // + 4.1).
            Assert.Null(Find<ValraTix.ForceShieldDestroyBall>());
        }
    }
}
