// J33 Level editor, J34 Licence screen, J35 Cheat panel, J36 FPS counter, Scaler, highlight,
// force shield, grid relayout, touch area.
using System;
using System.IO;
using System.Linq;
using GameHost;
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

                Directory.CreateDirectory(Path.Combine(_assets, "StreamingAssets", "Levels"));
            }

            Game.Boot(SaveFolder, _assets);
            Wait(2f);
        }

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
            Engine.Frame();
        }

        [Fact]
        public void TheEditorLoadsALevelAddsACarMovesTheRampAndSavesWhatTheGameThenLoads()
        {
            StartWithAssets();
            File.WriteAllText(LevelFile(1), JsonUtility.ToJson(new LevelData_Struct
            {
                LevelID = 1, TruckPosition = 4f, RampType = 2, StackPosition = 10f, ThreeStars = 90, TwoStars = 70, OneStar = 60,
                Vehicles = new[] {new VehicleSave_Struct {Position = new Vector2(1f, 2f), Rotation = Quaternion.identity, CurrentSkin = 2, JunkerType = Junker_Enum.StackVan}}
            }));
            OpenTestScene();
            Set("LevelEnum.CurrentLevel", "L1");

            var plotter = Find<VehiclePlotter>();
            var van = Assert.Single(plotter.GetAllVehicles());
            Assert.Equal(Junker_Enum.StackVan, van.JunkerType);
            Assert.Equal(2, van.CurrentSkin);
            Assert.Equal(2f, van.transform.localPosition.y);
            var ramps = Find<RampHandler>();
            Assert.True(ramps.Ramp2.activeSelf);
            Assert.False(ramps.Ramp1.activeSelf);
            Assert.Equal(4f, Find<RampPositioner>().Truck.localPosition.x);
            Assert.Equal(225f, Find<StackHolderPositioner>().StackHolder.position.x);
            var editor = Find<LevelEditor>();
            Assert.Equal((60, 70, 90), (editor.OneStarPercentage, editor.TwoStarPercentage, editor.ThreeStarPercentage));

            Tap("LevelEditor.StackCar1_Button");
            Set("LevelEditor.RampXPosition", "12");
            Set("LevelEditor.CurrentRamp", "Type3");
            Set("LevelEditor.StackXPosition", "30");
            Set("LevelEditor.OneStarPercentage", "50");
            Assert.Equal(2, plotter.GetAllVehicles().Length);
            Assert.Equal(12f, Find<RampPositioner>().Truck.localPosition.x);
            Assert.True(ramps.Ramp3.activeSelf);
            Assert.Equal(245f, Find<StackHolderPositioner>().StackHolder.position.x);
            Tap("LevelEditor.SaveButton");
            Quit();

            StartWithAssets();
            Assert.Equal(new[] {50, 70, 90}, DataManager.Data.LevelTargets.GetLevelTargets(1));
            (DataManager.Data.TutorialSeen, DataManager.Data.CurrentTutorialStage, DataManager.Data.Level) = (true, DataManager.TutorialStages.None, 1);
            SceneManager.LoadScene("GamePlay");
            Wait(1f);
            Assert.Equal(new[] {Junker_Enum.StackVan, Junker_Enum.Stack1}, Find<VehiclePlotter>().GetAllVehicles().Select(v => v.JunkerType));
            Assert.Equal(2, Find<StackCarHandler>().NumberOfCarsInStack);
            Assert.Equal(12f, Find<RampPositioner>().Truck.localPosition.x);
        }

        [Fact]
        public void ChangingLevelSavesTheEditedOneOnlyWhenAskedAndStarCarsAreAdded()
        {
            StartWithAssets();
            OpenTestScene();
            string shipped = File.ReadAllText(LevelFile(1));
            Set("LevelEnum.CurrentLevel", "L7");
            Assert.Equal(shipped, File.ReadAllText(LevelFile(1)));

            Set("LevelEditor.SelectedStarCar", "Testa");
            Tap("LevelEditor.StarCarButton");
            var plotter = Find<VehiclePlotter>();
            Assert.Equal(Vehicles.Testa, Assert.IsType<StarCar>(Assert.Single(plotter.GetAllVehicles())).StarCarType);

            Set("LevelEditor.SaveWhenChangingLevels", "true");
            Set("LevelEnum.CurrentLevel", "L8");
            Assert.Empty(plotter.GetAllVehicles());
            Assert.Equal(8, Find<LevelEnum>().CurrentlyEditingLevel);
            Assert.Contains("\"StarCarType\":" + (int)Vehicles.Testa, File.ReadAllText(LevelFile(7)));

            Set("LevelEditor.SaveWhenChangingLevels", "false");
            Set("LevelEnum.CurrentLevel", "L7");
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
            Tap("Button#1.OnPointerClick");
            Assert.NotNull(Find<Chemax>());

            var data = DataManager.Data;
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
            Assert.Equal(data.RankData.GetNextRankXP(3), data.XP);

            Tap("InputField.set_text", "lots");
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
            Assert.Contains("\"50 FPS\"", Screen());

            Tap("FPSCounter.toggle");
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
            Commands.Press("Hover", onIt.x, onIt.y);
            Assert.Equal(1f, highlight.GetComponent<Renderer>().material.GetFloat("_Highlighted"));
            Commands.Press("Hover", 0f, 0f);
            Assert.Equal(0f, highlight.GetComponent<Renderer>().material.GetFloat("_Highlighted"));

            var grid = Find<MyGridGroup>().transform;
            var last = (RectTransform)grid.GetChild(3);
            last.gameObject.SetActive(true);
            Tap("MyGridGroup.MySetDirty");
            Assert.Equal(new Vector2(250f, -50f), ((RectTransform)grid.GetChild(2)).anchoredPosition);
            Assert.Equal(new Vector2(50f, -150f), last.anchoredPosition);

            var touch = Find<NonDrawingGraphic>();
            Assert.Same(touch, touch.gameObject.GetOrAddComponent<NonDrawingGraphic>());
        }

        [Fact]
        public void Fire1ShootsABallThatHitsTheShieldAndIsRemovedAfterItsTime()
        {
            Start();
            OpenTestScene();
            var shield = Find<ValraTix.ForceShieldImpactDetection>().GetComponent<Renderer>().material;
            Commands.Press("Fire1", UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Wait(0.5f);
            var hitTime = shield.GetFloat("_HitTime");
            Assert.InRange(hitTime, 1f, 499f);
            var hit = shield.GetVector("_HitPosition");
            Assert.Equal(0f, hit.x, 3);
            Assert.InRange(hit.z, -2.1f, -1.8f);
            Wait(0.5f);
            Assert.Equal(0f, shield.GetFloat("_HitTime"));

            Assert.NotNull(Find<ValraTix.ForceShieldDestroyBall>());
            Wait(4.1f);
            Assert.Null(Find<ValraTix.ForceShieldDestroyBall>());
        }
    }
}
