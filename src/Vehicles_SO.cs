/*
 * Stores vehicle rows as a Unity-serialized list and a dictionary keyed by the Vehicles enum for
 * lookup. OnAfterDeserialize rebuilds the dictionary after asset load and after LoadDataFromJson.
 * ResetSortingOrder must run after that rebuild, because it writes into the dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;


[CreateAssetMenu(menuName = "Data/Vehicles_SO")]
public class Vehicles_SO : ScriptableObject, ISerializationCallbackReceiver, IDatabaseData
{
    public const string CachePath = "SpreadSheets/VehicleData/VehicleData";
    public const string DatabaseKey = "vehicleData";
    
    [SerializeField] private List<VehicleDataStruct> _vehicleList;
    private Dictionary<Vehicles, VehicleDataStruct> _vehicleStructStorage;
    
    public IReadOnlyList<VehicleDataStruct> List => _vehicleList;
    
    public VehicleDataStruct GetVehicleData(Vehicles type)
    {
        // Throws KeyNotFoundException for a vehicle absent from the list.
        return _vehicleStructStorage[type];
    }
    public VehicleDataStruct[] GetAllVehicleData()
    {
        var vehicleDataStructs = new VehicleDataStruct[_vehicleStructStorage.Count];
        var idx = 0;
        foreach (var item in _vehicleStructStorage)
        {
            vehicleDataStructs[idx++] = item.Value;
        }
        return vehicleDataStructs;
    }


    public void LoadDataFromJson(string json)
    {
        _vehicleList = JsonConvert.DeserializeObject<List<VehicleDataStruct>>(json);
        OnAfterDeserialize();
    }

    public string SaveDataToJson()
    {
        return JsonConvert.SerializeObject(_vehicleList);
    }


    // DATA DE-/SERIALIZATION
    public void OnBeforeSerialize()
    {
        // empty
    }

    public void OnAfterDeserialize()
    {
        _vehicleStructStorage = new Dictionary<Vehicles, VehicleDataStruct>();
        foreach (var item in _vehicleList)
        {
            // The indexer overwrites, so when two rows share an enumID the later one wins instead
            // of throwing.
            _vehicleStructStorage[item.enumID] = item;
        }
    }


    public void ResetSortingOrder()
    {
        for (var i = 0; i < _vehicleList.Count; i += 1)
        {
            var data = _vehicleList[i];
            // Each row's SortingOrder becomes its list index, so the third row gets 2. The updated
            // value is written back to both the list and the dictionary.
            data.SortingOrder = i;
            _vehicleList[i] = data;
            _vehicleStructStorage[data.enumID] = data;
        }
    }

}
