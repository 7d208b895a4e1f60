/*
 * Loads a target triple for each level from a JSON text resource and serves it by 1-based level
 * number. CreateInstance must be used so that init fills the table before any lookup. init sizes
 * the table to the configured maximum level, copies three values from each JSON entry, and gives
 * levels beyond the JSON a fixed default triple.
 */
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;


namespace Script.Data
{
  public class LevelTargets_SO : ScriptableObject
  {
    private int[][] _targetStorage;
    private string _folderPath ;

    /// <summary>
    /// Runs init right after creation; an instance made any other way has a null table.
    /// </summary>
    public static LevelTargets_SO CreateInstance()
    {
      LevelTargets_SO so = CreateInstance<LevelTargets_SO>();
      so.init();

      return so;
    }
    /// <summary>
    /// Level 1 reads slot 0. Numbers above the table size return a new all-zero triple and do not
    /// throw.
    /// </summary>
    public int[] GetLevelTargets(int levelNumber)
    {
      if (levelNumber > _targetStorage.Length)
        return new int[3];

      return _targetStorage[levelNumber - 1];
    }

    private void init()
    {
      LeveltargetsStorage_Struct jsonData = JsonUtility.FromJson<LeveltargetsStorage_Struct>((Resources.Load("GameData/LevelTargets") as TextAsset).ToString());

      int fetchedLength = jsonData.Storage.Length;
      int maxLevel = DataManager.Data.MaxLevel;
      _targetStorage = new int[maxLevel][];

      // Example: MaxLevel 5 with 3 JSON entries gives slots 0 to 2 from the JSON and slots 3 and 4
      // set to 70, 80, 100.
      for (int i = 0; i != maxLevel; ++i)
      {
        _targetStorage[i] = new int[3];

        if (i < fetchedLength)
        {
          _targetStorage[i][0] = jsonData.Storage[i].TargetStorage[0];
          _targetStorage[i][1] = jsonData.Storage[i].TargetStorage[1];
          _targetStorage[i][2] = jsonData.Storage[i].TargetStorage[2];
        }
        else if (_targetStorage[i][0] == 0)
        {
          _targetStorage[i][0] = 70;
          _targetStorage[i][1] = 80;
          _targetStorage[i][2] = 100;
        }
      }
    }
  }

}
