/*
 * Keeps style multipliers per vehicle and skin as a list that is serialized with the asset, plus a
 * dictionary keyed by enumID. The dictionary is rebuilt by OnAfterDeserialize, both after Unity
 * deserialization and after LoadDataFromJson. JSON goes in both directions through
 * VehicleStyleDataStructConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
  [CreateAssetMenu(menuName = "Data/VehicleStyle_SO")]
  public class VehicleStyle_SO : ScriptableObject, ISerializationCallbackReceiver, Script.Services.IDatabaseData
  {
    public const string CachePath = "SpreadSheets/StyleRating/StyleRating";
    public const string DatabaseKey = "vehicleStyles";
    
    [SerializeField]
    private List<VehicleStyleDataStruct> _vehicleStyleList;
    private Dictionary<Vehicles, VehicleStyleDataStruct> _vehicleStyleStorage;

    /// <summary>
    /// Returns the backing list itself as a read-only view, not a copy.
    /// </summary>
    public IReadOnlyList<VehicleStyleDataStruct> List
    {
      get => _vehicleStyleList;
    }
    
    /// <summary>
    /// Looks up the vehicle, then indexes its multipliers by skin. An unknown vehicle throws
    /// KeyNotFoundException, and a skin past the array throws IndexOutOfRangeException.
    /// </summary>
    public float GetVehicleStyleData(Vehicles type, int skin)
    {
      return _vehicleStyleStorage[type].Mulitpliers[skin];
    }
    
    public void LoadDataFromJson(string json)
    {
      _vehicleStyleList = JsonConvert.DeserializeObject<List<VehicleStyleDataStruct>>(json, new VehicleStyleDataStructConverter());
      OnAfterDeserialize();
    }

    public string SaveDataToJson()
    {
      return JsonConvert.SerializeObject(_vehicleStyleList, new VehicleStyleDataStructConverter());
    }


    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// A later entry with the same enumID replaces an earlier one.
    /// </summary>
    public void OnAfterDeserialize()
    {
      _vehicleStyleStorage = new Dictionary<Vehicles, VehicleStyleDataStruct>();

      foreach (VehicleStyleDataStruct data in _vehicleStyleList)
      {
        _vehicleStyleStorage[data.enumID] = data;
      }
    }
  }
}
