// The star car prize screen, loaded over the game.
using Script.UI.Ads;
using Script.UI.SpotLight;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the prize screen on one canvas: the SpotLightScreen component, a root camera
        /// object of its own, four vehicle icons, three sound sources, the skin pop-up, the scrap
        /// pop-up and the respin ad pop-up, all but the camera under the canvas transform t.
        /// </summary>
        private static void SpotLightScreen()
        {
            var canvas = Ui.Canvas("SpotLightScreen");
            var screen = canvas.gameObject.AddComponent<SpotLightScreen>();
            var t = canvas.transform;
            // The camera is a root object, not a child of the canvas; the screen reaches it only
            // through this field.
            screen.Camera = Wire.Object("SpotLightCamera");
            screen.Camera.AddComponent<Camera>();
            // GarageSprites is called again when the pop-up is built, so the screen and the pop-up
            // each receive the result of a separate call.
            screen.Set("_spriteReferences", GarageSprites());
            Ui.Label(t, "Heading", "Star Car");
            var icons = Ui.Node("Vehicles", t).transform;
            // The array length and the loop bound are both 4; change them together, or icons are
            // left null or the loop runs past the end of the array.
            screen.SpotLightVehicles = new SpotLightVehicleIcon[4];
            for (int i = 0; i < 4; i++)
            {
                // All four icons share the object name SpotLightVehicle, so only their index in
                // SpotLightVehicles tells them apart.
                var icon = Ui.Node("SpotLightVehicle", icons).AddComponent<SpotLightVehicleIcon>();
                icon.SelectedGlow = Ui.Image(icon.transform, "Glow", "SpotLightGlow");
                icon.SelectedGlow2 = Ui.Image(icon.transform, "Glow2", "SpotLightBeam");
                // Outline and Vehicle are made with no art name, unlike the two glows.
                icon.Outline = Ui.Image(icon.transform, "Outline");
                icon.Vehicle = Ui.Image(icon.transform, "Vehicle");
                screen.SpotLightVehicles[i] = icon;
            }

            screen.Click1SFX = SpotLightSound(t, "Click1");
            screen.Click2SFX = SpotLightSound(t, "Click2");
            screen.UnlockedSFX = SpotLightSound(t, "Unlocked");
            // The pop-up gets a reference back to the screen, as the scrap pop-up does below.
            screen.SpotLightPopUp = SpotLightPopUp(t, screen);

            var scrap = Ui.Node("ScrapPopUp", t);
            scrap.AddComponent<CanvasGroup>();
            screen.ScrapPopUp = scrap.AddComponent<ScrapPopUp>();
            screen.ScrapPopUp.SpotLightScreen = screen;
            Ui.Label(scrap.transform, "Text", "Already owned");
            // Coin and Note are the two sprites kept beside the currency image; the amount text is
            // a child of that image, so it moves with it.
            screen.ScrapPopUp.CoinsImage = Ui.Art("Coin");
            screen.ScrapPopUp.NotesImage = Ui.Art("Note");
            screen.ScrapPopUp.CashAmountImage = Ui.Image(scrap.transform, "Currency");
            screen.ScrapPopUp.CashAmount = Ui.Text(screen.ScrapPopUp.CashAmountImage.transform, "Amount");
            Ui.Button(scrap.transform, "Scrap", screen.ScrapPopUp.OnScrapButtonPressed);

            var ad = Ui.Canvas("RewardRespinAdPopUp", t).gameObject.AddComponent<RewardRespinAdPopUpHandler>();
            Ui.Label(ad.transform, "Text", "Watch a video to spin again");
            // Only the watch button is kept in a field; the close button is wired to its handler
            // and not stored.
            ad.AdWatchButton = Ui.Button(ad.transform, "Watch", ad.OnAdButtonPressed);
            Ui.Button(ad.transform, "Close", ad.OnCloseButtonPressed);
        }

        /// <summary>
        /// Makes a child AudioSource named after the sound: for "Click1", an object Click1SFX whose
        /// clip is loaded from Resources at Audio/SpotLightClick1; Resources.Load gives null when
        /// nothing is at that path.
        /// </summary>
        private static AudioSource SpotLightSound(Transform parent, string name)
        {
            var source = Wire.Object(name + "SFX", parent).AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Audio/SpotLight" + name);
            return source;
        }

        // The new skin's details: name, description, flag, stat bars; the car is given at the price shown.
        private static SpotLightPopUp SpotLightPopUp(Transform parent, SpotLightScreen screen)
        {
            var go = Ui.Node("SpotLightPopUp", parent);
            go.AddComponent<CanvasGroup>();
            var popUp = go.AddComponent<SpotLightPopUp>();
            var p = go.transform;
            popUp.SpotLightScreen = screen;
            popUp.GarageSpriteReferences = GarageSprites();
            popUp.FlagBackground = Ui.Image(p, "Flag");
            (popUp.UK, popUp.US, popUp.DE, popUp.IT, popUp.FR, popUp.JP) =
                (Ui.Art("Flag_UK"), Ui.Art("Flag_US"), Ui.Art("Flag_DE"), Ui.Art("Flag_IT"), Ui.Art("Flag_FR"), Ui.Art("Flag_JP"));
            Ui.Label(p, "Heading", "New Vehicle Unlocked");
            popUp.VehicleName = Ui.Text(p, "Name");
            // The description is a label made with empty text, and its TextMeshProUGUI component
            // is what the pop-up holds.
            popUp.VehicleDetails = Ui.Label(p, "Description", "").GetComponent<TMPro.TextMeshProUGUI>();
            popUp.VehicleImage = Ui.Image(p, "Vehicle");
            popUp.SpeedBar = StatBar(p, "Speed");
            popUp.AccelerationBar = StatBar(p, "Acceleration");
            popUp.WeightBar = StatBar(p, "Weight");
            popUp.StyleBar = StatBar(p, "Style");
            popUp.SelectedButton = Ui.Button(p, "OK", popUp.OnSelectedButtonPressed);

            var buyPanel = Ui.Node("BuyPanel", p);
            popUp.Set("BuyPanel", buyPanel);
            popUp.CoinSprite = Ui.Art("Coin");
            popUp.NoteSprite = Ui.Art("Note");
            popUp.CurrencyImage = Ui.Image(buyPanel.transform, "Currency");
            popUp.Set("_priceText", Ui.Text(popUp.CurrencyImage.transform, "Price"));
            // The buy button is made without a handler; these buy-panel parts are filled by field
            // name through Set.
            popUp.Set("_buyButton", Ui.Button(buyPanel.transform, "Select"));
            var returnFromShop = Ui.Button(buyPanel.transform, "Back");
            // The Back button starts hidden but is still stored in the pop-up's field.
            returnFromShop.gameObject.SetActive(false);
            popUp.Set("_returnFromShopButton", returnFromShop);
            return popUp;
        }
    }
}
