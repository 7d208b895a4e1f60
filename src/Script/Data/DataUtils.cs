/*
 * Creates IDatabaseData assets from JSON and caches them. An asset can be built from a TextAsset
 * in Resources, or from a cache file under the persistent data path, falling back to a Resources
 * asset of the same type when no file exists. SaveToCache writes an asset back to that file. A
 * cachePath such as SpreadSheets/BonusScores/BonusScores maps to
 * persistentDataPath/SpreadSheets/BonusScores/BonusScores.data.
 */
using System.IO;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
    public static class DataUtils
    {
        public static T LoadDataFromJson<T>(string path) where T : ScriptableObject, IDatabaseData
        {
            var data = UnityEngine.Resources.Load<TextAsset>(path);

            // Each call creates a fresh instance, so the loaded data never writes into a shared
            // Resources asset.
            var so = ScriptableObject.CreateInstance<T>();
            so.LoadDataFromJson(data.text);
            
            return so;
        }

        public static T LoadFromCache<T>(string cachePath) where T : ScriptableObject, IDatabaseData
        {
            T result;
            var savePath = Application.persistentDataPath + "/" + cachePath + ".data";
            if (File.Exists(savePath))
            {
                result = ScriptableObject.CreateInstance<T>();
                result.LoadDataFromJson(File.ReadAllText(savePath));
            }
            else
            {
                // With no cache file, this returns the Resources asset itself, or null if none
                // exists at that path.
                result = UnityEngine.Resources.Load<T>(cachePath);
            }

            return result;
        }

        public static void SaveToCache<T>(T data, string cachePath, bool skipIfExist) where T : ScriptableObject, IDatabaseData
        {
            var savePath = Application.persistentDataPath + "/" + cachePath + ".data";

            // The non-short-circuit & still gives the && result: the write is skipped only when
            // the file exists and skipIfExist is true.
            if (File.Exists(savePath) & skipIfExist)
            {
                return;
            }
            var folderPath = Path.GetDirectoryName(savePath);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // File.Create truncates an existing file; disposing the StreamWriter at the end of the
            // using block also closes this stream.
            var file = File.Create(savePath);
            var json = data.SaveDataToJson();
            using (var writer = new StreamWriter(file))
            {
                writer.WriteLine(json);
            }
        }
        
    }
}
