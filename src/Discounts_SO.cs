/*
 * Holds discount rows as a Unity-serialized list and mirrors them into a dictionary keyed by
 * NameID for lookup. Unity cannot serialize the dictionary, so OnAfterDeserialize rebuilds it
 * after each asset load. LoadDataFromJson calls it after replacing the list, and SaveDataToJson
 * writes the list back out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;


[CreateAssetMenu(menuName = "Data/Discounts_SO")]
public class Discounts_SO : ScriptableObject, ISerializationCallbackReceiver, IDatabaseData
{
    public const string CachePath = "SpreadSheets/DiscountData/DiscountData";
    public const string DatabaseKey = "discountData";
    
    [SerializeField] private List<DiscountDataStruct> _discountList;
    private Dictionary<int, DiscountDataStruct> _discountStructStorage;
    public IReadOnlyList<DiscountDataStruct> List => _discountList;
    
    public DiscountDataStruct GetDiscountData(int type)
    {
        // Throws KeyNotFoundException when no row has this NameID.
        return _discountStructStorage[type];
    }
    public DiscountDataStruct[] GetAllDiscoutData()
    {
        // Order follows dictionary enumeration, not the list.
        var discoutDataStructs = new DiscountDataStruct[_discountStructStorage.Count];
        var idx = 0;
        foreach (var item in _discountStructStorage)
        {
            discoutDataStructs[idx++] = item.Value;
        }
        return discoutDataStructs;
    }


    public void LoadDataFromJson(string json)
    {
        _discountList = JsonConvert.DeserializeObject<List<DiscountDataStruct>>(json);
        OnAfterDeserialize();
    }
    
    // DATA DE-/SERIALIZATION
    public void OnAfterDeserialize()
    {
        _discountStructStorage = new Dictionary<int, DiscountDataStruct>();
        foreach (var item in _discountList)
        {
            // Add throws ArgumentException on a repeated NameID, leaving the dictionary half
            // built.
            _discountStructStorage.Add(item.NameID, item);
        }
    }

    public void OnBeforeSerialize()
    {
        // empty
    }
    
    public string SaveDataToJson()
    {
        return JsonConvert.SerializeObject(_discountList);
    }

}
