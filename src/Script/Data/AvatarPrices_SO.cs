/*
 * Stores avatar prices as a serialized list and derives a dictionary keyed by NameID for lookups.
 * The dictionary is rebuilt whenever Unity deserializes the asset or JSON is loaded through
 * Newtonsoft.Json. The two constants give callers a resource path and a database key. An editor
 * default fills thirty placeholder entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace Script.Data
{
    [CreateAssetMenu(menuName = "Data/AvatarPrices_SO")]
    public class AvatarPrices_SO : ScriptableObject, ISerializationCallbackReceiver, IDatabaseData
    {
        public const string CachePath = "SpreadSheets/AvatarPrices/AvatarPrices";
        public const string DatabaseKey = "avatarPrices";
        
        /// <summary>
        /// This list is the serialized data; _avatarCostStorage is derived from it and must be
        /// rebuilt after the list changes.
        /// </summary>
        [SerializeField] private List<AvatarCostDataStruct> _avatarCostList;
        public IReadOnlyList<AvatarCostDataStruct> CostList => _avatarCostList;
        
        private Dictionary<string, AvatarCostDataStruct> _avatarCostStorage;

        public AvatarCostDataStruct GetAvatarCostData(string NameID) {
            // Throws KeyNotFoundException for an unknown NameID.
            return _avatarCostStorage[NameID];
        }

        #region Implementation of ISerializationCallbackReceiver

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            _avatarCostStorage = new Dictionary<string, AvatarCostDataStruct>();
            foreach (var avatarCostData in _avatarCostList)
            {
                // Indexer assignment instead of Add, so a duplicate NameID keeps the later entry
                // instead of throwing.
                _avatarCostStorage[avatarCostData.NameID] = avatarCostData;
            }
        }
        #endregion
        
        #region Implementation of IDatabaseData

        public void LoadDataFromJson(string json)
        {
            _avatarCostList = JsonConvert.DeserializeObject<List<AvatarCostDataStruct>>(json);
            
            // Rebuilds the lookup so GetAvatarCostData sees the newly loaded list.
            OnAfterDeserialize();
        }

        public string SaveDataToJson()
        {
            return JsonConvert.SerializeObject(_avatarCostList);
        }

        public void SetDefaultFromEditor()
        {
            _avatarCostList = new List<AvatarCostDataStruct>();

            // i runs from 1 to 30, giving AVATAR1 through AVATAR30, each with a SkinID equal to
            // its suffix and Cost1 of 100.
            for (int i = 1; i < 31; i++)
            {
                _avatarCostList.Add(new AvatarCostDataStruct()
                {
                    Cost1 = 100,
                    Cost2 = 0,
                    NameID = $"AVATAR{i}",
                    SkinID = i
                });
            }
        }

        #endregion
    }
}
