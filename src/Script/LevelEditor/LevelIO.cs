/*
 * Reads and writes level data as JSON with Unity's JsonUtility, and also runs in edit mode so the
 * level editor can save. Save writes each vehicle's local transform, type and skin, plus ramp,
 * stack and star thresholds, to Levels/LevelN.txt under the streaming assets folder. LoadInGame
 * reads that file back and rejects it if its stored LevelID differs from the one asked for.
 * Per-level targets go to a separate LevelTargets file and load back from Resources as rows of
 * three integers.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Script.GamePlay.StackCars;

namespace Script.LevelEditor
{
    [ExecuteInEditMode]
    public class LevelIO : MonoBehaviour
    { 
        public void Save(Junker[] stackVehicles, int levelNumber, float RampXPosition, int currentRamp, float StackXPosition
            , int ThreeStarPercentage, int TwoStarPercentage, int OneStarPercentage)
        {
            List<VehicleSave_Struct> vehicleSaves = new List<VehicleSave_Struct>();
            Transform saveTrans;


            // Local rather than world transforms are stored, so loaded vehicles land in place once
            // parented under the plotter or the ground holder.
            foreach (var item in stackVehicles)
            {
                saveTrans = item.transform;
                VehicleSave_Struct dataSave = new VehicleSave_Struct()
                {
                    Position = saveTrans.localPosition,
                    Rotation = saveTrans.localRotation,
                    CurrentSkin = item.CurrentSkin,
                    JunkerType = item.JunkerType,
                    IsStarCar = item.IsStarCar,
                    StarCarType = item.StarCarType
                };
                vehicleSaves.Add(dataSave);
            }

            string jsonData = JsonUtility.ToJson(new LevelData_Struct()
            {
                LevelID = levelNumber,
                TruckPosition = RampXPosition,
                RampType = currentRamp,
                StackPosition = StackXPosition,
                ThreeStars = ThreeStarPercentage,
                TwoStars = TwoStarPercentage,
                OneStar = OneStarPercentage,
                Vehicles = vehicleSaves.ToArray()
            });

            // Save and LoadInGame build the same relative name, so each level number maps to one
            // file, and WriteAllText overwrites an existing level.
            string fileName = "Levels/Level" + levelNumber + ".txt";
            File.WriteAllText(GetFullPath(fileName), jsonData);
        }

        public void SaveLevelTargets(int [][] targetStorage)
        {
            // On Android and iOS the file goes under the persistent data path. Elsewhere it goes
            // into Assets/Resources/GameData, where LoadLevelTargets reads it back through
            // Resources.Load.
            string path = (  Application.platform == RuntimePlatform.Android ||  Application.platform == RuntimePlatform.IPhonePlayer )
                ? Application.persistentDataPath
                : Application.dataPath;
            
            path += "/Resources/GameData/";
            
            // JsonUtility does not serialise jagged arrays, so each row is wrapped in a
            // Leveltarget_Struct.
            LeveltargetsStorage_Struct jsonData = new LeveltargetsStorage_Struct();
            int numLevels = targetStorage.Length;
            jsonData.Storage = new Leveltarget_Struct[numLevels];
            
            int i = -1;
            while (++i != numLevels)
            {
                Leveltarget_Struct leveltargetStruct = new Leveltarget_Struct();
                leveltargetStruct.TargetStorage = targetStorage[i];
                jsonData.Storage[i] = leveltargetStruct;
            }

            string data = JsonUtility.ToJson(jsonData);
            saveJSON(path + "LevelTargets", data);
        }

        public int[][] LoadLevelTargets()
        {
            //file to Json
            string       file;
            LeveltargetsStorage_Struct jasonData;
            // If the asset is missing, Resources.Load returns null and the ToString call throws.
            file = (Resources.Load("GameData/LevelTargets") as TextAsset).ToString();
            
            jasonData = JsonUtility.FromJson<LeveltargetsStorage_Struct>(file);
            
            int startSize = jasonData.Storage.Length;
            int[][] output = new int[startSize][];

            int i = -1;
            // Only the first three targets of each row are copied, so every stored row needs at
            // least three entries.
            while (++i != startSize)
            {
                output[i] = new int[3];
                output[i][0] = jasonData.Storage[i].TargetStorage[0];
                output[i][1] = jasonData.Storage[i].TargetStorage[1];
                output[i][2] = jasonData.Storage[i].TargetStorage[2];
            }
            return output;
        }

        private void saveJSON(string fileName, string jsonArg)
        {
            var path = fileName + ".txt";
            // Creates or truncates the file and closes the handle at once, so WriteAllText can
            // open it.
            File.Create(path).Close();
            File.WriteAllText(path, jsonArg);
        }
        public LevelData_Struct LoadInGame(int levelNumber)
        {
            Debug.Log("LevelIO::LoadInGame " + levelNumber);
            //get file
            string fileName = ("Levels/Level" + levelNumber + ".txt");
            string path = GetFullPath(fileName);
            string file = "";

            //If Android
            if (Application.platform == RuntimePlatform.Android)
            {
                //.apk file path
                WWW reader = new WWW(path);
                // On Android, streaming assets sit inside the compressed package and cannot be
                // read with File, so WWW is used. This empty loop blocks the calling thread until
                // the read completes.
                while (!reader.isDone)
                {
                }

                // Every failure returns a default LevelData_Struct rather than throwing.
                if (!string.IsNullOrEmpty(reader.error))
                {
                    reader.Dispose();
                    Debug.LogError("File not found");
                    return new LevelData_Struct();
                }

                file = reader.text;
                reader.Dispose();

            }
            else
            {
                if (!File.Exists(path))
                {
                    Debug.LogError("File not found");
                    return new LevelData_Struct();
                }

                file = File.ReadAllText(path);
            }

            //file to Json
            var jasonData = JsonUtility.FromJson<LevelData_Struct>(file);
            // Rejects a file whose contents belong to another level; for example, Level3.txt
            // holding LevelID 4 yields default data.
            if (jasonData.LevelID != levelNumber)
            {
                Debug.LogError("There is a problem with this file!");
                return new LevelData_Struct();
            }

            return jasonData;
        }

        public string GetFullPath(string fileName)
        {
            return Application.streamingAssetsPath + "/" + fileName;
        }
    }
}
