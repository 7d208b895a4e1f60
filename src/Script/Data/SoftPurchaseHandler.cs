/*
 * Keeps one persistent handler that changes the two currency balances held by DataManager and
 * announces every change. Awake keeps the first instance across scene loads and destroys any later
 * copy. While it is enabled, it listens for the garage's vehicle-bought button. Each change first
 * updates DataManager, then raises the matching static event with the new balance and broadcasts a
 * CashChangeEvent or NoteChangeEvent through the context's event shell. A vehicle purchase charges
 * the cost, marks the skin owned and notifies ChallengeHandler.
 */
using Script.Base;
using Script.Extensions;
using Script.UI.Garage;
using UnityEngine;

namespace Script.Data
{
  public class SoftPurchaseHandler : MonoBehaviour
  {
    public delegate void Currency1Increased(int newAmount);
    public delegate void Currency2Increased(int newAmount);
    public delegate void PurchaseWithCurrency1(int amountRemaining);
    public delegate void PurchaseWithCurrency2(int amountRemaining);
    
    public static event PurchaseWithCurrency1 OnPurchaseWithCurrency1;
    public static event PurchaseWithCurrency2 OnPurchaseWithCurrency2;
    public static event Currency1Increased OnCurrency1Increased;
    public static event Currency2Increased OnCurrency2Increased;

    public static SoftPurchaseHandler Instance;
    private DataManager _dataManager;

    /// <summary>
    /// Only the surviving instance sets _dataManager; duplicates are destroyed before they are
    /// used.
    /// </summary>
    void Awake()
    {
      if (Instance == null)
      {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        _dataManager = Context.Instance.Get<DataManager>();
      }
      else if (Instance != this)
        Destroy(gameObject);
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from calling a
    /// disabled or destroyed handler.
    /// </summary>
    private void OnEnable()
    {
      GarageDetailsPopUp.OnVehicleBoughtButtonPressed += vehicleBoughtButtonPressed;
      
    }
    private void OnDisable()
    {
      GarageDetailsPopUp.OnVehicleBoughtButtonPressed -= vehicleBoughtButtonPressed;
    }


    public void IncreaseCurrency1(int amount)
    {
      _dataManager.Currency1 += amount;
      OnCurrency1Increased?.Invoke(_dataManager.Currency1);
      
      CashChangeEvent cashChangeEvent = new CashChangeEvent {Amount = _dataManager.Currency1};
      SendEvent(cashChangeEvent);
    }

    /// <summary>
    /// Unlike IncreaseCurrency1, this broadcasts the NoteChangeEvent before raising the static
    /// event.
    /// </summary>
    public void IncreaseCurrency2(int amount)
    {
      _dataManager.Currency2 += amount;

      NoteChangeEvent noteChangeEvent = new NoteChangeEvent {Amount = _dataManager.Currency2};
      SendEvent(noteChangeEvent);
      
      OnCurrency2Increased?.Invoke(_dataManager.Currency2);
    }

    public bool CanAffordCurrency1(int amount)
    {
      return _dataManager.Currency1 >= amount;
    }
    
    public bool CanAffordCurrency2(int amount)
    {
      return _dataManager.Currency2 >= amount;
    }

    /// <summary>
    /// Does not check the balance itself; CanAffordCurrency1 and CanAffordCurrency2 are the
    /// separate checks. Events carry the balance after subtraction.
    /// </summary>
    public void BoughtItem(int cost, bool isCurrency1 = true)
    {
      if (isCurrency1)
      {
        _dataManager.Currency1 -= cost;
        OnPurchaseWithCurrency1?.Invoke(_dataManager.Currency1);

        CashChangeEvent cashChangeEvent = new CashChangeEvent {Amount = _dataManager.Currency1};
        SendEvent(cashChangeEvent);
      }
      else
      {
        _dataManager.Currency2 -= cost;
        OnPurchaseWithCurrency2?.Invoke(_dataManager.Currency2);
        
        NoteChangeEvent noteChangeEvent = new NoteChangeEvent {Amount = _dataManager.Currency2};
        SendEvent(noteChangeEvent);
      }
    }

    /// <summary>
    /// Charges the price first, then records ownership, which also unlocks the skin, then notifies
    /// the challenge system.
    /// </summary>
    public void vehicleBoughtButtonPressed(Vehicles vehicle, int skin, int cost, bool isCurrency1)
    {
      BoughtItem(cost, isCurrency1);
      _dataManager.OwnedVehicles.BuyVehicle(vehicle, skin);
      //Challenge trigger
      ChallengeHandler.Instance.VehicleBought();
    }

    private void SendEvent<T>(T eventSender) where T : EventSender
    {
      Context.Instance.EventShell.Broadcast<T>(eventSender);
    }
  }

  public class CashChangeEvent : EventSender
  {
    public int Amount;
  }
  
  public class NoteChangeEvent : EventSender
  {
    public int Amount;
  }
}
