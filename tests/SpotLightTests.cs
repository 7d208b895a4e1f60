// Star car (the spotlight over the game), Reward ads (the respin).
using System;
using System.Collections.Generic;
using System.Linq;
using Script.UI;
using Script.UI.Ads;
using Script.UI.SpotLight;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Drives the star-car spotlight through the game harness: each test starts the game, forces
    /// the car's skins locked or unlocked, opens the spotlight, waits out the spin, then taps
    /// popups and checks saved data and what is on screen. Spotlight is the shared setup, Lit reads
    /// which skin glows, and Alpha reads a popup's CanvasGroup opacity, 1 for shown and 0 for
    /// hidden. A locked skin leads to the purchase popup; an owned one leads to the respin ad and
    /// then the scrap offer.
    /// </summary>
    public class SpotLightTests : GameTest
    {
        // The spotlight as the game opens it after a star car, over the scene that is up; the skins
        // marked unlocked (or not) first, so the case does not hang on where the spin stops.
        private void Spotlight(Vehicles car, params bool[] unlocked)
        {
            Start();
            for (int skin = 0; skin < 4; skin++)
            {
                // The index clamps to the last flag, so one flag covers all four skins: (false)
                // locks skins 0 to 3, while (true, false) unlocks skin 0 and locks 1 to 3.
                if (unlocked[Math.Min(skin, unlocked.Length - 1)])
                    DataManager.Data.OwnedVehicles.UnlockVehicle(car, skin);
                else
                    DataManager.Data.OwnedVehicles.LockVehicle(car, skin);
            }

            DataManager.Data.NewlyUnlockedStarCar = car;
            MenuManager.Instance.LoadSpotLightScreen();
            // The tests rely on this wait being long enough for the spin to stop and its popup to
            // appear before they assert anything.
            Wait(8.5f);
        }

        // The skin under the spotlight.
        private static int Lit() => Array.FindIndex(Find<SpotLightScreen>().SpotLightVehicles, v => v.SelectedGlow.enabled);

        /// <summary>
        /// Assumes the found component carries a CanvasGroup on the same object.
        /// </summary>
        private static float Alpha<T>() where T : Component => Find<T>().GetComponent<CanvasGroup>().alpha;

        [Fact]
        public void ANewSkinIsUnlockedGivenShownSelectedAndKeptAfterARestart()
        {
            Spotlight(Vehicles.Bored_Transit, false);
            int skin = Lit();
            Assert.Equal(1f, Alpha<SpotLightPopUp>());
            Assert.Contains("\"Bored Transit\"", Screen());
            Assert.Contains($"[image: Bored_Transit_{skin}]", Screen());
            Assert.True(DataManager.Data.OwnedVehicles.IsOwned(Vehicles.Bored_Transit, skin));
            // The modulo wraps skin 3 to 0, so this checks that a neighbouring skin stayed locked
            // and only the lit one was granted.
            Assert.False(DataManager.Data.OwnedVehicles.IsUnlocked(Vehicles.Bored_Transit, (skin + 1) % 4));

            int disposed = 0;
            SpotLightScreen.SpotLightScreenDisposed onDisposed = () => disposed++;
            SpotLightScreen.OnSpotLightScreenDisposed += onDisposed;
            Tap("SpotLightPopUp.OnCarBought");
            Wait(1f);
            // The handler is removed before the assert, so a failure cannot leave it counting in
            // later tests.
            SpotLightScreen.OnSpotLightScreenDisposed -= onDisposed;
            Assert.Equal(1, disposed);
            Assert.False(SceneManager.GetSceneByName("SpotLightScreen").isLoaded);
            Assert.NotNull(Find<TitleScreen>());

            // Restarting proves the chosen car and skin were saved, not just held in memory.
            Quit();
            Start();
            Assert.Equal(Vehicles.Bored_Transit, DataManager.Data.CurrentVehicle);
            Assert.Equal(skin, DataManager.Data.CurrentSkin);
            Assert.True(DataManager.Data.OwnedVehicles.IsOwned(Vehicles.Bored_Transit, skin));
        }

        [Fact]
        public void AnOwnedSkinOffersTheRespinAdAndClosingItScrapsTheSkinForAQuarterOfItsPrice()
        {
            Spotlight(Vehicles.Bored_Transit, true);
            Assert.True(RewardRespinAdPopUpHandler.Instance.GetComponent<Canvas>().enabled);
            Assert.Equal(0f, Alpha<ScrapPopUp>());
            int coins = DataManager.Data.Currency1, notes = DataManager.Data.Currency2, xp = DataManager.Data.XP;

            Tap("RewardRespinAdPopUpHandler.OnCloseButtonPressed");
            Wait(1f);
            Assert.False(RewardRespinAdPopUpHandler.Instance.GetComponent<Canvas>().enabled);
            Assert.Equal(1f, Alpha<ScrapPopUp>());
            var cost = DataManager.Data.VehiclesPricesData.GetVehicleCostData(Vehicles.Bored_Transit);
            int skin = Lit();
            bool inCoins = cost.Cost1[skin] > 0;
            // The refund uses whichever price is nonzero, with integer division: a Cost1 of 1003
            // gives 250 coins.
            int refund = (inCoins ? cost.Cost1[skin] : cost.Cost2[skin]) / 4;
            Assert.Equal(refund.ToString(), Find<ScrapPopUp>().CashAmount.text);

            var buttons = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.enabled).ToList();
            // The scrap button is addressed by its index among enabled buttons, which is the tap
            // address format the harness expects.
            string scrap = $"UnityEngine.UI.Button#{buttons.FindIndex(b => b.name == "ScrapButton")}.OnPointerClick";
            Tap(scrap);
            // Tapping twice while expecting a single refund checks that a double tap does not pay
            // out twice.
            Tap(scrap);
            Wait(1f);
            Assert.Equal(coins + (inCoins ? refund : 0), DataManager.Data.Currency1);
            Assert.Equal(notes + (inCoins ? 0 : refund), DataManager.Data.Currency2);
            Assert.Equal(xp, DataManager.Data.XP);
            Assert.Null(Find<SpotLightScreen>());
        }

        [Fact]
        public void WatchingTheRespinAdSpinsAgainOnceThenTheScrapFollows()
        {
            Spotlight(Vehicles.Bored_Transit, true);
            Tap("RewardRespinAdPopUpHandler.OnAdButtonPressed");
            Assert.Contains("[ads] rewarded video shown and watched", Log);
            Wait(1.2f);
            var lit = new HashSet<int>();
            // Thirty samples 0.1 seconds apart; more than one distinct lit index shows the
            // spotlight is moving again.
            for (int i = 0; i < 30; i++)
            {
                Wait(0.1f);
                lit.Add(Lit());
            }

            Assert.True(lit.Count > 1);
            Assert.Equal(0f, Alpha<ScrapPopUp>());
            // Once the respin ends, the ad is not offered again and the scrap popup takes its
            // place.
            Wait(6f);
            Assert.False(RewardRespinAdPopUpHandler.Instance.GetComponent<Canvas>().enabled);
            Assert.Equal(1f, Alpha<ScrapPopUp>());
        }
    }
}
