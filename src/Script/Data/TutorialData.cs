/*
 * Holds tutorial and first-time flags, each backed by a PlayerPrefs key so it lasts between
 * sessions. Every backing field reads its stored value once, when the object is constructed. Every
 * setter updates the field and writes the same key at once. Getters return only the cached field,
 * so a PlayerPrefs change made elsewhere after construction is not seen. HasPlayed and TNTIsUsed
 * are plain fields with no storage.
 */
using UnityEngine;

namespace Script.Data
{
  public class TutorialData
  {
    public bool HasPlayed;
    internal bool TNTIsUsed;

    /// <summary>
    /// Each key string must match the one used in its setter. Changing only one of them makes the
    /// value load from a different key than it saves to.
    /// </summary>
    private bool _multiplayerSearchSeen = PlayerPrefsUtility.GetBool("_multiplayerSearchSeen", false);
    /// <summary>
    /// This flag and the next default to true when no key is stored; the other bool flags default
    /// to false.
    /// </summary>
    private bool _firstWinMultiplayer = PlayerPrefsUtility.GetBool("_firstWinMultiplayer", true);
    private bool _firstLooseMultiplayer = PlayerPrefsUtility.GetBool("_firstLooseMultiplayer", true);
    private bool _vehicleDetailsSeen = PlayerPrefsUtility.GetBool("_vehicleDetailsSeen", false);
    private bool _vehicleWindowSwitched = PlayerPrefsUtility.GetBool("_vehicleWindowSwitched", false);
    private bool _vehickleSwitched = PlayerPrefsUtility.GetBool("_vehickleSwitched", false);
    private bool _vehicleBought = PlayerPrefsUtility.GetBool("_vehicleBought", false);
    private bool _vehicleCannotBought = PlayerPrefsUtility.GetBool("_vehicleCannotBought", false);
    private bool _nitroIsUsed = PlayerPrefsUtility.GetBool("_nitroIsUsed",false);
    /// <summary>
    /// PlayerPrefs.GetInt without a default returns 0 for a missing key, so both progress counters
    /// start at 0.
    /// </summary>
    private int _shopTutorialProgress = PlayerPrefs.GetInt("_shopTutorialProgress");
    private int _garageTutorialProgress = PlayerPrefs.GetInt("_garageTutorialProgress");

    public bool MultiplayerSearchSeen
    {
      get => _multiplayerSearchSeen;
      // The setters do not call PlayerPrefs.Save, so the value reaches disk only when Unity next
      // saves preferences.
      set
      {
        _multiplayerSearchSeen = value;
        PlayerPrefsUtility.SetBool("_multiplayerSearchSeen", value);
      }
    }
    
    public bool FirstWinMultiplayer
    {
      get => _firstWinMultiplayer;
      set
      {
        _firstWinMultiplayer = value;
        PlayerPrefsUtility.SetBool("_firstWinMultiplayer", value);
      }
    }

    public bool FirstLooseMultiplayer
    {
      get => _firstLooseMultiplayer;
      set
      {
        _firstLooseMultiplayer = value;
        PlayerPrefsUtility.SetBool("_firstLooseMultiplayer", value);
      }
    }
    public bool VehicleDetailsSeen
    {
      get => _vehicleDetailsSeen;
      set
      {
        _vehicleDetailsSeen = value;
        PlayerPrefsUtility.SetBool("_vehicleDetailsSeen", value);
      }
    }

    public bool VehicleWindowSwitched
    {
      get => _vehicleWindowSwitched;
      set
      {
        _vehicleWindowSwitched = value;
        PlayerPrefsUtility.SetBool("_vehicleWindowSwitched", value);
      }
    }

    /// <summary>
    /// The property name and key keep this spelling; renaming the key string would lose saved
    /// values.
    /// </summary>
    public bool VehickleSwitched
    {
      get => _vehickleSwitched;
      set
      {
        _vehickleSwitched = value;
        PlayerPrefsUtility.SetBool("_vehickleSwitched", value);
      }
    }
    
    public bool VehicleBought
    {
      get => _vehicleBought;
      set
      {
        _vehicleBought = value;
        PlayerPrefsUtility.SetBool("_vehicleBought", value);
      }
    }

    public bool VehicleCannotBought
    {
      get => _vehicleCannotBought;
      set
      {
        _vehicleCannotBought = value;
        PlayerPrefsUtility.SetBool("_vehicleCannotBought", value);
      }
    }

    public bool NitroIsUsed
    {
      get => _nitroIsUsed;
      set
      {
        _nitroIsUsed = value;
        PlayerPrefsUtility.SetBool("_nitroIsUsed", value);
      }
    }

    /// <summary>
    /// Stored with PlayerPrefs.SetInt directly, not through PlayerPrefsUtility as the bool flags
    /// are.
    /// </summary>
    public int ShopTutorialProgress
    {
      get => _shopTutorialProgress;
      set
      {
        _shopTutorialProgress = value;
        PlayerPrefs.SetInt("_shopTutorialProgress", value);
      }
    }
    
    public int GarageTutorialProgress
    {
      get => _garageTutorialProgress;
      set
      {
        _garageTutorialProgress = value;
        PlayerPrefs.SetInt("_garageTutorialProgress", value);
      }
    }
  }
}
