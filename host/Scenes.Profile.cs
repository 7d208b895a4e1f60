// The profile page, the avatars and the scoreboard.
using Assets.Script.UI.Avatar;
using Assets.Script.UI.Profile;
using Script.Services;
using Script.UI;
using Script.UI.Avatar;
using Script.UI.Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static partial class Scenes
    {
        private static void ProfilePage()
        {
            // Unlike the level select screen, this screen is registered under a UIScreens id,
            // ProfilePage.
            var page = Ui.Screen<ProfilePage>("ProfilePage", UIScreens.ProfilePage);
            var t = page.transform;
            Ui.Label(t, "Heading", "Profile");
            page.Icon = Ui.Image(t, "Icon");
            Ui.Button(t, "Change Avatar", page.OnAvatarChangeButton);
            page.PlayerName = Ui.Node("PlayerName", t).AddComponent<TMP_InputField>();
            // The input field displays through the text child assigned as its textComponent.
            page.PlayerName.textComponent = Ui.Text(page.PlayerName.transform, "Text");
            var tutorial = Ui.Node("ProfilePageTutorial", t).AddComponent<ProfilePageTutorial>();
            // The tutorial's name hint is a label object. The page reaches the tutorial only
            // through its private _profilePageTutorial field.
            tutorial.Set("_nameHint", Ui.Label(tutorial.transform, "NameHint", "Change your name").gameObject);
            page.Set("_profilePageTutorial", tutorial);

            // Each stat gets a caption and a value text, and only the value text is stored on the
            // page.
            page.CarsDestroyed = Stat(t, "Cars Destroyed");
            page.TotalCost = Stat(t, "Total Cost");
            page.DistanceDriven = Stat(t, "Distance Driven");
            page.DistanceFlown = Stat(t, "Distance Flown");
            page.HighestSpeed = Stat(t, "Highest Speed");
            page.VehiclesOwned = Stat(t, "Vehicles Owned");
            page.StarsWon = Stat(t, "Stars Won");
            page.NitrosUsed = Stat(t, "Nitros Used");

            Ui.Button(t, "Shop", page.OnShopButtonPressed);
            Ui.Button(t, "Settings", page.OnSettingsButtonPressed);
            var like = Ui.Button(t, "Like").gameObject.AddComponent<FacebookLikeButton>();
            // Set returns a value that accepts another Set, so both private fields are filled in
            // one chain. The label is the first TextMeshProUGUI found under the button.
            like.Set("_button", like.GetComponent<Button>()).Set("_label", like.GetComponentInChildren<TextMeshProUGUI>());
            var connect = Ui.Button(t, "Connect").gameObject.AddComponent<FacebookButton>();
            connect.Set("_button", connect.GetComponent<Button>()).Set("_label", connect.GetComponentInChildren<TextMeshProUGUI>());

            // The page holds the warning popup as its CanvasGroup. The OK button calls the page's
            // close handler.
            page.WarningPopUp = Ui.Node("WarningPopUp", t).AddComponent<CanvasGroup>();
            Ui.Label(page.WarningPopUp.transform, "Warning", "Name Warning");
            Ui.Button(page.WarningPopUp.transform, "OK", page.OnWarningPopUpClosed);
        }

        // A stat's caption and the text that shows its value.
        private static TextMeshProUGUI Stat(Transform parent, string term)
        {
            // Only spaces are removed to form node names. For example, "Cars Destroyed" gives the
            // nodes "CarsDestroyedLabel" and "CarsDestroyed".
            var name = term.Replace(" ", "");
            Ui.Label(parent, name + "Label", term);
            return Ui.Text(parent, name);
        }

        private static void AvatarScreen()
        {
            var page = Ui.Screen<AvatarPageController>("AvatarScreen", UIScreens.Avatar);
            var t = page.transform;
            Ui.Label(t, "Heading", "Choose Avatar");
            var holder = Ui.Node("Avatars", t);
            // The grid layout on the holder arranges the avatar tiles that the page places under
            // it.
            holder.AddComponent<GridLayoutGroup>();
            page.Set("_holder", holder.transform);
            page.Set("_selectionLight", Ui.Image(t, "SelectionLight", "SelectionLight").transform);
            // The coin and note sprites let the page show the right currency icon on each tile.
            page.Set("_softIcon", Ui.Art("CoinIcon"));
            page.Set("_hardIcon", Ui.Art("NoteIcon"));

            // The tile prefab: an asset, so kept out of play under an inactive object.
            var tile = Ui.Node("AvatarButton", Wire.Object("Prefabs", active: false).transform);
            var avatarButton = tile.AddComponent<AvatarButton>();
            avatarButton.Set("_icon", tile.AddComponent<Image>());
            var cost = Ui.Node("Cost", tile.transform, false);
            avatarButton.Set("_costHolder", cost);
            avatarButton.Set("_costIcon", Ui.Image(cost.transform, "CurrencyIcon"));
            avatarButton.Set("_costText", Ui.Text(cost.transform, "Price"));
            // The page gets the tile component as its _source. The tile's icon, cost holder,
            // currency icon and price text are all set through private fields.
            page.Set("_source", avatarButton);

            var popup = Ui.Canvas("AvatarInfoPopup", t);
            // The popup is deactivated before AvatarInfoPopup is added. Unity does not run Awake
            // on a component of an inactive object until that object is activated.
            popup.gameObject.SetActive(false);
            var info = popup.gameObject.AddComponent<AvatarInfoPopup>();
            info.Set("_icon", Ui.Image(popup.transform, "Avatar"));
            info.Set("_currencySoftIcon", Ui.Image(popup.transform, "SoftIcon", "CoinIcon").gameObject);
            info.Set("_curencyHardIcon", Ui.Image(popup.transform, "HardIcon", "NoteIcon").gameObject);
            info.Set("_price", Ui.Text(popup.transform, "Price"));
            // The buy and close buttons are created without listeners. The popup receives them as
            // fields.
            info.Set("_buyButton", Ui.Button(popup.transform, "Buy"));
            info.Set("_closeButton", Ui.Button(popup.transform, "Close"));
            info.Set("_audioSource", popup.gameObject.AddComponent<AudioSource>());
            page.Set("_infoPopup", info);
        }

        private static void ScoreboardScreen()
        {
            var board = Ui.Screen<ScoreboardScreen>("ScoreboardScreen", UIScreens.Scoreboard);
            var t = board.transform;
            Ui.Label(t, "Heading", "Leaderboard");
            Ui.Button(t, "Shop", board.OnShopButtonPressed);
            Ui.Button(t, "Settings", board.OnSettingsButtonPressed);

            // The scoreboard manager lives on its own object made by Wire.Object, outside the
            // screen. The rows it fills are still placed inside the screen's Board node.
            var manager = Wire.Object("ScoreBoardManager").AddComponent<ScoreBoardManager>();
            manager.RootHolder = Ui.Node("Board", t);
            // The lines holder is cast to RectTransform, which throws InvalidCastException if the
            // node's transform is not one.
            manager.Holder = (RectTransform)Ui.Node("Lines", manager.RootHolder.transform).transform;
        }
    }
}
