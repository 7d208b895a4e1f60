/*
 * Keeps timed banners in a Unity asset, loads them from or saves them to JSON, and finds the first
 * banner whose start-to-end window holds the current UTC time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Script.Services;
using UnityEngine;
using Utils;

[CreateAssetMenu(menuName = "Data/BannerTime_SO")]
public class BannerTime_SO : ScriptableObject, ISerializationCallbackReceiver, IDatabaseData
{
    public const string CachePath = "SpreadSheets/BannerTimeData/BannerTimeData";
    public const string DatabaseKey = "bannerTimeData";
    
    [SerializeField] private List<BannerTimeDataStruct> _bannerTimeList;

    public IReadOnlyList<BannerTimeDataStruct> List => _bannerTimeList;
    

    #region Methods

    
    
    public bool CurrentBanner(out BannerTimeDataStruct bannerTime)
    {
        var found = false;
        // Find stops on the first match, so found ends true only then; with no match or an empty
        // list it is false and bannerTime is default. Bounds are exclusive.
        bannerTime = _bannerTimeList.Find(pd => found = Constants.Date1970.AddSeconds(pd.StartDate) < DateTime.UtcNow 
                                                       && Constants.Date1970.AddSeconds(pd.EndDate) > DateTime.UtcNow);
        return found;
    }

    public void LoadDataFromJson(string json)
    {
        _bannerTimeList = JsonConvert.DeserializeObject<List<BannerTimeDataStruct>>(json);
        // Runs the deserialize hook after a JSON load too.
        OnAfterDeserialize();
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }

    public string SaveDataToJson() => JsonConvert.SerializeObject(_bannerTimeList);

    #endregion
}
