/*
 * Drives one vehicle skin button in the garage. Init sets up sprites, price and lock state from
 * DataManager and DiscountManager, and draws it in one of three ways: owned (full image, no
 * price), unlocked (half-faded image with price) or locked (outline only). A click either shakes
 * the rank lock, punches the icon when the skin is locked, or raises the static event that opens
 * the details pop-up. Buttons that are not owned re-run SetPrice whenever discounts change, until
 * they are destroyed.
 */
using System;
using Script.Base;
using Script.Services;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Garage
{
    public class GarageVehicleButton : MonoBehaviour
    {
        public Vehicles Vehicle;
        public int CurrentSkin;
        public bool IsUnlocked;
        public bool IsOwned;
        /// <summary>
        /// True when this button matches the vehicle and skin stored as current in
        /// DataManager.Data.
        /// </summary>
        public bool IsChoosenCar
        {
            get
            {
                return Vehicle == DataManager.Data.CurrentVehicle && CurrentSkin == DataManager.Data.CurrentSkin;
            }
        }
        public Button ButtonOutline;
        public Button ButtonImage;
        public GameObject CoinType1;
        private TextMeshProUGUI _coinType1Cost;
        public GameObject CoinType2;
        private TextMeshProUGUI _coinType2Cost;

        public Image LockImage;
        public TextMeshProUGUI LockLevelLabel;
        [SerializeField] private CarDiscountLabel _discountLabel;

        public delegate void VehicleIcondButtonPressed(Vehicles vehicle, int skin, GarageVehicleButton buttonRef);
        public static event VehicleIcondButtonPressed OnVehicleIcondButtonPressed;

        private VehicleIcon _vehicleIcon;
        private DiscountManager _discountManager;
        private DataManager _dataManager;

        private bool _lockShaking;
        private bool _canPlayBlockedAnim = true;


        // Set up
        void Start()
        {
        }

        /// <summary>
        /// Owned buttons return early, so only buttons that are not owned subscribe to discount
        /// changes.
        /// </summary>
        public void Init(GarageSpriteReferences garageSpriteReferences, Vehicles vehicle, int skinOffset)
        {
            _vehicleIcon = GetComponent<VehicleIcon>();

            Vehicle = vehicle;
            CurrentSkin = skinOffset;
            _discountManager = Context.Instance.Get<DiscountManager>();
            _dataManager = Context.Instance.Get<DataManager>();

            Sprite vehicleImage = garageSpriteReferences.GetVehicleImage(Vehicle, CurrentSkin);
            Sprite outline = garageSpriteReferences.GetOutline(Vehicle, CurrentSkin);
            _coinType1Cost = CoinType1.GetComponentInChildren<TextMeshProUGUI>();
            _coinType2Cost = CoinType2.GetComponentInChildren<TextMeshProUGUI>();

            _vehicleIcon.Init(vehicleImage, outline);

            // Read before SetPrice so the owned path has a value; it is read again after SetPrice,
            // because CheckLock inside SetPrice can unlock the skin.
            IsUnlocked = _dataManager.OwnedVehicles.IsUnlocked(Vehicle, CurrentSkin); // getting this from data manager
            IsOwned = _dataManager.OwnedVehicles.IsOwned(Vehicle, CurrentSkin);

            if (IsOwned)
            {
                _vehicleIcon.Outline.enabled = false;
                _vehicleIcon.ShaderOutline.enabled = false;
                ButtonOutline.enabled = false;
                CoinType1.SetActive(false);
                CoinType2.SetActive(false);
                _discountLabel.gameObject.SetActive(false);
                return;
            }
            else
            {
                SetPrice();
                IsUnlocked = _dataManager.OwnedVehicles.IsUnlocked(Vehicle, CurrentSkin);
                if (IsUnlocked)
                {
                    _vehicleIcon.Outline.enabled = false;
                    _vehicleIcon.ShaderOutline.enabled = false;
                    ButtonOutline.enabled = false;
                    // A zero-length fade sets the image to half alpha at once.
                    _vehicleIcon.Vehicle.DOFade(0.5f, 0f);
                }
                else
                {
                    // A locked skin hides its image and shows only the outline.
                    _vehicleIcon.Vehicle.enabled = false;
                    ButtonImage.enabled = false;
                }
            }

            _discountManager.OnDiscountChanges += SetPrice;
        }

        public void VehiclePurchased()
        {
            IsOwned = true;
            // Sets alpha back to full at once after the half fade used for unlocked, unbought
            // skins.
            _vehicleIcon.Vehicle.DOFade(1f, 0f);
            _vehicleIcon.Outline.enabled = false;
            _vehicleIcon.ShaderOutline.enabled = false;
            ButtonOutline.enabled = false;
            CoinType1.SetActive(false);
            CoinType2.SetActive(false);

            _discountLabel.OnCarBought();
        }

        public void OnClick()
        {
            // An unlocked skin can still show the lock image when the player's rank is too low;
            // then the lock shakes instead of opening the pop-up.
            if (IsUnlocked)
            {
                //check if locked image on vehcile is on
                if (LockImage.isActiveAndEnabled)
                {
                    //if on check a pulse animation is not playing and if so play it
                    if (!_lockShaking)
                    {
                        // _lockShaking is set after the tween starts and cleared when the 1.5
                        // second tween ends, so repeated taps do not stack shakes.
                        LockImage.GetComponent<RectTransform>().DOPunchRotation(15f * Vector3.forward, 1.5f).
                            OnComplete(() => { _lockShaking = false; });
                        _lockShaking = true;
                    }
                }
                else
                {
                    OnVehicleIcondButtonPressed?.Invoke(Vehicle, CurrentSkin, this);
                }
            }
            else
            {
                // Locked skins get a 0.2 punch on the icon; _canPlayBlockedAnim keeps a second tap
                // from starting another punch until the first one ends.
                if (!_canPlayBlockedAnim) return;

                float size = 0.2f;
                _canPlayBlockedAnim = false;
                _vehicleIcon.transform.DOPunchScale(new Vector3(size, size, size), 0.5f, 4, 0.3f).OnComplete(() =>
                {
                    _canPlayBlockedAnim = true;
                });
            }
        }

        public void SetPrice()
        {
            VehicleCostDataStruct data = _dataManager.VehiclesPricesData.GetVehicleCostData(Vehicle);

            int cost1 = data.Cost1[CurrentSkin];
            int cost2 = data.Cost2[CurrentSkin];
            // The currency is chosen from the cost before any discount: a positive Cost1 shows
            // coin type 1, otherwise coin type 2.
            bool isCost1 = cost1 > 0;

            // The rank check only runs when the level table has an entry for this skin.
            if (data.LvlToUnlock != null && data.LvlToUnlock.Length > CurrentSkin)
            {
                CheckLock(data.LvlToUnlock[CurrentSkin]);
            }

            if (LockImage.isActiveAndEnabled)
                LockLevelLabel.text = data.LvlToUnlock[CurrentSkin].ToString();
            

            CarDiscount enumCarDiscountValue;
            // TryParse's result is ignored; if the country string does not parse, the enum's
            // default value is used.
            Enum.TryParse(_dataManager.VehiclesData.GetVehicleData(Vehicle).CountryOfOrigin, out enumCarDiscountValue);
            _discountLabel.Init(enumCarDiscountValue);

            float discountValue;
            if (_discountManager.GetCarDiscount(enumCarDiscountValue, out discountValue))
            {
                // The discount is a fraction cut off the price and truncated, e.g. 999 at 0.25
                // takes off 249, leaving 750.
                cost1 -= (int) (cost1 * discountValue);
                cost2 -= (int) (cost2 * discountValue);
            }
            
            if (isCost1)
            {
                CoinType2.SetActive(false);
                _coinType1Cost.text = cost1.ToString();
            }
            else
            {
                CoinType1.SetActive(false);
                _coinType2Cost.text = cost2.ToString();
            }
        }

        public void CheckLock(int lvl)
        {
            // The lock image shows only while the player's rank is below the required level.
            if (DataManager.Data.Rank < lvl)
            {
                LockImage.gameObject.SetActive(true);
            }
            else
            {
                LockImage.gameObject.SetActive(false);
            }
    
            // Runs whatever the rank is, so any skin that reaches this method is marked unlocked,
            // and the lock image alone handles the rank gate.
            _dataManager.OwnedVehicles.UnlockVehicle(Vehicle, CurrentSkin);
        }
        

        private void OnDestroy()
        {
            // The manager is null if Init never ran, because it is only fetched there.
            if (_discountManager != null)
            {
                _discountManager.OnDiscountChanges -= SetPrice;
            }
        }
    }
}
