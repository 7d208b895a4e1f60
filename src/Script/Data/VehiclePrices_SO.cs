/*
 * Keeps cost data per vehicle as a list that is serialized with the asset, plus a dictionary keyed
 * by enumID. The dictionary is rebuilt by OnAfterDeserialize, both after Unity deserialization and
 * after LoadDataFromJson. JSON goes in both directions through VehicleCostDataStructConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
  [CreateAssetMenu(menuName = "Data/VehiclePrices_SO")]
  public class VehiclePrices_SO : ScriptableObject, ISerializationCallbackReceiver , Script.Services.IDatabaseData
  {
    public const string CachePath = "SpreadSheets/VariantCosts/VariantCosts";
    public const string DatabaseKey = "vehiclePrices";

    [SerializeField] private List<VehicleCostDataStruct> _vehicleCostList;
    private Dictionary<Vehicles, VehicleCostDataStruct> _vehicleCostStorage;

    /// <summary>
    /// Throws KeyNotFoundException for a vehicle that has no cost entry.
    /// </summary>
    public VehicleCostDataStruct GetVehicleCostData(Vehicles type)
    {
      return _vehicleCostStorage[type];
    }

    public void LoadDataFromJson(string json)
    {
      _vehicleCostList = JsonConvert.DeserializeObject<List<VehicleCostDataStruct>>(json, new VehicleCostDataStructConverter());
      OnAfterDeserialize();
    }

    public string SaveDataToJson()
    {
      return JsonConvert.SerializeObject(_vehicleCostList, new VehicleCostDataStructConverter());
    }

    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// The dictionary is rebuilt from scratch each time, and a later entry with the same enumID
    /// replaces an earlier one.
    /// </summary>
    public void OnAfterDeserialize()
    {
      _vehicleCostStorage = new Dictionary<Vehicles, VehicleCostDataStruct>();

      foreach (VehicleCostDataStruct data in _vehicleCostList)
      {
        _vehicleCostStorage[data.enumID] = data;
      }
    }

  }
}
