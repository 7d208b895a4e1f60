/*
 * Drives one cell in the boosts shop for a nitro, ramp, TNT or Ring of Fire entry. Init is called
 * by BoostsScreen. It sets the price from PriceData and DiscountManager, shows a rank lock, and
 * picks a sprite from the owner's sprite fields by Type and Quantity. Ramps already in OwnedRamp
 * are marked bought in Init, and ramps and Ring of Fire are marked bought after a purchase. Once
 * _alreadyBought is set, playerCashChanged disables the purchase button. It runs at the end of
 * Init, after those purchases, and on the currency events it follows while enabled. Nitro and TNT
 * stay buyable.
 */
using System.Linq;
using DG.Tweening;
using Script.Base;
using Script.Data;
using Script.Services;
using Script.UI.PlayerXPBar;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Shop
{
    public class BoostIcon : MonoBehaviour, Arena.IShopIcon
    {
        public PriceData PriceData
        {
            get { return _priceData; }
        }

        public int CostPrice
        {
            get { return _costPrice; }
        }

        public bool UsingCoins
        {
            get { return _usingCoins; }
        }

        public bool IsAffordable => CanAfford();

        public UnityEngine.Events.UnityAction IconAction { get; }

        public Image ImageIcon;
        public Image CurrencyImage;
        public Image LockImage;
        public TextMeshProUGUI LockLevelLabel;
        public Button PurchaseButton;
        public TextMeshProUGUI PurchaseButtonText;

        /// <summary>
        /// Unlike the arena cell, this returns the cost even after purchase, because it reads
        /// _costPrice rather than the button text.
        /// </summary>
        public string PurchaseText
        {
            get { return _costPrice.ToString(); }
        }

        public Sprite ItemSprite
        {
            get { return ImageIcon.sprite; }
        }

        private PriceData _priceData;

        private int _costPrice;
        private bool _usingCoins;
        private bool _isNitro;
        /// <summary>
        /// Selects the ramp ownership and equip path in the purchase and apply handlers.
        /// </summary>
        private bool _isRamp;
        private bool _alreadyBought;
        private bool _lockShaking;

        private BoostsScreen _boostsScreen;
        private DataManager _dataManager;
        private DiscountManager _discountManager;
        private RankIncreaseReceiver _rankIncreaseReceiver;

        public void Init(PriceData priceData, BoostsScreen ownerRef)
        {
            _dataManager = Context.Instance.Get<DataManager>();
            _discountManager = Context.Instance.Get<DiscountManager>();

            _priceData = priceData;
            _boostsScreen = ownerRef;

            // The price is in coins when Coins is nonzero, otherwise in notes.
            _usingCoins = (_priceData.Coins != 0);

            CheckLock();

            // The receiver is registered only if the cell is locked at creation, and is removed in
            // OnDestroy.
            if (LockImage.isActiveAndEnabled)
            {
                LockLevelLabel.text = _priceData.LvltoUnlock.ToString();
                _rankIncreaseReceiver = new RankIncreaseReceiver();
                Context.Instance.EventShell.RegisterReceiver(_rankIncreaseReceiver);
            }

            // The price text is set before the type switch, so the owned-ramp branch below can
            // still blank it.
            OnDiscountChanged();
            _discountManager.OnDiscountChanges += OnDiscountChanged;

            int quantity = _priceData.Quantity;
            switch (_priceData.Type)
            {
                case "nitro":
                    _isNitro = true;
                    // Only quantities 1, 3, 5 and 10 have sprites; any other quantity keeps the
                    // sprite cloned from the master icon.
                    switch (quantity)
                    {
                        case 1:
                            ImageIcon.sprite = _boostsScreen.Nitro;
                            break;
                        case 3:
                            ImageIcon.sprite = _boostsScreen.Nitro3;
                            break;
                        case 5:
                            ImageIcon.sprite = _boostsScreen.Nitro5;
                            break;
                        case 10:
                            ImageIcon.sprite = _boostsScreen.Nitro10;
                            break;
                    }
                    break;

                case "ramp":
                    ImageIcon.sprite = _boostsScreen.Ramp2;
                    _isRamp = true;
                    // For ramps, Quantity identifies the ramp, and OwnedRamp holds the quantities
                    // already bought.
                    if (_dataManager.OwnedRamp.Contains(_priceData.Quantity))
                    {
                        CurrencyImage.enabled = false;
                        PurchaseButtonText.text = "";
                        _alreadyBought = true;
                    }
                    break;

                case "TNT":
                    switch(quantity)
                    {
                        case 1:
                            // TntSprites needs at least four entries for these indices.
                            ImageIcon.sprite = _boostsScreen.TntSprites[0];
                            break;
                        case 3:
                            ImageIcon.sprite = _boostsScreen.TntSprites[1];
                            break;
                        case 5:
                            ImageIcon.sprite = _boostsScreen.TntSprites[2];
                            break;
                        case 10:
                            ImageIcon.sprite = _boostsScreen.TntSprites[3];
                            break;
                    }
                    
                    break;

                case "Ring of Fire":
                    ImageIcon.sprite = _boostsScreen.RingScreen;
                    break;
            }
            // Applies the disabled button state to an already-owned ramp; the amount argument is
            // ignored.
            playerCashChanged(0);
        }

        private void OnEnable()
        {
            // These are static events, so OnDisable removes exactly these four handlers to stop
            // calls reaching a disabled or destroyed cell.
            SoftPurchaseHandler.OnPurchaseWithCurrency1 += playerCashChanged;
            SoftPurchaseHandler.OnPurchaseWithCurrency2 += playerCashChanged;
            SoftPurchaseHandler.OnCurrency1Increased += playerCashChanged;
            SoftPurchaseHandler.OnCurrency2Increased += playerCashChanged;
        }

        private void OnDisable()
        {
            SoftPurchaseHandler.OnPurchaseWithCurrency1 -= playerCashChanged;
            SoftPurchaseHandler.OnPurchaseWithCurrency2 -= playerCashChanged;
            SoftPurchaseHandler.OnCurrency1Increased -= playerCashChanged;
            SoftPurchaseHandler.OnCurrency2Increased -= playerCashChanged;
        }

        public void OnButtonPresed()
        {
            // A locked cell only shakes, guarded by _lockShaking; an unlocked one opens the
            // screen's details pop-up.
            if (LockImage.isActiveAndEnabled)
            {
                if (!_lockShaking)
                {
                    LockImage.GetComponent<RectTransform>().DOPunchRotation((Vector3.forward * 15), 1.5f, 10, 1.0f)
                    .OnComplete(() => _lockShaking = false);
                    _lockShaking = true;
                }
            }
            else
            {
                _boostsScreen.OnButtonPressed(this);
            }
        }

        public void OnBuyButtonPressed()
        {
            // The screen charges and grants first; the ramp branch then sets Ramp to Quantity,
            // replacing the value the screen wrote by ProductID.
            _boostsScreen.OnBuyButtonPressed(this);

            if (_isRamp)
            {
                if (!_dataManager.OwnedRamp.Contains(_priceData.Quantity))
                {
                    // A Queue keeps the order, so the new ramp goes at the end: [1] becomes [1,
                    // 2].
                    var ownedRamps = new System.Collections.Generic.Queue<int>(_dataManager.OwnedRamp);
                    ownedRamps.Enqueue(_priceData.Quantity);

                    _dataManager.OwnedRamp = ownedRamps.ToArray();

                    CurrencyImage.enabled = false;
                    PurchaseButtonText.text = "";
                    _alreadyBought = true;
                    playerCashChanged(0);
                }
                // This also runs for owned ramps, so buying an owned ramp equips it again.
                _dataManager.Ramp = _priceData.Quantity;
            }
            else if (_priceData.Type == "Ring of Fire")
            {
                CurrencyImage.enabled = false;
                PurchaseButtonText.text = "";
                _alreadyBought = true;
                playerCashChanged(0);
            }
        }

        /// <summary>
        /// Equips an owned ramp without a purchase; other types do nothing.
        /// </summary>
        public void OnApplyButtonPressed()
        {
            if (_isRamp)
            {
                _dataManager.Ramp = _priceData.Quantity;
            }
        }

        /// <summary>
        /// Only ever disables the button; nothing in this class enables it again.
        /// </summary>
        private void playerCashChanged(int amount)
        {
            if (_alreadyBought)
            {
                PurchaseButton.interactable = false;
            }
        }

        private void OnDiscountChanged()
        {
            if (_usingCoins)
            {
                CurrencyImage.sprite = _boostsScreen.CoinsIcon;
                _costPrice = _priceData.Coins;
            }
            else
            {
                CurrencyImage.sprite = _boostsScreen.NotesIcon;
                _costPrice = _priceData.Notes;
            }

            // Same rule as the arena items, but under the Boosts discount: 100 notes at 0.1 costs
            // 90.
            if (_discountManager.GetShopDiscount(ShopDiscount.Boosts, out var discount))
            {
                _costPrice -= (int)(_costPrice * discount);
            }
            PurchaseButtonText.text = _costPrice.ToString();
        }

        private void OnDestroy()
        {
            if (_discountManager != null)
            {
                _discountManager.OnDiscountChanges -= OnDiscountChanged;
            }

            if (_rankIncreaseReceiver != null)
            {
                Context.Instance.EventShell.RemoveReceiver(_rankIncreaseReceiver);
            }
        }

        private bool CanAfford()
        {
            bool response;
            if (_usingCoins)
            {
                response = SoftPurchaseHandler.Instance.CanAffordCurrency1(_costPrice);
            }
            else
            {
                response = SoftPurchaseHandler.Instance.CanAffordCurrency2(_costPrice);
            }

            return response;
        }

        /// <summary>
        /// The lock shows while rank is below LvltoUnlock, using the event's rank when one is given
        /// and the saved rank otherwise.
        /// </summary>
        public void CheckLock(RankIncreaseEvent rankIncrease = null)
        {
            if (rankIncrease == null)
            {
                LockImage.gameObject.SetActive(DataManager.Data.Rank < _priceData.LvltoUnlock);
            }
            else
            {
                LockImage.gameObject.SetActive(rankIncrease.rank < _priceData.LvltoUnlock);
            }

        }
    }
}
