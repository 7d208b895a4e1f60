/*
 * Stores a fixed set of integer statistics in an array with one slot per StatOffsets value,
 * indexed by the enum's integer value. CreateInstance runs init, which counts the enum members and
 * fills the prefix and suffix tables used to format display values. Create or Load must then set
 * up the array before any stat is read or changed. Save writes exactly one record per enum member.
 * SaveJSON writes a text file under the persistent data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace Script.Data
{
  public class Stats_SO : ScriptableObject
  {
    /// <summary>
    /// Member order sets both the array layout and the save layout. Reordering or inserting members
    /// changes which saved value each stat reads.
    /// </summary>
    public enum StatOffsets
    {
      CarsDestroyed,
      TotalCost,
      DistanceDriven,
      DistanceFlown,
      HighestSpeed,
      VehiclesOwned,
      StarsWon,
      NitrosUsed
    }

    private Dictionary<StatOffsets, string> _surfixLookUp;
    private Dictionary<StatOffsets, string> _prefixLookUp;

    private int _numberOfStats;
    private int[] _recordStorage;
    private string _folderPath;

    public static Stats_SO CreateInstance()
    {
      Stats_SO so = CreateInstance<Stats_SO>();
      so.init();

      return so;
    }

    private void init()
    {
      // The array length follows the member count, which is eight here.
      _numberOfStats = Enum.GetNames(typeof(StatOffsets)).Length;
      _folderPath = Application.persistentDataPath + "/";

      _surfixLookUp = new Dictionary<StatOffsets, string>()
      {
        { StatOffsets.DistanceDriven, " m" },
        { StatOffsets.DistanceFlown, " m" },
        { StatOffsets.HighestSpeed, " mph" },
      };

      _prefixLookUp = new Dictionary<StatOffsets, string>()
      {
        { StatOffsets.TotalCost, "$" }
      };
    }

    public int GetStat(StatOffsets stat)
    {
      return _recordStorage[(int)stat];
    }

    public void SetStat(StatOffsets stat, int amount)
    {
      _recordStorage[(int)stat] = amount;
    }

    public void IncStat(StatOffsets stat, int amount = 1)
    {
      _recordStorage[(int)stat] += amount;
    }

    /// <summary>
    /// For a stat with no entry, TryGetValue sets result to null, so the caller gets null and not
    /// the empty string.
    /// </summary>
    public string GetPrefix(StatOffsets stat)
    {
      string result = "";
      _prefixLookUp.TryGetValue(stat, out result);
      return result;
    }

    public string GetSurfix(StatOffsets stat)
    {
      string result = "";
      _surfixLookUp.TryGetValue(stat, out result);

      return result;
    }

    /// <summary>
    /// The array is at least as long as the enum. A save with 6 records gives 8 slots with the last
    /// two at 0; a longer save keeps its extra values, but Save writes only the first
    /// _numberOfStats.
    /// </summary>
    public void Load(RecordsSaveDataStruct save)
    {
      int arrLength = save.SaveArray.Length;
      _recordStorage = new int[Math.Max(arrLength, _numberOfStats)];
      int i = -1;

      while (++i != arrLength)
      {
        _recordStorage[i] = save.SaveArray[i].Record;
      }
    }

    /// <summary>
    /// Every stat starts at 0, and VehiclesOwned then starts at 2. This matches the two vehicles
    /// that OwnedVehicles_SO.Create gives skin 0.
    /// </summary>
    public void Create()
    {
      _recordStorage = new int[_numberOfStats];
      RecordsDataStruct[] dataStructs = new RecordsDataStruct[_numberOfStats];


      int i = -1;
      while (++i != _numberOfStats)
      {
        dataStructs[i] = new RecordsDataStruct();
        _recordStorage[i] = 0;
      }

      //First two vehicles;
      SetStat(StatOffsets.VehiclesOwned, 2);
    }

    public RecordsSaveDataStruct Save()
    {
      RecordsDataStruct[] dataStructs = new RecordsDataStruct[_numberOfStats];


      int i = -1;
      while (++i != _numberOfStats)
      {
        dataStructs[i] = new RecordsDataStruct
        {
          Record = _recordStorage[i]
        };
      }

      return new RecordsSaveDataStruct
      {
        SaveArray = dataStructs
      };
    }

    /// <summary>
    /// Creates the folder if it is missing. File.Create and Close make or truncate the file, then
    /// WriteAllText writes the text. fileName is appended to the folder path as it is.
    /// </summary>
    public void SaveJSON(string fileName, string jsonArg)
    {
      if (!Directory.Exists(_folderPath))
      {
        Directory.CreateDirectory(_folderPath);
      }

      string _filePath = _folderPath + (fileName);
      var file = File.Create(_filePath);

      file.Close();
      File.WriteAllText(_filePath, jsonArg);
    }
  }
}
