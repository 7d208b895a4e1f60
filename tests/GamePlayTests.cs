// Daily challenges (progress from play), Run, Ramp tuning, Result, Failed run,
// Star car (the run), Quick buys, Tutorial, Garage from the game, Music back from a level.
using System;
using System.Linq;
using Cinemachine;
using Script.Data;
using Script.Data.Challenges;
using Script.GamePlay;
using Script.GamePlay.Audio;
using Script.GamePlay.Camera;
using Script.GamePlay.HUD;
using Script.GamePlay.Player;
using Script.GamePlay.Ramp;
using Script.GamePlay.StackCars;
using Script.UI;
using Script.UI.Garage;
using Script.UI.LevelSelect;
using Script.UI.SpotLight;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Each test boots on its own empty save folder, opens a screen by loading its scene directly,
    /// and plays it through taps and timed waits. It then checks the live objects, the saved data
    /// and the rendered screen text.
    /// </summary>
    public class GamePlayTests : GameTest
    {
        /// <summary>
        /// Every read fetches DataManager.Data anew rather than caching it, so after a Quit and
        /// Start it refers to whichever instance the new boot produced.
        /// </summary>
        private static DataManager Data => DataManager.Data;

        // A player past the tutorial opens level n, as the level select's play button does.
        private void Play(int level = 1, Action<DataManager> before = null)
        {
            // Booting first means the loaded save exists, so the tutorial flags and level below
            // are written onto it before the GamePlay scene reads them.
            Start();
            (Data.TutorialSeen, Data.CurrentTutorialStage, Data.Level) = (true, DataManager.TutorialStages.None, level);
            // The callback runs after the defaults and before the scene loads. Whatever it sets,
            // such as vehicle, consumables, music volume or garage access, can override those
            // defaults and is in place when the level starts.
            before?.Invoke(Data);
            // Loading GamePlay directly skips the level select and its popup. Data.Level alone
            // decides which level is built.
            SceneManager.LoadScene("GamePlay");
            // One second lets the scene finish setting up before a test looks for its objects.
            Wait(1f);
        }

        // The ramp window's first slider set to the given value, then back to the car.
        private static void SetRamp(string value)
        {
            // The first press pans to the ramp view. The 2.5 second wait lets that pan finish
            // before the slider is set.
            Tap("PiPWindow.OnPress");
            Wait(2.5f);
            // "Slider#0" addresses the first slider. Tap runs one frame after setting it, so the
            // ramp has already reacted when the second press pans back.
            Tap("Slider#0.set_value", value);
            Tap("PiPWindow.OnPress");
        }

        /// <summary>
        /// Looked up on each use, because reloading or restarting a level replaces the stack
        /// object.
        /// </summary>
        private static StackCarHandler Stack => Find<StackCarHandler>();

        [Fact]
        public void ARunSetsUpTheCarGradesTheStartDrivesSpendsNitroAndTNTLaunchesAndWrecksTheStack()
        {
            // BWN_3M with two nitros and one TNT means each single use can be checked as a drop of
            // exactly one.
            Play(1, data => (data.CurrentVehicle, data.NumberOfNitros, data.NumberOfTNTs) = (Vehicles.BWN_3M, 2, 1));
            Assert.Equal(Vehicles.BWN_3M, Find<VehicleReferences>().VehicleType);
            Assert.Equal(24, Stack.NumberOfCarsInStack);

            // Drive's 1.6 second wait before the pedal produces the logged revs of 0.72 against
            // the 0.7 target. The perfect start surround then shows.
            Drive();
            Wait(1.5f);
            Assert.Contains(Log, l => l.StartsWith("Target= 0.7Revs= 0.72"));
            Assert.True(Find<Player>().PerfectStartSurround.activeSelf);
            Wait(2.2f);
            // The nitro button spends one charge, taking 2 down to 1.
            Tap("HUD.NitroButton");
            Assert.Equal(1, Data.NumberOfNitros);
            // The TNT button only becomes active partway through the drive, so the test polls for
            // it for up to five seconds.
            WaitUntil(() => Find<HUD>().TNTButton.gameObject.activeSelf, 5f);
            Assert.NotEqual("0", Find<Speedo>().SpeedDisplay.text);
            Assert.True(GameObject.Find("GroundHolder").transform.position.x < -5f);
            // The single TNT is spent, leaving 0.
            Tap("HUD.TNTButton");
            Assert.Equal(0, Data.NumberOfTNTs);
            // At the first destroyed stack car, the log holds "Hit Trigger" and the player has
            // already switched to LeavingRamp.
            WaitUntil(() => Stack.NumberOfCarsDestroyed > 0, 5f);
            Assert.Contains("Hit Trigger", Log);
            Assert.Equal(Player.Mode.LeavingRamp, Find<Player>().CurrentMode);
            Wait(1f);
            Assert.True(Stack.NumberOfCarsExploded > 0);
            // A door counts as off once its Joint2D is disabled. Each such door must also have its
            // Glass sprite hidden.
            var doorsOff = UnityEngine.Object.FindObjectsOfType<Junker>().Where(j => !j.Door.GetComponent<Joint2D>().enabled).ToArray();
            Assert.NotEmpty(doorsOff);
            Assert.All(doorsOff, j => Assert.False(j.Door.transform.Find("Glass").GetComponent<SpriteRenderer>().enabled));
            Assert.Contains("\"500\"", Screen());
            // The nitro's look-ahead tween stops as the car takes the ramp, and the look-ahead stays off.
            Assert.Equal(0f, Find<CameraHandler>().vcam.GetCinemachineComponent<CinemachineFramingTransposer>().m_LookaheadTime);
        }

        [Fact]
        public void TheRunAddsTheDistanceDrivenTheHeightFlownAndTheTopSpeedInTheChosenUnitToTheStats()
        {
            // The unit as the inspector sets it, before the player's Start reads it.
            Play(1, data => SceneManager.sceneLoaded += (scene, mode) => Find<Player>()._speedDisplayType = Player.SpeedType.Speed_KPH);
            // The player and its chassis body are taken once, because this test never reloads the
            // scene.
            var player = Find<Player>();
            var body = player.Chassis.GetComponent<Rigidbody2D>();
            // The start position is captured before the drive. farthest and highest begin there
            // and only grow.
            Vector3 start = player.Chassis.position;
            float farthest = start.x, highest = start.y;
            Drive();
            Wait(3f);
            Assert.Equal(Player.Mode.Moving, player.CurrentMode);
            // The speedo shows the chassis speed in m/s times 3.6, rounded. For example, 20 m/s
            // shows 72.
            int shown = int.Parse(Find<Speedo>().SpeedDisplay.text);
            Assert.Equal(Mathf.RoundToInt(body.velocity.magnitude * 3.6f), shown);
            // The predicate runs once per 0.1 second step, so the maxima are sampled at those
            // steps and do not track the path continuously. It waits up to the default 20 seconds.
            WaitUntil(() =>
            {
                (farthest, highest) = (Math.Max(farthest, player.Chassis.position.x), Math.Max(highest, player.Chassis.position.y));
                return ResultShown();
            });

            var stats = Data.Stats;
            // The distance stat must be at least 1 and no more than the sampled farthest x travel.
            Assert.InRange(stats.GetStat(Stats_SO.StatOffsets.DistanceDriven), 1, farthest - start.x);
            // The upper bound allows one unit above the sampled climb.
            Assert.InRange(stats.GetStat(Stats_SO.StatOffsets.DistanceFlown), 1, highest - start.y + 1f);
            // The recorded top speed can only be at or above the speed shown three seconds in.
            Assert.True(stats.GetStat(Stats_SO.StatOffsets.HighestSpeed) >= shown);
        }

        [Fact]
        public void LiftingThePedalEndsTheDrive()
        {
            Play();
            Drive();
            Wait(3f);
            // The pedal is lifted three seconds into the drive. Twelve seconds later the car is
            // still Moving and no stack car has been destroyed.
            Tap("Pedal.OnPointerUp");
            Wait(12f);
            Assert.Equal(Player.Mode.Moving, Find<Player>().CurrentMode);
            Assert.Equal(0, Stack.NumberOfCarsDestroyed);
        }

        [Fact]
        public void TheHydraulicSliderReshapesTheRampTheRampWindowPansTo()
        {
            Play();
            var ramps = Find<RampHandler>();
            // The ramp trigger's height is taken before the slider moves, so the rise can be
            // measured against it.
            float lip = ramps.Ramp1Holder.GetComponentInChildren<RampTrigger>().transform.position.y;
            Tap("PiPWindow.OnPress");
            Wait(2.5f);
            // After the pan, the ramp camera holds priority 15.
            Assert.Equal(15, Find<Script.GamePlay.Camera.CameraHandler>().vcam_Ramp.Priority);
            Assert.Equal(1f, Find<RampUIHandler>().GetComponent<CanvasGroup>().alpha);

            // A slider value of 1 tilts Ramp1Holder to 30 degrees (checked to 3 decimals), saves 1
            // to HydraulicSlider1 and lifts the trigger more than 5 units.
            Tap("Slider#0.set_value", "1");
            Assert.Equal(30f, ramps.Ramp1Holder.localEulerAngles.z, 3);
            Assert.Equal(1f, Data.HydraulicSlider1);
            Assert.True(ramps.Ramp1Holder.GetComponentInChildren<RampTrigger>().transform.position.y > lip + 5f);
        }

        [Fact]
        public void TheFinishedRunIsCountedPaidStarredAndKeptAndNextOpensTheNextLevel()
        {
            // The music volume is set before load so that the level applies it to the mixer.
            Play(1, data => data.MusicVolume = 0.5f);
            Data.masterMixer.GetFloat("GamePlayMusik", out float musik);
            // A volume of 0.5 is stored as 20·log10(0.5), about -6.02 dB.
            Assert.Equal(20f * Mathf.Log10(0.5f), musik, 3);
            // Coins and crowd level are read before the run so that the gains can be compared
            // afterwards.
            int coins = Data.Currency1, crowd = Data.CrowdLevel;
            Drive();
            WaitUntil(ResultShown);
            // Six seconds after the result appears, its counting has finished and the cash has
            // been paid in.
            Wait(6f);
            coins += Find<GameController>().GameResult.CashEarned;

            var result = Find<GameController>().GameResult;
            Assert.Equal(24, result.NumberOfCarsInStack);
            Assert.Equal(Stack.NumberOfCarsDestroyed, result.NumberOfCarsDestroyed);
            // The percentage uses integer division. For example, 20 destroyed gives 2000 / 24 =
            // 83.
            Assert.Equal(result.NumberOfCarsDestroyed * 100 / 24, result.CompletePercentage);
            Assert.True(result.CompletePercentage >= 80);
            // Cash is the total score divided by 100 with the remainder dropped. For example,
            // 12345 + 800 pays 131.
            Assert.Equal((result.Score + result.BonusScore) / 100, result.CashEarned);
            Assert.Equal(coins, Data.Currency1);
            Assert.Equal(3, Data.TempStars);
            // Three stars raise the crowd level by exactly one.
            Assert.Equal(crowd + 1, Data.CrowdLevel);
            Assert.Equal(result.CompletePercentage, Data.RecordsData.GetRecord(1));
            string screen = Screen();
            Assert.Contains($"\"{result.CompletePercentage}%\"", screen);
            Assert.Contains("\"Purist Bonus\"", screen);
            Assert.Contains($"\"{result.CashEarned}\"", screen);
            // Splitting on the star image gives one more piece than there are stars, so
            // subtracting 1 counts them.
            Assert.Equal(3, screen.Split("[image: Star]").Length - 1);

            // Next returns to the level select, where level 2 is now unlocked. The UI music plays
            // at the 0.5 volume chosen before the run.
            Tap("LevelCompleteDisplayHandler.OnNextPressed");
            Wait(3f);
            Assert.NotNull(Find<LevelSelectScreen>());
            Assert.False(Level(2).PadLock.enabled);
            Assert.True(MusicPlayer.Instance.UIMusic.isPlaying);
            Assert.Equal(0.5f, MusicPlayer.Instance.UIMusic.volume, 3);
            // Coins are re-read after Next so that the restart compares against what was saved.
            coins = Data.Currency1;
            Quit();

            // Booting again on the same save shows that the awarded stars, coins, record and XP
            // were all kept.
            Start();
            Assert.Equal(3, Data.AwardedStars);
            Assert.Equal(coins, Data.Currency1);
            Assert.Equal(result.CompletePercentage, Data.RecordsData.GetRecord(1));
            Assert.True(Data.XP > 0);
        }

        [Fact]
        public void ARunThatOnlyClipsTheTopOfTheStackWrecksLessAndEarnsTheStarsItsPercentageReaches()
        {
            Play();
            int crowd = Data.CrowdLevel;
            // A ramp at 0.5 only clips the top of the stack.
            SetRamp("0.5");
            Drive();
            WaitUntil(ResultShown);
            Wait(6f);

            var result = Find<GameController>().GameResult;
            int[] targets = Data.LevelTargets.GetLevelTargets(1);
            // The percentage falls between the first target and one below the second. That band
            // earns one star and leaves the crowd level unchanged.
            Assert.InRange(result.CompletePercentage, targets[0], targets[1] - 1);
            Assert.Equal(1, Data.TempStars);
            Assert.Equal(1, Screen().Split("[image: Star]").Length - 1);
            Assert.Equal(crowd, Data.CrowdLevel);
            Assert.Equal(result.CompletePercentage, Data.RecordsData.GetRecord(1));
        }

        [Fact]
        public void ARampSetSoSteepThatTheCarOverfliesTheStackRestartsTheLevelByItself()
        {
            Play();
            int failed = 0;
            // The counter is hooked to OnFailedRun to count how often the failed-run path fires.
            Find<GameController>().OnFailedRun += () => failed++;
            // A ramp at 1 is steep enough that the car flies over the stack.
            SetRamp("1");
            Drive();
            WaitUntil(() => failed > 0);
            Wait(2f);

            // The failed run fires once and shows no result. It resets the player to Waiting at x
            // 0 (rounded to an integer), brings back the start button and makes every junker
            // kinematic again.
            Assert.Equal(1, failed);
            Assert.False(ResultShown());
            Assert.Equal(0, Stack.NumberOfCarsDestroyed);
            Assert.Equal(Player.Mode.Waiting, Find<Player>().CurrentMode);
            Assert.Equal(0f, Find<Player>().Chassis.position.x, 0);
            Assert.True(Find<HUD>().StartButton.gameObject.activeSelf);
            Assert.All(UnityEngine.Object.FindObjectsOfType<Junker>(), j => Assert.Equal(RigidbodyType2D.Kinematic, j.Body.bodyType));
        }

        [Fact]
        public void WithNoNitroOrTNTLeftAPackIsOfferedAndBoughtWithCoins()
        {
            // Level 4 at rank 1 with 1000 coins, no nitros and one TNT brings up the nitro
            // shortcut. The screen dump shows its price, 750, on the line above the pack name.
            Play(4, data => (data.Rank, data.Currency1, data.NumberOfNitros, data.NumberOfTNTs) = (1, 1000, 0, 1));
            Assert.Contains("\"750\"\n  \"Nitro x10\"", Screen());
            Tap("NitroBuyShortCut.OnNitrox10Bought");
            // Buying the pack gives 10 nitros and leaves 1000 - 750 = 250 coins.
            Assert.Equal((10, 250), (Data.NumberOfNitros, Data.Currency1));

            Drive();
            WaitUntil(() => Find<HUD>().TNTButton.gameObject.activeSelf, 10f);
            Tap("HUD.TNTButton");
            WaitUntil(ResultShown);
            // Coins are reset to 1000 so that the TNT purchase is checked from a known amount:
            // 1000 - 650 = 350, with the nitros untouched.
            Data.Currency1 = 1000;
            Tap("LevelCompleteDisplayHandler.OnRestartPressed");
            Wait(1f);
            Assert.Contains("\"650\"\n  \"TNT x5\"", Screen());
            Tap("TNTBuyShortCut.OnTNTx5Bought");
            Assert.Equal((5, 10, 350), (Data.NumberOfTNTs, Data.NumberOfNitros, Data.Currency1));
        }

        [Fact]
        public void ALevelMovesTheStackCarChallengeByTheCarsItWreckedAndItsXPIsAddedOnce()
        {
            // The challenges are set on the first boot. Quitting lets each Play below boot again
            // on this save.
            Start();
            var challenges = Data.ChallengeMaster;
            (Data.CanViewChallenges, challenges.ChallengeData.Challenge1, challenges.ChallengeData.Challenge1Progress) = (true, Tier1.Destroy50StackCars, 60);
            (challenges.ChallengeData.Challenge2, challenges.ChallengeData.Challenge3) = (Tier2.Buy2Cars, Tier3.Buy3Cars); // none the runs complete
            Data.OwnedVehicles.DrivenBefore(Data.CurrentVehicle, Data.CurrentSkin); // both runs then earn the same bonuses
            Quit();
            var gained = new int[2];
            // Each run moves the stack-car challenge from 60 by the cars it wrecks, capped at 100.
            // With 22 wrecked, run 0 gives 82 and run 1 gives min(100, 104) = 100.
            for (int run = 0; run < 2; run++)
            {
                Play();
                int xp = Data.XP;
                Drive();
                WaitUntil(ResultShown);
                Wait(6f);
                Assert.Equal(Math.Min(100, 60 + (run + 1) * Stack.NumberOfCarsDestroyed), Data.ChallengeMaster.ChallengeData.Challenge1Progress);
                Tap("LevelCompleteDisplayHandler.OnNextPressed");
                Wait(3f);
                // XP is measured after Next, once the level has added its total.
                gained[run] = Data.XP - xp;
                Quit();
            }
            // The second run completes the challenge, so its XP exceeds the first run's by exactly
            // the tier 1 reward.
            Assert.Equal(gained[0] + Data.ChallengeMaster.Tier1XP, gained[1]);
        }

        [Fact]
        public void TryAgainPressedWhileTheResultCountsStopsTheCountAndTheLevelAddsOnlyItsLastRunsXP()
        {
            Start();
            var challenges = Data.ChallengeMaster.ChallengeData;
            (challenges.Challenge1, challenges.Challenge2, challenges.Challenge3) = (Tier1.BuyACar, Tier2.Buy2Cars, Tier3.Buy3Cars); // none the runs complete
            Data.OwnedVehicles.DrivenBefore(Data.CurrentVehicle, Data.CurrentSkin); // every run then earns the same bonuses
            Quit();

            // The level run that many times, try again pressed a second into each result but the last: the XP next adds.
            int XPAfterRuns(int runs)
            {
                // Each call plays level 1 again on the same save, because the previous call ended
                // with Quit.
                Play();
                (int xp, int crowd) = (Data.XP, Data.CrowdLevel);
                for (int run = 1; run < runs; run++)
                {
                    Drive();
                    WaitUntil(ResultShown);
                    // The restart is pressed one second after the result appears, while its count
                    // is still running. The crowd level must not move.
                    Wait(1f);
                    Tap("LevelCompleteDisplayHandler.OnRestartPressed");
                    Wait(4f);
                    Assert.Equal(crowd, Data.CrowdLevel);
                }

                Drive();
                WaitUntil(ResultShown);
                Wait(6f);
                Tap("LevelCompleteDisplayHandler.OnNextPressed");
                Wait(3f);
                xp = Data.XP - xp;
                Quit();
                return xp;
            }

            // Two runs and three runs add the same XP, so the interrupted runs contribute nothing.
            Assert.Equal(XPAfterRuns(2), XPAfterRuns(3));
        }

        [Fact]
        public void ANewPlayersFirstLevelsRunTheTutorialStages()
        {
            Start();
            // A fresh save starts with 15 nitros.
            Assert.Equal(15, Data.NumberOfNitros);
            Tap("TitleScreen.OnSinglePlayerPressed");
            Wait(1.5f);
            Assert.Contains("\"Welcome to CrashCars.\"", Screen());
            // The start button stays hidden during the welcome. After eight seconds the pedal
            // arrow appears, and pressing the pedal brings up the nitro prompt.
            Assert.False(Find<HUD>().StartButton.gameObject.activeSelf);
            Wait(8f);
            Assert.Contains("[image: PedalArrow]", Screen());
            Tap("Pedal.OnPointerDown");
            Assert.Contains("\"Keep your foot down, we need SPEED!\"", Screen());
            Assert.Contains("[image: UseNitroArrow]", Screen());
            Tap("HUD.NitroButton");
            Assert.DoesNotContain("[image: UseNitroArrow]", Screen());
            WaitUntil(ResultShown);
            Tap("LevelCompleteDisplayHandler.OnNextPressed");
            Wait(3f);
            // Finishing level 1 advances the tutorial to the Level2 stage.
            Assert.Equal(DataManager.TutorialStages.Level2, Data.CurrentTutorialStage);

            // Setting the level and loading GamePlay plays level 2 with the tutorial still
            // running.
            Data.Level = 2;
            SceneManager.LoadScene("GamePlay");
            Wait(1f);
            Assert.Contains("\"Check out your STACK\"", Screen());
            Tap("PiPWindow#1.OnPress");
            Wait(3f);
            Assert.Contains("\"This is your stack. You will cause the most damage if you aim at the top!\"", Screen());
            // While the tutorial guides the windows, each picture-in-picture window's button can
            // be pressed only while that window is visible.
            Assert.All(UnityEngine.Object.FindObjectsOfType<PiPWindow>(), w => Assert.Equal(w.IsVisible, w.GetComponent<UnityEngine.UI.Button>().interactable));
            Wait(3.5f);
            Tap("PiPWindow#0.OnPress");
            Wait(3f);
            Assert.Contains("[image: RampArrow]", Screen());
            Tap("Slider#0.set_value", "0.5");
            Wait(3f);
            // Setting the ramp slider completes the level 2 stage.
            Assert.Equal(DataManager.TutorialStages.Level3, Data.CurrentTutorialStage);

            Data.Level = 3;
            SceneManager.LoadScene("GamePlay");
            Wait(1f);
            Tap("PiPWindow#1.OnPress");
            Wait(3f);
            Assert.Contains("[image: StarCarArrow]", Screen());
            Wait(4f);
            // After the level 3 star car arrow, the tutorial ends with stage None and TutorialSeen
            // set.
            Assert.Equal((DataManager.TutorialStages.None, true), (Data.CurrentTutorialStage, Data.TutorialSeen));
        }

        [Fact]
        public void TheGarageOpensFromTheGameAndItsBackButtonReturnsToTheGame()
        {
            // Level 4 with garage access shows the Garage button in the game.
            Play(4, data => data.CanViewGarage = true);
            Assert.Contains("\"Garage\"", Screen());
            Tap("GameController.OnGarageSelected");
            Wait(2f);
            Assert.NotNull(Find<GarageScreen>());
            Tap("BackButton.OnPress");
            Wait(2f);
            // Back removes the garage, and the game with level 4 is still in place.
            Assert.Null(Find<GarageScreen>());
            Assert.NotNull(Find<GameController>());
            Assert.Equal(4, Data.Level);
        }

        [Fact]
        public void AShopOpenedFromTheGarageOpensAgainAfterTheWayBackToTheGame()
        {
            Play(4, data => data.CanViewGarage = true);
            Tap("GameController.OnGarageSelected");
            Wait(2f);
            Tap("GarageScreen.OnShopPressed");
            Wait(2f);
            // The shop is closed before the garage, so the way back passes through both.
            Tap("ShopScreen.BackButtonRef");
            Wait(2f);
            Tap("BackButton.OnPress");
            Wait(2f);
            Assert.NotNull(Find<GameController>());

            Tap("GameController.OnGarageSelected");
            Wait(2f);
            Tap("GarageScreen.OnShopPressed");
            Wait(2f);
            // After that round trip, opening the shop again enables its canvas.
            Assert.True(Find<Script.UI.Shop.ShopScreen>().Canvas.enabled);
        }

        [Fact]
        public void DoorsOffCountDuringTheRunTheirBonusIsDroppedOnceCarsExplodedAndTryAgainStartsAfresh()
        {
            Play();
            Drive();
            WaitUntil(() => Stack.NumberOfCarsDestroyed > 0, 12f);
            // The doors-off bonus builds while the stack is being hit. It drops to 0 by the
            // result, once cars have exploded, and is left off the screen.
            Assert.True(Data.BonusScores.GetBonusDataStruct("Only Blow the Doors Off Bonus").Amount > 0f);
            WaitUntil(ResultShown);
            Assert.Equal(0f, Data.BonusScores.GetBonusDataStruct("Only Blow the Doors Off Bonus").Amount);
            Assert.DoesNotContain("Only Blow the Doors Off Bonus", Screen());
            // Try again resets the listed bonuses, restores all 24 stack cars with no counts, and
            // shows the start button.
            Tap("LevelCompleteDisplayHandler.OnRestartPressed");
            Wait(1f);

            Assert.All(new[] {"Purist Bonus", "Shock and Awe Bonus", "100% Bonus"}, b => Assert.Equal(0f, Data.BonusScores.GetBonusDataStruct(b).Amount));
            Assert.Equal((24, 0, 0), (Stack.NumberOfCarsInStack, Stack.NumberOfCarsDestroyed, Stack.NumberOfCarsExploded));
            Assert.Equal(24, UnityEngine.Object.FindObjectsOfType<Junker>().Length);
            Assert.True(Find<HUD>().StartButton.gameObject.activeSelf);
        }

        [Fact]
        public void DestroyingTheStarCarUnlocksItInTheSpotlightAndLocksTheLevelForHalfAnHour()
        {
            // Level 3's star car is Dumb_V.
            Play(3);
            DriveToTheSpotlight(Vehicles.Dumb_V);
            Assert.Equal(1f, Find<SpotLightPopUp>().GetComponent<CanvasGroup>().alpha);
            Assert.True(Data.OwnedVehicles.IsOwned(Vehicles.Dumb_V, 0));
            // In the spotlight, the first vehicle is the one with the selected glow.
            Assert.Equal(0, Array.FindIndex(Find<SpotLightScreen>().SpotLightVehicles, v => v.SelectedGlow.enabled));

            // Seven seconds after the car is taken, the spotlight scene is unloaded and the result
            // is back. Try again is hidden and the time lock shows a countdown starting at "29:5".
            Tap("SpotLightPopUp.OnCarBought");
            Wait(7f);
            var result = Find<LevelCompleteDisplayHandler>();
            Assert.False(SceneManager.GetSceneByName("SpotLightScreen").isLoaded);
            Assert.True(ResultShown());
            Assert.False(result.TryAgainButton.gameObject.activeSelf);
            Assert.True(result.TimeLocked.activeSelf);
            Assert.Contains("\"29:5", Screen());
            Tap("LevelCompleteDisplayHandler.OnNextPressed");
            Wait(3f);
            // Level 3's button on the level select shows its timer.
            Assert.True(Level(3).TimerText.enabled);
            Quit();

            Start();
            Assert.True(Data.OwnedVehicles.IsOwned(Vehicles.Dumb_V, 0));
            // After a restart the unlock is kept. Stamp 2 is the one level 3 uses, as the level
            // select test also pairs them, and it still has over 29 minutes left.
            Assert.True(TimeHandler.Instance.GetTimeStamp(2).TotalMinutes > 29);
        }
    }
}
