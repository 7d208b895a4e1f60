// Vehicle lists, Inspect, select, buy, Boosts, Arena shop, Currency and promos pages.
using System;
using System.Linq;
using GameHost;
using Script;
using Script.Data;
using Script.Data.Challenges;
using Script.UI;
using Script.UI.Garage;
using Script.UI.Shop;
using Script.UI.Shop.Arena;
using Script.UI.Shop.Promos;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class ShopTests : GameTest
    {
        // The screen as level select opens it (MenuManager loads it over the current one after 0.5 s).
        private void Open(UIScreens screen, int rank = 0)
        {
            // Open performs its own Start, so a test that set data and called Quit beforehand
            // begins a fresh session here. Rank is set before the screen opens so that rank locks
            // are worked out from it.
            Start();
            DataManager.Data.Rank = rank;
            MenuManager.Instance.buttonPressed(screen);
            Wait(1.5f);
        }

        // A tap on the active T that matches, counted as the host counts them.
        private static void TapOn<T>(Func<T, bool> which, string method) where T : Behaviour
        {
            // Only enabled components are indexed. If none matches, FindIndex gives −1, and the
            // tap name becomes "#-1".
            var all = UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.enabled).ToList();
            Tap($"{typeof(T).FullName}#{all.FindIndex(c => which(c))}.{method}");
        }

        private static void TapVehicle(Vehicles vehicle, int skin) =>
            TapOn<GarageVehicleButton>(b => b.Vehicle == vehicle && b.CurrentSkin == skin, "OnClick");

        /// <summary>
        /// The price is read from whichever currency badge is active, with the first coin type
        /// checked first.
        /// </summary>
        private static string Price(GarageVehicleButton tile) =>
            (tile.CoinType1.activeSelf ? tile.CoinType1 : tile.CoinType2).GetComponentInChildren<TMPro.TextMeshProUGUI>().text;

        [Fact]
        public void TheAllListShowsEverySkinInOrderWithItsPriceAndRankLockAndTheSwitchShowsMine()
        {
            Open(UIScreens.Garage);
            var garage = Find<GarageScreen>();
            var all = garage.AllStorage.ToList();

            // There are 52 vehicles with 4 skins each, giving 208 tiles.
            Assert.Equal(52 * 4, all.Count);
            // The skin-0 tiles must appear in the same order as the GarageOrder enum.
            Assert.Equal(Enum.GetValues(typeof(GarageOrder)).Cast<GarageOrder>().Select(v => v.ToString()),
                all.Where(b => b.CurrentSkin == 0).Select(b => b.Vehicle.ToString()));
            var rodge = all.Where(b => b.Vehicle == Vehicles.Rodge_Larger).ToList();
            // At rank 0, Rodge skin 0 is owned and skin 1 is unlocked at 900 coins with no lock.
            // Skin 2 shows a lock labelled with rank 1, and skin 3 is priced at 5 in the second
            // currency.
            Assert.True(rodge[0].IsOwned);
            Assert.Equal("900", Price(rodge[1]));
            Assert.True(rodge[1].IsUnlocked);
            Assert.False(rodge[1].LockImage.gameObject.activeSelf);
            Assert.True(rodge[2].LockImage.gameObject.activeSelf);
            Assert.Equal("1", rodge[2].LockLevelLabel.text);
            Assert.True(rodge[3].CoinType2.activeSelf);
            Assert.Equal("5", Price(rodge[3]));
            var transit = all.First(b => b.Vehicle == Vehicles.Bored_Transit);
            // Bored_Transit is listed at 1160, and a "20% off" label is somewhere on screen.
            Assert.Equal("1160", Price(transit));
            Assert.Contains("\"20% off\"", Screen());

            // The starting garage owns two vehicles. The switch hides the all-list and points the
            // scroll rect at MyScrollerHolder, which holds exactly those 2 tiles.
            Assert.Equal(new[] {Vehicles.Rodge_Larger, Vehicles.BWN_3M}, garage.MyStorage.Select(b => b.Vehicle));
            TapOn<Button>(b => b.name == "SwitchButton", "OnPointerClick");
            Assert.False(garage.AllScrollerHolder.gameObject.activeSelf);
            Assert.Same(garage.MyScrollerHolder, garage.AllScrollRect.content);
            Assert.Equal(2, Find<GarageScreen>().MyScrollerHolder.GetComponentsInChildren<GarageVehicleButton>().Length);
        }

        [Fact]
        public void ARankLockedVehicleShakesItsLockInsteadOfOpening()
        {
            Open(UIScreens.Garage);
            // The tile is fetched before the tap so its lock can be inspected. At 0.04 s the lock
            // is rotated part-way through its shake; 0.5 s later the details popup is still
            // transparent, so it never opened.
            var tile = UnityEngine.Object.FindObjectsOfType<GarageVehicleButton>().First(b => b.Vehicle == Vehicles.Rodge_Larger && b.CurrentSkin == 2);
            TapVehicle(Vehicles.Rodge_Larger, 2);
            Wait(0.04f);
            Assert.NotEqual(0f, tile.LockImage.transform.localEulerAngles.z);
            Wait(0.5f);

            Assert.Equal(0f, Find<GarageDetailsPopUp>().GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void InspectSelectAndBuyAVehicleThatStaysOwnedAfterARestart()
        {
            Start();
            // The BuyACar challenge is set up and saved through Quit, and Open then restarts with
            // it in place.
            DataManager.Data.ChallengeMaster.ChallengeData.Challenge1 = Tier1.BuyACar;
            DataManager.Data.CanViewChallenges = true;
            Quit();
            Open(UIScreens.Garage);
            // With 1000 coins and a price of 900, the buy must leave 100.
            DataManager.Data.Currency1 = 1000;
            TapVehicle(Vehicles.Rodge_Larger, 1);
            Wait(0.5f);

            var popUp = Find<GarageDetailsPopUp>();
            var data = DataManager.Data;
            Assert.Equal(1f, popUp.GetComponent<CanvasGroup>().alpha);
            Assert.Equal("Rodge Larger", popUp.VehicleName.text);
            Assert.Equal("900", popUp.PriceData.text);
            // The speed bar shows 109 normalized between the data's minimum and maximum speeds.
            // For example, with a minimum of 50 and a maximum of 200, the fill is 59/150 ≈ 0.393.
            Assert.Equal((109f - data.MinPossibleSpeed) / (data.MaxPossibleSpeed - data.MinPossibleSpeed), popUp.SpeedBar.fillAmount, 3);
            // An unowned skin shows Buy and hides Selected. After the purchase, tapping the same
            // tile shows the Selected button.
            Assert.True(popUp.BuyButton.gameObject.activeSelf);
            Assert.False(popUp.SelectedButton.gameObject.activeSelf);

            Tap("GarageDetailsPopUp.OnBuyButtonPressed");
            Assert.Equal(100, data.Currency1);
            Assert.True(data.OwnedVehicles.IsOwned(Vehicles.Rodge_Larger, 1));
            Assert.Contains(Find<GarageScreen>().MyStorage, b => b.Vehicle == Vehicles.Rodge_Larger && b.CurrentSkin == 1);
            // The purchase advances the BuyACar challenge by one.
            Assert.Equal(1, data.ChallengeMaster.ChallengeData.Challenge1Progress);

            TapVehicle(Vehicles.Rodge_Larger, 1);
            Assert.True(popUp.SelectedButton.gameObject.activeSelf);
            Tap("GarageDetailsPopUp.OnSelectedButtonPressed");
            Assert.Equal(Vehicles.Rodge_Larger, data.CurrentVehicle);
            Assert.Equal(1, data.CurrentSkin);

            // No errors may be logged before the restart. The ownership, current skin and
            // remaining 100 coins must all survive it.
            Assert.Equal(0, Engine.ErrorCount);
            Quit();
            Start();
            Assert.True(DataManager.Data.OwnedVehicles.IsOwned(Vehicles.Rodge_Larger, 1));
            Assert.Equal(1, DataManager.Data.CurrentSkin);
            Assert.Equal(100, DataManager.Data.Currency1);
        }

        [Fact]
        public void APurchaseWithoutEnoughMoneyChangesNothing()
        {
            // Rank 10 keeps rank locks out of the way, so only money can block. 899 coins is one
            // short of the 900 price.
            Open(UIScreens.Garage, 10);
            DataManager.Data.Currency1 = 899;
            TapVehicle(Vehicles.Rodge_Larger, 1);
            Tap("GarageDetailsPopUp.OnBuyButtonPressed");
            // The shop is opened directly through MenuManager, over the garage.
            MenuManager.Instance.buttonPressed(UIScreens.Shop);
            Wait(1.5f);
            Tap("ShopScreen.OnBoostsButtonPressed");
            TapOn<BoostIcon>(i => i.PriceData.ProductID == "Ramp 2", "OnButtonPresed");
            Tap("BoostDetailsPopUp.OnBuyButtonClick");
            Tap("ShopScreen.OnArenaButtonPressed");
            TapOn<ArenaIcon>(i => i.PriceData.ProductID == "Arena Top 1", "OnButtonPressed");
            Tap("DetailsPopUp.OnBuyButtonClick");

            var data = DataManager.Data;
            // Coins stay unchanged, as do the starting values OwnedRamp {1}, OpenedArenaItems {30}
            // and StadiumRoof 0.
            Assert.Equal(899, data.Currency1);
            Assert.False(data.OwnedVehicles.IsOwned(Vehicles.Rodge_Larger, 1));
            Assert.Equal(new[] {1}, data.OwnedRamp);
            Assert.Equal(new[] {30}, data.OpenedArenaItems);
            Assert.Equal(0, data.StadiumRoof);
        }

        [Fact]
        public void BoostsAreBoughtByQuantityAndAnOwnedRampIsApplied()
        {
            // The player starts with 5000 coins and 30 notes.
            Open(UIScreens.Shop, 10);
            var data = DataManager.Data;
            data.Currency1 = 5000;
            data.Currency2 = 30;
            Tap("ShopScreen.OnBoostsButtonPressed");
            Wait(0.5f);

            // Opens the matching boost's details popup, then presses its buy button.
            void Buy(Func<BoostIcon, bool> which)
            {
                TapOn(which, "OnButtonPresed");
                Tap("BoostDetailsPopUp.OnBuyButtonClick");
            }

            Buy(i => i.PriceData.Type == "nitro" && i.PriceData.Quantity == 3);
            // The player starts with 15 nitros, and a three-pack adds 3. It costs 250 coins, so
            // 4750 is left, and the screen's balance label must update to match.
            Assert.Equal(15 + 3, data.NumberOfNitros);
            Assert.Equal(4750, data.Currency1);
            Assert.Contains("\"4750\"", Screen());
            // TNT starts at 0, so a five-pack leaves exactly 5.
            Buy(i => i.PriceData.Type == "TNT" && i.PriceData.Quantity == 5);
            Assert.Equal(5, data.NumberOfTNTs);
            // Ring of Fire raises FireRing to 2. Across TNT, Ring of Fire and Ramp 2, coins fall
            // from 4750 to 1600 and notes from 30 to 5; the price of each item is not asserted
            // separately.
            Buy(i => i.PriceData.ProductID == "Ring of Fire");
            Assert.Equal(2, data.FireRing);
            Assert.Equal(5, data.Currency2);
            // The bought Ramp 2 is added to OwnedRamp and applied at once.
            Buy(i => i.PriceData.ProductID == "Ramp 2");
            Assert.Equal(new[] {1, 2}, data.OwnedRamp);
            Assert.Equal(2, data.Ramp);
            Assert.Equal(1600, data.Currency1);
            // Assert.False here relies on the Unity object's bool conversion, which is false once
            // the popup is gone. Ramp 2's purchase button is disabled after buying.
            Assert.False(Find<BoostDetailsPopUp>());
            Assert.False(Find<ShopScreen>().BoostsScreen.GetComponentsInChildren<BoostIcon>().First(i => i.PriceData.ProductID == "Ramp 2").PurchaseButton.interactable);

            // An owned ramp offers Apply instead of Buy. Applying it switches Ramp back to 1 and
            // costs nothing.
            TapOn<BoostIcon>(i => i.PriceData.ProductID == "Ramp", "OnButtonPresed");
            Assert.Contains("\"Apply\"", Screen());
            Tap("BoostDetailsPopUp.ApplyItem");
            Assert.Equal(1, data.Ramp);
            Assert.Equal(1600, data.Currency1);
            Assert.Equal(0, Engine.ErrorCount);

            Quit();
            Start();
            Assert.Equal(15 + 3, DataManager.Data.NumberOfNitros);
            Assert.Equal(new[] {1, 2}, DataManager.Data.OwnedRamp);
        }

        [Fact]
        public void BoostsBelowTheirRankAreLocked()
        {
            // At rank 1, the quantity-3 boost is unlocked and the quantity-5 one is locked.
            // Tapping the locked Ramp 2 opens no popup.
            Open(UIScreens.Shop, 1);
            Tap("ShopScreen.OnBoostsButtonPressed");
            var icons = Find<ShopScreen>().BoostsScreen.GetComponentsInChildren<BoostIcon>();

            Assert.False(icons.First(i => i.PriceData.Quantity == 3).LockImage.gameObject.activeSelf);
            Assert.True(icons.First(i => i.PriceData.Quantity == 5).LockImage.gameObject.activeSelf);
            TapOn<BoostIcon>(i => i.PriceData.ProductID == "Ramp 2", "OnButtonPresed");
            Assert.False(Find<BoostDetailsPopUp>());
        }

        [Fact]
        public void ArenaItemsAreBoughtRecordedAppliedAndKept()
        {
            Open(UIScreens.Shop, 10);
            var data = DataManager.Data;
            // The player starts with 20000 coins and 15 notes.
            data.Currency1 = 20000;
            data.Currency2 = 15;
            Tap("ShopScreen.OnArenaButtonPressed");
            Wait(0.5f);

            // Opens the named arena item's details popup, then presses its buy button.
            void Buy(string item)
            {
                TapOn<ArenaIcon>(i => i.PriceData.ProductID == item, "OnButtonPressed");
                Tap("DetailsPopUp.OnBuyButtonClick");
            }

            Buy("Arena Top 3");
            Buy("Arena Middle 2");
            Buy("Arena Bottom 4");
            Buy("Arena Announcer 2");
            Assert.Equal(3, data.StadiumRoof);
            Assert.Equal(2, data.TierUpper);
            Assert.Equal(4, data.TierLower);
            Assert.Equal(2, data.AnnouncerType);
            // Three of the items cost 7000, 3000 and 2500 coins, leaving 7500, and all 15 notes
            // are spent on the fourth.
            Assert.Equal(20000 - 7000 - 3000 - 2500, data.Currency1);
            Assert.Equal(0, data.Currency2);
            // The starting item 30 is kept, and the four purchases add ids 2, 11, 23 and 31. The
            // list is sorted before comparing, so purchase order does not matter.
            Assert.Equal(new[] {2, 11, 23, 30, 31}, data.OpenedArenaItems.OrderBy(i => i));
            var announcers = Find<ArenaShopScreen>().Replics;
            // Announcer 2's clip must also be present in the announcer provider's list, so buying
            // installs it for play.
            Assert.Equal("Crash cars stadium 6", announcers.First(r => r.AnnouncerName == "Arena Announcer 2").Replic.name);
            Assert.Contains(announcers.First(r => r.AnnouncerName == "Arena Announcer 2").Replic, Scenes.AnnouncerProvider().AnnouncerReplic);

            // An owned announcer's popup has no BuyButton. OnPlayButton applies it and switches
            // AnnouncerType back to 1.
            TapOn<ArenaIcon>(i => i.PriceData.ProductID == "Arena Announcer 1", "OnButtonPressed");
            Assert.DoesNotContain(Find<DetailsPopUp>().GetComponentsInChildren<Button>(), b => b.name == "BuyButton");
            Tap("DetailsPopUp.OnPlayButton");
            Assert.Equal(1, data.AnnouncerType);
            Assert.Equal(0, Engine.ErrorCount);

            Quit();
            Open(UIScreens.Shop, 10);
            Assert.Equal(3, DataManager.Data.StadiumRoof);
            // After the restart an owned item shows empty purchase text. The applied announcer's
            // clip is present in SFXHandler.Announcer1 once GamePlay loads.
            Assert.Equal("", Find<ShopScreen>().ArenaShopScreen.GetComponentsInChildren<ArenaIcon>().First(i => i.PriceData.ProductID == "Arena Top 3").PurchaseText);
            var applied = Find<ArenaShopScreen>().Replics.First(r => r.AnnouncerName == "Arena Announcer 1").Replic;
            UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlay");
            Wait(1f);
            Assert.Contains(applied, Find<SFXHandler>().Announcer1);
        }

        [Fact]
        public void TheAnnouncerPreviewPlaysThatAnnouncersClip()
        {
            Open(UIScreens.Shop, 10);
            Tap("ShopScreen.OnArenaButtonPressed");
            Wait(0.5f);
            var arena = Find<ArenaShopScreen>();
            var icon = arena.GetComponentsInChildren<ArenaIcon>().First(i => i.PriceData.ProductID == "Arena Announcer 3");
            // Tapping the Button on announcer 3's icon image plays that announcer's clip through
            // the arena screen's AudioSource.
            TapOn<Button>(b => b == icon.ImageIcon.GetComponent<Button>(), "OnPointerClick");

            var source = arena.GetComponent<AudioSource>();
            Assert.True(source.isPlaying);
            Assert.Same(arena.Replics.First(r => r.AnnouncerName == "Arena Announcer 3").Replic, source.clip);
        }

        [Fact]
        public void CurrencyAndPromoPagesOpenAndCloseAsWritten()
        {
            Open(UIScreens.Shop);
            var shop = Find<ShopScreen>();
            Tap("ShopScreen.OnCurrencyButtonPressed");
            // The currency page hides the real back button and shows the fake one. The fake back
            // then restores the real back button.
            Assert.Equal(ShopScreen.ShopLevel.Currency, shop.CurrentShopLevel);
            Assert.False(shop.BackButtonRef.gameObject.activeSelf);
            Assert.True(shop.FakeBackButtonRef.gameObject.activeSelf);
            Tap("ShopScreen.OnFakeBackButtonPressed");
            Assert.True(shop.BackButtonRef.gameObject.activeSelf);

            Tap("ShopScreen.OnPromosButtonPressed");
            Wait(0.5f);
            // The promo canvas opens after a short delay. The fake back closes it again and hides
            // itself.
            Assert.True(shop.PromoScreen.GetComponent<Canvas>().enabled);
            Tap("ShopScreen.OnFakeBackButtonPressed");
            Wait(0.5f);
            Assert.False(shop.PromoScreen.GetComponent<Canvas>().enabled);
            Assert.False(shop.FakeBackButtonRef.gameObject.activeSelf);
        }
    }
}
