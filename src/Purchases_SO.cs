/*
 * Keeps purchase rows as a Unity-serialized list plus a dictionary keyed by string NameID, which
 * OnAfterDeserialize rebuilds after each asset load. The getters read only the dictionary, while
 * SaveDataToJson writes the list, so the two agree only while the list is left unchanged after the
 * rebuild.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;


[CreateAssetMenu(menuName = "Data/Purchases_SO")]
public class Purchases_SO : ScriptableObject, ISerializationCallbackReceiver, IDatabaseData
{
    public const string CachePath = "SpreadSheets/PurchaseData/PurchaseData";
    public const string DatabaseKey = "purchaseData";
    
    [SerializeField] private List<PurchaseDataStruct> _purchaseList;
    private Dictionary<string, PurchaseDataStruct> _purchaseStructStorage;
    
    public IReadOnlyList<PurchaseDataStruct> List => _purchaseList;

    // PUBLIC INTERFACE
    public PurchaseDataStruct GetPurchaseData(string id)
    {
        // Throws KeyNotFoundException for an unknown id.
        return _purchaseStructStorage[id];
    }
    public PurchaseDataStruct[] GetAllPurchaseData()
    {
        var purchaseDataStruct = new PurchaseDataStruct[_purchaseStructStorage.Count];
        var idx = 0;
        foreach (var item in _purchaseStructStorage)
        {
            purchaseDataStruct[idx++] = item.Value;
        }
        return purchaseDataStruct;
    }

    // DATA DE-/SERIALIZATION
    public void OnBeforeSerialize()
    {
        // empty
    }

    public void OnAfterDeserialize()
    {
        _purchaseStructStorage = new Dictionary<string, PurchaseDataStruct>();
        foreach (var item in _purchaseList)
        {
            // A repeated NameID makes Add throw ArgumentException partway through the rebuild.
            _purchaseStructStorage.Add(item.NameID, item);
        }
    }
    

    public void LoadDataFromJson(string json)
    {
    }
    
    public string SaveDataToJson()
    {
        // Serializes the list, not the dictionary.
        return JsonConvert.SerializeObject(_purchaseList);
    }

}
