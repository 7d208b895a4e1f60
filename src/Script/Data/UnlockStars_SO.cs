/*
 * Holds star requirements per level as a list that is serialized with the asset, plus a dictionary
 * keyed by NameID that is rebuilt from that list. OnAfterDeserialize does the rebuild both when
 * Unity deserializes the asset and after LoadDataFromJson. A later duplicate NameID overwrites an
 * earlier one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
  [CreateAssetMenu(menuName = "Data/UnlockStars_SO")]
  public class UnlockStars_SO : ScriptableObject, Script.Services.IDatabaseData, ISerializationCallbackReceiver
  {
    public const string CachePath = "SpreadSheets/StarUnlocks/StarUnlocks";
    public const string DatabaseKey = "starUnlocks";

    [SerializeField] private List<UnlockStarData> _unlockList;
    private Dictionary<string, UnlockStarData> _unlockStorage;

    private string _folderPath;

    /// <summary>
    /// Looks up the key "level" + level, so level 3 reads "level3". A missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public int GetStarTarget(int level)
    {
      return _unlockStorage["level" + level].Stars;
    }

    public void LoadDataFromJson(string json)
    {
      _unlockList = JsonConvert.DeserializeObject<List<UnlockStarData>>(json);

      // Parsing the JSON text null yields null; throwing here stops the rebuild from iterating a
      // null list.
      if (_unlockList == null) throw new System.AggregateException("Can't be null.");

      OnAfterDeserialize();
    }

    public string SaveDataToJson()
    {
      return JsonConvert.SerializeObject(_unlockList);
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
      _unlockStorage = new Dictionary<string, UnlockStarData>();

      foreach (UnlockStarData data in _unlockList)
      {
        _unlockStorage[data.NameID] = data;
      }

    }
  }
}
