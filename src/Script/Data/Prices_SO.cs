/*
 * Holds the price table as a PriceData array that is serialized with the asset and can be loaded
 * from or written to JSON through PriceTypeConverter. Each getter scans the whole array and
 * returns a new array holding only one category. Notes and Coins keep storage order, Boost is
 * sorted by ascending Type, and Arena by descending Type. An empty category returns an empty
 * array.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;

namespace Script.Data
{
  [CreateAssetMenu(menuName = "Data/Prices_SO")]
  public class Prices_SO : ScriptableObject, Script.Services.IDatabaseData
  {
    public const string CachePath = "SpreadSheets/Prices/Prices";
    public const string DatabaseKey = "prices";

    public enum PriceType
    {
      None = 0,
      Notes = 1,
      Coins = 2,
      Boost = 3,
      Arena = 4
    }

    /// <summary>
    /// Filled either in the inspector or by LoadDataFromJson; every getter reads it without a null
    /// check.
    /// </summary>
    [SerializeField] private PriceData[] _storage;

    public PriceData[] GetNotes()
    {
      var list = new List<PriceData>();

      for (int i = 0, max = _storage.Length; i != max; i++)
      {
        PriceData dat = _storage[i];

        if (dat.Category == PriceType.Notes)
          list.Add(dat);
      }
      return list.ToArray();
    }
    public PriceData[] GetCoins()
    {
      var list = new List<PriceData>();

      for (int i = 0, max = _storage.Length; i != max; i++)
      {
        PriceData dat = _storage[i];

        if (dat.Category == PriceType.Coins)
          list.Add(dat);
      }
      return list.ToArray();
    }

    public PriceData[] GetBoost()
    {
      var list = new List<PriceData>();

      for (int i = 0, max = _storage.Length; i != max; i++)
      {
        PriceData dat = _storage[i];

        if (dat.Category == PriceType.Boost)
          list.Add(dat);
      }

      // List.Sort is not stable, so entries with equal Type can come out in any relative order.
      list.Sort((e, e2) => e.Type.CompareTo(e2.Type));
      return list.ToArray();
    }
    public PriceData[] GetArena()
    {
      var list = new List<PriceData>();

      for (int i = 0, max = _storage.Length; i != max; i++)
      {
        PriceData dat = _storage[i];

        if (dat.Category == PriceType.Arena)
          list.Add(dat);
      }

      list.Sort((e, e2) => e.Type.CompareTo(e2.Type));
      // Reversing the ascending sort gives descending order; for example, Types 1, 3, 2 come out
      // as 3, 2, 1.
      list.Reverse();

      return list.ToArray();
    }


    /// <summary>
    /// Replaces the whole table with the parsed array; the same converter is used by
    /// SaveDataToJson.
    /// </summary>
    public void LoadDataFromJson(string json)
    {
      _storage = JsonConvert.DeserializeObject<PriceData[]>(json, new[] { new PriceTypeConverter() });
    }

    public string SaveDataToJson()
    {
      return JsonConvert.SerializeObject(_storage, new PriceTypeConverter());
    }
  }
}
