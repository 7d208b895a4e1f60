// The garage, the shop and the arena shop.
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Script.Data;
using Script.UI;
using Script.UI.Garage;
using Script.UI.PlayerCurrencyBar;
using Script.UI.Shop;
using Script.UI.Shop.Arena;
using Script.UI.Shop.Promos;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// These are the pack sizes used to name the TNT sprites, in order: TNT1, TNT3, TNT5 and
        /// TNT10.
        /// </summary>
        private static readonly int[] PackSizes = {1, 3, 5, 10};

        private static void GarageScreen()
        {
            var garage = Ui.Screen<GarageScreen>("GarageScreen", UIScreens.Garage);
            var t = garage.transform;
            // GarageSprites goes through RunAsset, so repeated builds in one run share the same
            // references object. The details popup below receives that same object.
            garage.GarageSpriteReferences = GarageSprites();
            garage.GarageButton = GarageButtonPrefab();
            (garage.Currency1Holder, garage.Currency2Holder) = Currencies(t);
            // Only the settings button is kept on the garage, as a GameObject. The shop button is
            // just wired to its handler.
            garage.SettingsButton = Ui.Button(t, "Settings", garage.OnSettingsPressed).gameObject;
            Ui.Button(t, "Shop", garage.OnShopPressed);

            var switchButton = Ui.Button(t, "Switch");
            // The switch starts on the ShowAll sprite with the "All Vehicles" text visible and the
            // "My Vehicles" text hidden. This matches the all-vehicles list being the scroll
            // content at start.
            switchButton.GetComponent<Image>().sprite = Ui.Art("ShowAll");
            garage.Set("_switchScreenButton", switchButton);
            garage.Set("_allSprite", Ui.Art("ShowAll"));
            garage.Set("_mySprite", Ui.Art("ShowMine"));
            garage.Set("_allTextObject", Ui.Label(t, "AllText", "All Vehicles").gameObject);
            var myText = Ui.Label(t, "MyText", "My Vehicles").gameObject;
            myText.SetActive(false);
            garage.Set("_myTextObject", myText);

            var scroll = Ui.Node("Vehicles", t);
            garage.AllScrollRectCanvasGroup = scroll.AddComponent<CanvasGroup>();
            garage.AllScrollRect = scroll.AddComponent<ScrollRect>();
            garage.AllScrollerHolder = (RectTransform)Ui.Node("AllVehicles", scroll.transform).transform;
            // Both vehicle lists sit under the same scroll node, but only the all-vehicles holder
            // is set as the ScrollRect content here.
            garage.MyScrollerHolder = (RectTransform)Ui.Node("MyVehicles", scroll.transform, false).transform;
            garage.AllScrollRect.content = garage.AllScrollerHolder;
            // Each list gets its own glow image, parented inside that list.
            garage.Set("_allGlow", Ui.Image(garage.AllScrollerHolder, "Glow", "Glow").transform);
            garage.Set("_myGlow", Ui.Image(garage.MyScrollerHolder, "Glow", "Glow").transform);

            GarageDetails(t, garage);
        }

        // The prefab the garage copies for each vehicle and skin, kept out of the scene's active objects.
        private static GarageVehicleButton GarageButtonPrefab()
        {
            // The Prefabs object is created inactive, so the template button never shows itself.
            // The garage copies it for each entry.
            var go = Ui.Node("GarageVehicleButton", Wire.Object("Prefabs", active: false).transform);
            var g = go.transform;
            var button = go.AddComponent<GarageVehicleButton>();
            var icon = go.AddComponent<VehicleIcon>();
            icon.ShaderOutline = Ui.Image(g, "ShaderOutline");
            icon.Outline = Ui.Image(g, "Outline");
            // The outline and the vehicle picture each get their own Button, stored as
            // ButtonOutline and ButtonImage.
            button.ButtonOutline = icon.Outline.gameObject.AddComponent<Button>();
            icon.Vehicle = Ui.Image(g, "Vehicle");
            button.ButtonImage = icon.Vehicle.gameObject.AddComponent<Button>();
            button.CoinType1 = Ui.Image(g, "Coins", "Coin").gameObject;
            // The price texts under the coin and note objects are not stored in fields.
            Ui.Text(button.CoinType1.transform, "Price");
            button.CoinType2 = Ui.Image(g, "Notes", "Note").gameObject;
            Ui.Text(button.CoinType2.transform, "Price");
            button.LockImage = Ui.Image(g, "Lock", "Padlock");
            // The padlock and its rank label start hidden.
            button.LockImage.gameObject.SetActive(false);
            button.LockLevelLabel = Ui.Text(button.LockImage.transform, "Rank");
            // The badge is typed as CarDiscountLabel and tagged CarDiscounts, whereas the shop
            // tabs use DiscountLabel with ShopDiscounts.
            button.Set("_discountLabel", DiscountBadge<CarDiscountLabel>(g, DiscountType.CarDiscounts));
            return button;
        }

        private static void GarageDetails(Transform parent, GarageScreen garage)
        {
            var go = Ui.Node("GarageDetailsPopUp", parent);
            go.AddComponent<CanvasGroup>();
            var popUp = go.AddComponent<GarageDetailsPopUp>();
            var p = go.transform;
            popUp.GarageScreen = garage;
            // The popup shares the garage's sprite references instead of building its own.
            popUp.GarageSpriteReferences = garage.GarageSpriteReferences;
            popUp.FlagBackground = Ui.Image(p, "Flag");
            (popUp.UK, popUp.US, popUp.DE, popUp.IT, popUp.FR, popUp.JP) =
                (Ui.Art("Flag_UK"), Ui.Art("Flag_US"), Ui.Art("Flag_DE"), Ui.Art("Flag_IT"), Ui.Art("Flag_FR"), Ui.Art("Flag_JP"));
            popUp.VehicleName = Ui.Text(p, "Name");
            popUp.VehicleDetails = Ui.Label(p, "Description", "").GetComponent<TMPro.TextMeshProUGUI>();
            popUp.VehicleImage = Ui.Image(p, "Vehicle");
            popUp.SpeedBar = StatBar(p, "Speed");
            popUp.AccelerationBar = StatBar(p, "Acceleration");
            popUp.WeightBar = StatBar(p, "Weight");
            popUp.StyleBar = StatBar(p, "Style");
            popUp.PriceImage = Ui.Image(p, "Currency");
            popUp.PriceData = Ui.Text(popUp.PriceImage.transform, "Price");
            // The order is index 0 for coins and index 1 for notes.
            popUp.CurrencySprites = new[] {Ui.Art("Coin"), Ui.Art("Note")};
            popUp.SelectedButton = Ui.Button(p, "Select", popUp.OnSelectedButtonPressed);
            popUp.BuyButton = Ui.Button(p, "Buy", popUp.OnBuyButtonPressed);
            popUp.PlayButton = Ui.Button(p, "Play", popUp.OnPlayButtonPressed);
            Ui.Button(p, "Close", popUp.OnCloseButtonPressed);
        }

        /// <summary>
        /// The label and the bar image are named from the term. For example, "Speed" gives
        /// "SpeedLabel" and "SpeedBar", using the StatBar sprite.
        /// </summary>
        private static Image StatBar(Transform parent, string term)
        {
            Ui.Label(parent, term + "Label", term);
            return Ui.Image(parent, term + "Bar", "StatBar");
        }

        private static void ShopScreen()
        {
            var shop = Ui.Screen<ShopScreen>("ShopScreen", UIScreens.Shop);
            var t = shop.transform;
            // This relies on the screen already holding a BackButton child. If none exists, back
            // is null and the next line throws NullReferenceException.
            var back = t.GetComponentInChildren<BackButton>();
            back.gameObject.AddComponent<Image>().sprite = Ui.Art("Back");
            shop.BackButtonRef = back.gameObject.AddComponent<Button>();
            // The real back button calls BackButton.OnPress. A separate "Back" button goes to the
            // shop's own handler and is stored as FakeBackButtonRef.
            shop.BackButtonRef.onClick.AddListener(back.OnPress);
            shop.FakeBackButtonRef = Ui.Button(t, "Back", shop.OnFakeBackButtonPressed);
            Currencies(t);
            Ui.Button(t, "Settings", shop.OnSettingsButtonPressed);
            Ui.Button(t, "Currency", shop.OnCurrencyButtonPressed);
            // The discount badges on the Boosts and Arena tabs share the ShopDiscounts type, and
            // their _shopDiscount value tells them apart.
            DiscountBadge<DiscountLabel>(Ui.Button(t, "Boosts", shop.OnBoostsButtonPressed).transform, DiscountType.ShopDiscounts)
                .Set("_shopDiscount", ShopDiscount.Boosts);
            DiscountBadge<DiscountLabel>(Ui.Button(t, "Arena", shop.OnArenaButtonPressed).transform, DiscountType.ShopDiscounts)
                .Set("_shopDiscount", ShopDiscount.ArenaUpgrades);
            Ui.Button(t, "Promos", shop.OnPromosButtonPressed);
            shop.TutorialPopup = Ui.Label(t, "Tutorial", "Shop Tutorial").gameObject;

            // The boost page and the arena page get the shop as a parameter, so their details
            // popups can call back into it.
            shop.BoostsScreen = Boosts(t, shop);
            shop.ArenaShopScreen = ArenaShop(t, shop);
            var promos = Ui.Canvas("PromoScreen", t);
            shop.PromoScreen = promos.gameObject.AddComponent<PromoScreen>();
            // One promo icon is built as the master for the promo screen.
            shop.PromoScreen.MasterPromoIcon = Ui.Node("PromoIcon", promos.transform).AddComponent<PromoIcon>();
            shop.PromoScreen.CoinsIcon = Ui.Art("Coin");
            shop.PromoScreen.NotesIcon = Ui.Art("Note");
        }

        private static BoostsScreen Boosts(Transform parent, ShopScreen shop)
        {
            var canvas = Ui.Canvas("BoostsScreen", parent);
            var boosts = canvas.gameObject.AddComponent<BoostsScreen>();
            var b = canvas.transform;
            boosts.Nitro = Ui.Art("Nitro1");
            boosts.Nitro3 = Ui.Art("Nitro3");
            boosts.Nitro5 = Ui.Art("Nitro5");
            boosts.Nitro10 = Ui.Art("Nitro10");
            // The TNT sprites follow PackSizes in order, so TntSprites[0] is TNT1 and
            // TntSprites[3] is TNT10. The nitro sprites use four separate fields instead.
            boosts.TntSprites = PackSizes.Select(n => Ui.Art("TNT" + n)).ToArray();
            boosts.Ramp2 = Ui.Art("Ramp");
            boosts.RingScreen = Ui.Art("RingOfFire");
            boosts.CoinsIcon = Ui.Art("Coin");
            boosts.NotesIcon = Ui.Art("Note");

            // One master boost icon is built inside the Boosts node for the screen to copy.
            var icon = Ui.Node("BoostIcon", Ui.Node("Boosts", b).transform).AddComponent<BoostIcon>();
            (icon.ImageIcon, icon.CurrencyImage, icon.PurchaseButton, icon.PurchaseButtonText, icon.LockImage, icon.LockLevelLabel) = ShopIcon(icon.transform);
            boosts.MasterBoostIcon = icon;

            var popUp = ShopDetails<BoostDetailsPopUp>(b, shop);
            // The boost popup's extra button, labelled Apply, calls ApplyItem. The arena popup's
            // extra button, also labelled Apply, calls OnPlayButton.
            popUp.Set("_applyButton", Ui.Button(popUp.transform, "Apply", popUp.ApplyItem));
            boosts.Set("_detailsPopUp", popUp);
            return boosts;
        }

        private static ArenaShopScreen ArenaShop(Transform parent, ShopScreen shop)
        {
            var canvas = Ui.Canvas("ArenaShopScreen", parent);
            var arena = canvas.gameObject.AddComponent<ArenaShopScreen>();
            var a = canvas.transform;
            // Enumerable.Range(1, 4) yields 1 to 4, so each of the top, middle and bottom arrays
            // holds four sprites, such as ArenaTop1 to ArenaTop4.
            arena.ArenaTopSections = Enumerable.Range(1, 4).Select(n => Ui.Art("ArenaTop" + n)).ToArray();
            arena.ArenaMiddleSections = Enumerable.Range(1, 4).Select(n => Ui.Art("ArenaMiddle" + n)).ToArray();
            arena.ArenaBottomSections = Enumerable.Range(1, 4).Select(n => Ui.Art("ArenaBottom" + n)).ToArray();
            arena.Announcer = Ui.Art("Announcer");
            arena.CoinsIcon = Ui.Art("Coin");
            arena.NotesIcon = Ui.Art("Note");
            // The announcer holder and provider come from RunAsset, so every arena shop built in
            // one run shares them.
            arena.Set("_anouncerDataHolder", Announcers());
            arena.Set("_anouncerDataProvider", AnnouncerProvider());
            arena.Set("_audioSource", canvas.gameObject.AddComponent<AudioSource>());

            var icon = Ui.Node("ArenaIcon", Ui.Node("ArenaItems", a).transform).AddComponent<ArenaIcon>();
            (icon.ImageIcon, icon.CurrencyImage, icon.PurchaseButton, icon.PurchaseButtonText, icon.LockImage, icon.LockLevelLabel) = ShopIcon(icon.transform);
            // Only the arena icon's picture gets a Button; the boost icon's picture does not.
            icon.ImageIcon.gameObject.AddComponent<Button>();
            arena.MasterArenaIcon = icon;

            var popUp = ShopDetails<DetailsPopUp>(a, shop);
            popUp.Set("_playButton", Ui.Button(popUp.transform, "Apply", popUp.OnPlayButton));
            arena.Set("_popUp", popUp);
            return arena;
        }

        // An item tile of the boost or arena list: picture, price with its currency, rank lock.
        private static (Image, Image, Button, TMPro.TextMeshProUGUI, Image, TMPro.TextMeshProUGUI) ShopIcon(Transform parent)
        {
            // The Purchase node gets its Image first. Its Button is added inside the return
            // statement, after the price text and before the lock image.
            var image = Ui.Image(parent, "Item");
            var purchase = Ui.Node("Purchase", parent);
            purchase.AddComponent<Image>();
            var currency = Ui.Image(purchase.transform, "Currency");
            var price = Ui.Text(purchase.transform, "Price");
            var lockImage = Ui.Image(parent, "Lock", "Padlock");
            // The tuple order (item picture, currency icon, buy button, price text, padlock, rank
            // text) must match the deconstructions in Boosts and ArenaShop.
            return (image, currency, purchase.AddComponent<Button>(), price, lockImage, Ui.Text(lockImage.transform, "Rank"));
        }

        // The item popup of a shop page; the page adds the buy listener, the close button hides it.
        private static T ShopDetails<T>(Transform parent, ShopScreen shop) where T : BaseDetailsPopUp
        {
            // The node is named after the popup type, for example "BoostDetailsPopUp", and is
            // created with the false flag like the other nodes that start hidden.
            var go = Ui.Node(typeof(T).Name, parent, false);
            var popUp = go.AddComponent<T>();
            var p = go.transform;
            popUp.Set("_shopScreen", shop);
            var item = Ui.Image(p, "Item");
            popUp.Set("_itemImage", item);
            popUp.Set("_itemButton", item.gameObject.AddComponent<Button>());
            popUp.Set("_labelText", Ui.Label(p, "Name", "").GetComponent<TMPro.TextMeshProUGUI>());
            // _describeText receives the Ui.Label result itself, while _labelText receives that
            // label's TextMeshProUGUI component.
            popUp.Set("_describeText", Ui.Label(p, "Description", ""));
            var currency = Ui.Image(p, "Currency");
            popUp.Set("_currencyImage", currency);
            popUp.Set("_costText", Ui.Text(currency.transform, "Price"));
            popUp.Set("_coinSprite", Ui.Art("Coin"));
            popUp.Set("_noteSprite", Ui.Art("Note"));
            // The buy button is stored without a listener. The close lambda captures the popup's
            // object and deactivates it.
            popUp.Set("_buyButton", Ui.Button(p, "Buy"));
            Ui.Button(p, "Close", () => go.SetActive(false));
            return popUp;
        }

        private static (GameObject, GameObject) Currencies(Transform parent)
        {
            // The coin and note amount texts are parented to their icons. Those icons' objects are
            // returned so that the garage can keep them as its currency holders.
            var currencies = Ui.Node("Currencies", parent).AddComponent<CurrencyDisplayHandler>();
            var coins = Ui.Image(currencies.transform, "Coin", "Coin");
            currencies.Currency1Amount = Ui.Text(coins.transform, "Coins");
            var notes = Ui.Image(currencies.transform, "Note", "Note");
            currencies.Currency2Amount = Ui.Text(notes.transform, "Notes");
            return (coins.gameObject, notes.gameObject);
        }

        private static T DiscountBadge<T>(Transform parent, DiscountType type) where T : DiscountLabel
        {
            // {[Amount]} is an I2 Localization parameter token, which the
            // LocalizationParamsManager added next can fill with the discount value.
            var label = Ui.Label(parent, "Discount", "{[Amount]}% off");
            var badge = label.gameObject.AddComponent<T>();
            badge.Set("_localizationParamsManager", label.gameObject.AddComponent<LocalizationParamsManager>());
            badge.Set("_discountType", type);
            return badge;
        }

        // The garage's sprite asset: for each vehicle of the shipped table, a blank image and outline per skin.
        public static GarageSpriteReferences GarageSprites() => RunAsset<GarageSpriteReferences>(references =>
        {
            // The array has one entry per vehicle in DataManager's vehicle list, with
            // NumberOfSkins images and outlines each. For example, a vehicle with two skins uses
            // X_0 and X_1 plus X_0_Outline and X_1_Outline, where X is its enumID.
            references.Set("_vehicleIconSprites", DataManager.Data.VehiclesData.List.Select(v => new VehicleIconSprites
            {
                Vehicle = v.enumID,
                Images = Enumerable.Range(0, v.NumberOfSkins).Select(i => Ui.Art($"{v.enumID}_{i}")).ToArray(),
                Outlines = Enumerable.Range(0, v.NumberOfSkins).Select(i => Ui.Art($"{v.enumID}_{i}_Outline")).ToArray(),
            }).ToArray());
            // OnAfterDeserialize is invoked by hand after the fields are set, because an instance
            // made in code is never deserialized.
            references.OnAfterDeserialize();
        });

        /// <summary>
        /// The names run from "Arena Announcer 1" to "Arena Announcer 5".
        /// </summary>
        private static readonly string[] AnnouncerNames = Enumerable.Range(1, 5).Select(n => "Arena Announcer " + n).ToArray();

        // Each announcer's twelve lines (blank, two seconds each), which the game plays by index; the shop's
        // preview plays the one named "Crash cars stadium 6".
        private static AnouncerDataHolder Announcers() => RunAsset<AnouncerDataHolder>(holder =>
        {
            // Each announcer gets its own fresh array of twelve clips from AnnouncerLines.
            holder.AllAnouncerData = AnnouncerNames.Select(name => new AnouncerData {AnouncerName = name, Replicks = AnnouncerLines()}).ToArray();
        });

        // The announcer the game plays, the default voice until the arena shop sets another.
        public static AnouncerDataProvider AnnouncerProvider() => RunAsset<AnouncerDataProvider>(provider =>
        {
            // The provider's AnnouncerReplic gets a separate set of twelve clips, not an array
            // shared with the holder's announcers.
            provider.AnnouncerReplic = AnnouncerLines();
        });

        private static AudioClip[] AnnouncerLines() =>
            Enumerable.Range(1, 12).Select(n => AudioClip.Create("Crash cars stadium " + n, 2 * 44100, 1, 44100, false)).ToArray();

        // A project asset that several scenes reference: one a run (RegisterAll forgets the last run's),
        // keeping its runtime changes until the game quits.
        private static T RunAsset<T>(Action<T> fill) where T : ScriptableObject
        {
            // The cache is keyed by type only. Once a type is stored, later calls return it and
            // ignore their own fill. If fill throws, nothing is stored, and the next call starts
            // over with a new instance.
            if (!RunAssets.TryGetValue(typeof(T), out var asset))
            {
                var made = ScriptableObject.CreateInstance<T>();
                // The instance is named after its type, for example "GarageSpriteReferences".
                made.name = typeof(T).Name;
                fill(made);
                RunAssets[typeof(T)] = asset = made;
            }

            // The cast holds because an entry is only ever stored under the type of the object
            // that was created for it.
            return (T)asset;
        }
    }
}
