// Boots the game as the player would start it: a fresh engine whose saved data live in the given
// folder (and whose Application.dataPath is the given assets folder, the program's when none), the
// scenes registered, the first scene ("Start") loaded.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameHost
{
    public static class Game
    {
        public const string DataFolderVariable = "GAME_DATA_DIR";
        public const string AssetsFolderVariable = "GAME_ASSETS_DIR";

        public static string DataFolderFromEnvironment() =>
            Environment.GetEnvironmentVariable(DataFolderVariable) is string folder && folder != ""
                ? folder
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "junk-car-launch");

        public static void Boot(string dataFolder, string assetsFolder = null)
        {
            Engine.Reset(dataFolder, assetsFolder);
            Engine.ExecutionOrder = ExecutionOrder.Of;
            Scenes.RegisterAll();
            SceneManager.LoadScene(Scenes.First);
            Engine.Frame();
        }
    }
}
