/*
 * Holds bonus score entries keyed by DisplayText. Entries come from JSON or from Unity
 * serialization, and single entries can be overridden at runtime. LoadDataFromJson remembers the
 * JSON it was given, so Reset can rebuild both the list and the lookup from it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
    [CreateAssetMenu(menuName = "Data/BonusScores_SO")]
    public class BonusScores_SO : ScriptableObject, ISerializationCallbackReceiver, IDatabaseData
    {
        public const string CachePath = "SpreadSheets/BonusScores/BonusScores";
        public const string DatabaseKey = "bonusScores";

        [SerializeField] private List<BonusDataStruct> _lookupList;

        private Dictionary<string, BonusDataStruct> _lookup;

        private string _originalJson;

        public BonusDataStruct GetBonusDataStruct(string name)
        {
            return _lookup[name];
        }

        public void SetBonusDataStruct(string key, BonusDataStruct structRef)
        {
            // Changes only the dictionary; _lookupList, and so SaveDataToJson, still hold the
            // loaded values.
            _lookup[key] = structRef;
        }

        public void Reset()
        {
            // If no JSON was loaded yet, the current list is serialized and loaded back, which
            // still discards overrides made through SetBonusDataStruct.
            LoadDataFromJson(_originalJson ?? SaveDataToJson());
        }
        
        #region Implementation of IDatabaseData

        public void LoadDataFromJson(string json)
        {
            _originalJson = json;
            _lookupList = JsonConvert.DeserializeObject<List<BonusDataStruct>>(json);
            OnAfterDeserialize();
        }

        public string SaveDataToJson()
        {
            return JsonConvert.SerializeObject(_lookupList);
        }

        #endregion

        #region Implementation of ISerializationCallbackReceiver

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            _lookup = new Dictionary<string, BonusDataStruct>();
            foreach (var bonusData in _lookupList)
            {
                // Keyed by DisplayText; a duplicate DisplayText keeps the later entry.
                _lookup[bonusData.DisplayText] = bonusData;
            }
        }

        #endregion
    }
}
