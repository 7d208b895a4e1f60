// The scenes of the game, as their scene files would hold them: which objects and components
// each has and the references between them. Art is a blank placeholder.
using Script;
using Script.Base;
using Script.Data;
using Script.Services;
using Script.UI.Start;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace GameHost
{
    public static class Scenes
    {
        public const string First = "Start";

        public static void RegisterAll()
        {
            SceneManager.Register(First, Start);
            SceneManager.Register("TitleScreen", TitleScreen);
        }

        // The boot scene: Context with the managers, and the singletons that live across scenes.
        private static void Start()
        {
            var context = Wire.Object("Context");
            context.AddComponent<Context>();
            context.AddComponent<GameSaveManager>();
            context.AddComponent<DataManager>().Set("masterMixer", new AudioMixer {name = "MasterMixer"});
            context.AddComponent<AuthenticationManager>();
            context.AddComponent<DiscountManager>();
            context.AddComponent<StartScene>();
            context.AddComponent<QuitHandler>();
            Wire.Object("TimeHandler").AddComponent<TimeHandler>();
            Wire.Object("SoftPurchaseHandler").AddComponent<SoftPurchaseHandler>();
        }

        private static void TitleScreen()
        {
        }
    }
}
