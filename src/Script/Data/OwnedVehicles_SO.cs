/*
 * Tracks owned, unlocked and driven state for each vehicle as four-slot bool arrays indexed by
 * skin, in a dictionary keyed by the vehicle enum. Create (a fresh profile from the vehicle
 * catalogue) or Load (from a save struct) must run first, because every other method reads the
 * dictionary. Queries and mutators go through GetOrDefault, which adds an all-false entry for an
 * unknown vehicle, so even a read can grow the storage. Each mutator fetches the entry, edits one
 * array slot and stores the entry back under the same key. Save then collects the values into an
 * array.
 */
using System.Collections.Generic;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
  public class OwnedVehicles_SO : ScriptableObject
  {
    private Dictionary<Vehicles, VehicleOwnedDataStruct> _vehicleOwned_Storage;
    private string _folderPath;

    public static OwnedVehicles_SO CreateInstance()
    {
      return CreateInstance<OwnedVehicles_SO>();
    }

    public VehicleOwnedSaveDataStruct Save()
    {
      List<VehicleOwnedDataStruct> list = new List<VehicleOwnedDataStruct>();

      foreach (KeyValuePair<Vehicles, VehicleOwnedDataStruct> data in _vehicleOwned_Storage)
      {
        list.Add(data.Value);
      }

      return new VehicleOwnedSaveDataStruct() { SaveArray = list.ToArray() };
    }

    /// <summary>
    /// currentSkin must be 0 to 3. A vehicle that is not yet stored gets an all-false entry, so the
    /// result for it is false.
    /// </summary>
    public bool IsUnlocked(Vehicles vehicle, int currentSkin)
    {
      return GetOrDefault(vehicle).Unlocked[currentSkin];
    }

    public bool IsOwned(Vehicles vehicle, int currentSkin)
    {
      return GetOrDefault(vehicle).Owned[currentSkin];
    }

    /// <summary>
    /// Reports whether the skin had been driven, then marks it as driven. The first call for a skin
    /// returns false and every later call returns true.
    /// </summary>
    public bool DrivenBefore(Vehicles vehicle, int currentSkin)
    {
      var data = GetOrDefault(vehicle);
      var result = false;

      if (data.Driven != null)
      {
        result = data.Driven[currentSkin];
      }
      else
      {
        // Entries that come from a save can lack a Driven array, so one is created here before the
        // skin is marked.
        data.Driven = new bool[4];
      }

      data.Driven[currentSkin] = true;

      // Stores the entry again so that a newly created Driven array is kept.
      _vehicleOwned_Storage[vehicle] = data;

      return result;
    }

    public void UnlockVehicle(Vehicles vehicle, int currentSkin)
    {
      VehicleOwnedDataStruct owned = GetOrDefault(vehicle);
      owned.Unlocked[currentSkin] = true;
      _vehicleOwned_Storage[vehicle] = owned;
    }

    public void LockVehicle(Vehicles vehicle, int currentSkin)
    {
      VehicleOwnedDataStruct owned = GetOrDefault(vehicle);
      owned.Unlocked[currentSkin] = false;
      _vehicleOwned_Storage[vehicle] = owned;
    }

    /// <summary>
    /// Buying marks the skin both owned and unlocked, so a bought skin always counts in
    /// UnlockedCount.
    /// </summary>
    public void BuyVehicle(Vehicles vehicle, int currentSkin)
    {
      VehicleOwnedDataStruct owned = GetOrDefault(vehicle);
      owned.Owned[currentSkin] = true;
      owned.Unlocked[currentSkin] = true;
      _vehicleOwned_Storage[vehicle] = owned;
    }

    /// <summary>
    /// Replaces all storage with the save's entries. Dictionary.Add throws if two saved entries
    /// share an enumID.
    /// </summary>
    public void Load(VehicleOwnedSaveDataStruct save)
    {
      VehicleOwnedDataStruct[] saveArray = save.SaveArray;
      _vehicleOwned_Storage = new Dictionary<Vehicles, VehicleOwnedDataStruct>();

      foreach (VehicleOwnedDataStruct data in saveArray)
      {
        _vehicleOwned_Storage.Add(data.enumID, data);
      }

      // This runs on every load, so skin 1 of this vehicle is unlocked whatever the save holds.
      UnlockVehicle(Vehicles.Rodge_Larger, 1);
    }

    /// <summary>
    /// Builds one all-false entry for each catalogue vehicle and grants the starting vehicles skin
    /// 0. When UnlockAllCars is set, every vehicle gets all four skins owned and unlocked. Add
    /// throws if the catalogue repeats an enumID.
    /// </summary>
    public void Create()
    {
      VehicleDataStruct[] allVehicleData = DataManager.Data.VehiclesData.GetAllVehicleData();
      int allVehicleCount = allVehicleData.Length;
      var list = new List<VehicleOwnedDataStruct>(allVehicleCount);

      _vehicleOwned_Storage = new Dictionary<Vehicles, VehicleOwnedDataStruct>();

      bool unlockAll = DataManager.Data.UnlockAllCars;

      for (int i = 0; i != allVehicleCount; ++i)
      {
        VehicleDataStruct dat = allVehicleData[i];
        VehicleOwnedDataStruct owned = new VehicleOwnedDataStruct()
        {
          NameID = dat.NameID,
          enumID = dat.enumID,
          Owned = new bool[4],
          Unlocked = new bool[4],
          Driven = new bool[4],
        };

        if (owned.enumID == Vehicles.BWN_3M)
        {
          owned.Owned[0] = true;
          owned.Unlocked[0] = true;
        }
        else if (owned.enumID == Vehicles.Rodge_Larger)
        {
          owned.Owned[0] = true;
          owned.Unlocked[0] = true;
        }

        if (unlockAll)
        {
          owned.Owned[0] = true;
          owned.Owned[1] = true;
          owned.Owned[2] = true;
          owned.Owned[3] = true;

          owned.Unlocked[0] = true;
          owned.Unlocked[1] = true;
          owned.Unlocked[2] = true;
          owned.Unlocked[3] = true;
        }


        _vehicleOwned_Storage.Add(owned.enumID, owned);
        list.Add(owned);
      }
    }

    /// <summary>
    /// Stores the new entry in the dictionary and returns it, so a later lookup finds the same
    /// arrays.
    /// </summary>
    private VehicleOwnedDataStruct AddNewVehicle(Vehicles vehicle)
    {
      VehicleDataStruct dat = DataManager.Data.VehiclesData.GetVehicleData(vehicle);
      VehicleOwnedDataStruct owned = _vehicleOwned_Storage[vehicle] = new VehicleOwnedDataStruct()
      {
        NameID = dat.NameID,
        enumID = dat.enumID,
        Owned = new bool[4],
        Unlocked = new bool[4],
        Driven = new bool[4],
      };

      return owned;
    }
    private VehicleOwnedDataStruct GetOrDefault(Vehicles vehicle)
    {
      if (!_vehicleOwned_Storage.ContainsKey(vehicle))
      {
        return AddNewVehicle(vehicle);
      }

      return _vehicleOwned_Storage[vehicle];

    }

    /// <summary>
    /// Counts unlocked skins, not vehicles. For example, one vehicle with skins 0 and 2 unlocked
    /// and another with skin 0 unlocked gives 3.
    /// </summary>
    public int UnlockedCount()
    {
      int count = 0;
      int l, i;
      bool[] unlockedBool;

      foreach (VehicleOwnedDataStruct dataStruct in _vehicleOwned_Storage.Values)
      {
        unlockedBool = dataStruct.Unlocked;
        i = -1;
        l = unlockedBool.Length;
        while (++i != l)
          if (unlockedBool[i])
            count++;
      }

      return count;
    }
  }
}
