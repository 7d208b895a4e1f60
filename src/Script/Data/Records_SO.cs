/*
 * Keeps a percentage record per level in an int array indexed directly by level number, sized
 * MaxLevel + 1 so that index MaxLevel is valid. Create zeroes every slot. Load copies values from
 * a save, sets missing entries to 0 and drops any extra entries. Save writes every slot out in
 * index order.
 */
using UnityEngine;

namespace Script.Data
{
  public class Records_SO : ScriptableObject
  {
    private int[] _recordStorage;
    private string _folderPath;

    public static Records_SO CreateInstance()
    {
      return CreateInstance<Records_SO>();
    }

    /// <summary>
    /// Levels past the array read as "0%"; a stored 85 reads as "85%".
    /// </summary>
    public string GetRecordAsString(int level)
    {
      if (level >= _recordStorage.Length)
        return "0%";

      return _recordStorage[level] + "%";
    }

    public int GetRecord(int level)
    {
      if (level >= _recordStorage.Length)
        return 0;


      return _recordStorage[level];
    }

    /// <summary>
    /// This is the only method without a bounds check; level must be below the array length.
    /// </summary>
    public void SetNewRecord(int level, int value)
    {
      _recordStorage[level] = value;
    }


    public void Load(RecordsSaveDataStruct save)
    {
      // With MaxLevel 10, slots 0 through 10 exist, which is 11 in all.
      int maxLevel = DataManager.Data.MaxLevel + 1;
      _recordStorage = new int[maxLevel];
      for (int i = 0; i < maxLevel; i++)
      {
        int record = save.SaveArray.Length > i ? save.SaveArray[i].Record : 0;

        _recordStorage[i] = record;
      }
    }
    public void Create()
    {
      int maxLevel = DataManager.Data.MaxLevel + 1;
      _recordStorage = new int[maxLevel];

      for (int i = 0; i < maxLevel; i++)
      {
        _recordStorage[i] = 0;
      }
    }

    public RecordsSaveDataStruct Save()
    {
      int length = _recordStorage.Length;
      RecordsDataStruct[] dataStructs = new RecordsDataStruct[length];


      for (int i = 0; i < length; i++)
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
  }
}
