/*
 * Drives one item cell in the arena shop. Init reads a PriceData entry and finds the item's index
 * in the owner screen's ArenaItemBank. It shows a lock while the player's rank is below
 * LvltoUnlock, and picks the icon sprite and id offset from the entry's Type. Items whose index is
 * already in OpenedArenaItems show no price; the others show a price kept current through
 * DiscountManager.OnDiscountChanges. Taps and purchases go to the owning ArenaShopScreen, and a
 * purchase adds the index to the saved list. Init must run first, since the handlers read the
 * fields it sets.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Script.Base;
using Script.Data;
using Script.Services;
using Script.UI.PlayerXPBar;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Script.UI.Shop.Arena
{
	public class ArenaIcon : MonoBehaviour, IShopIcon
	{
		public Image ImageIcon;
		public Image CurrencyImage;
		public Button PurchaseButton;
		public TextMeshProUGUI PurchaseButtonText;
		public Image LockImage;
		public TextMeshProUGUI LockLevelLabel;

		private PriceData _priceData;

		private int _costPrice;
		private bool _usingCoins;
		private int _id;
		private bool _alreadyBought;
		/// <summary>
		/// Set only for announcer items; for the other types IconAction stays null.
		/// </summary>
		private UnityAction _iconAction;

		public ProductType CurrentProductType;
		private ArenaShopScreen _arenaShopScreen;
		private DiscountManager _discountManager;
		private int _itemIndex;
		private RankIncreaseReceiver _rankIncreaseReceiver;

		/// <summary>
		/// Keeps a second punch tween from starting while one is still playing.
		/// </summary>
		private bool _lockShaking;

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

		public int Id
		{
			// One above the offset copied from the owner in Init; if Type matched no case, _id
			// stays zero and this returns 1.
			get { return _id + 1; }
		}

		public bool AlreadyBought
		{
			get { return _alreadyBought; }
		}

		public bool IsAffordable => CanAfford();

		public UnityAction IconAction
		{
			get
			{
				return _iconAction;
			}
		}

		public string PurchaseText
		{
			get { return PurchaseButtonText.text; }
		}

		public Sprite ItemSprite
		{
			get { return ImageIcon.sprite; }
		}

		public Sprite CurrencySprite
		{
			get { return CurrencyImage.sprite; }
		}

		public void Init(PriceData priceData, ArenaShopScreen ownerRef)
		{
			_priceData = priceData;
			_arenaShopScreen = ownerRef;
			_discountManager = Context.Instance.Get<DiscountManager>();

			// The price is in coins when Coins is nonzero, otherwise in notes: Coins 0 and Notes
			// 40 charges 40 notes.
			_usingCoins = (_priceData.Coins != 0);

			// Reverse lookup of the bank key whose value is this ProductID. With no match,
			// FirstOrDefault yields the default pair, so the index becomes zero.
			_itemIndex = _arenaShopScreen.ArenaItemBank.ArenaItemDictionary.FirstOrDefault(e => e.Value == priceData.ProductID).Key;

			CheckLock();

			// Checked right after CheckLock, so the receiver is registered only for items locked
			// at creation; OnDestroy removes it.
			if (LockImage.isActiveAndEnabled)
			{
				LockLevelLabel.text = _priceData.LvltoUnlock.ToString();
				_rankIncreaseReceiver = new RankIncreaseReceiver();
				Context.Instance.EventShell.RegisterReceiver(_rankIncreaseReceiver);
			}

			switch (_priceData.Type)
			{
				case "announcer":
					{
						CurrentProductType = ArenaIcon.ProductType.Announcer;
						_id = ownerRef.AnnouncerOffset;
						ImageIcon.sprite = _arenaShopScreen.Announcer;
						_iconAction = () =>
						{
							PlayAnouncer(_priceData.ProductID);
						};
						ImageIcon.gameObject.GetComponent<Button>().onClick.AddListener(_iconAction);
					}
					break;

				case "arenaTop":
					{
						CurrentProductType = ArenaIcon.ProductType.ArenaTop;
						_id = ownerRef.ArenaTopOffset;
						ImageIcon.sprite = _arenaShopScreen.GetArenaTopSection(_priceData.Quantity);
					}
					break;

				case "arenaMiddle":
					{
						CurrentProductType = ArenaIcon.ProductType.ArenaMiddle;
						_id = ownerRef.ArenaMiddleOffset;
						ImageIcon.sprite = _arenaShopScreen.GetArenaMiddleSection(_priceData.Quantity);
					}
					break;

				case "arenaBottom":
					{
						CurrentProductType = ArenaIcon.ProductType.ArenaBottom;
						_id = ownerRef.ArenaBottomOffset;
						ImageIcon.sprite = _arenaShopScreen.GetArenaBottomSection(_priceData.Quantity);
					}
					break;
			}

			// Owned items skip the discount subscription, so their empty button text is never
			// overwritten with a price.
			if (ContainsInSave())
			{
				CurrencyImage.enabled = false;
				PurchaseButtonText.text = "";
				_alreadyBought = true;
			}
			else
			{
				OnDiscountChanged();
				_discountManager.OnDiscountChanges += OnDiscountChanged;
			}
		}

		/// <summary>
		/// The lock shows while rank is below LvltoUnlock: rank 4 with LvltoUnlock 5 is locked,
		/// rank 5 is not. When an event is passed, its rank replaces the saved rank.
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

		public void OnButtonPressed()
		{
			if (LockImage.isActiveAndEnabled)
			{
				if (!_lockShaking)
				{
					LockImage.GetComponent<RectTransform>().DOPunchRotation((Vector3.forward * 15), 1.5f, 10, 1.0f)
					.OnComplete(() => _lockShaking = false);
					_lockShaking = true;
				}
				return;
			}

			_arenaShopScreen.OnButtonPressed(this);
		}

		public void OnBuyButtonPressed()
		{
			// The owner screen handles the sale first; then the cell switches to the owned look
			// and stops listening for discount changes.
			_arenaShopScreen.OnBuyButtonPressed(this);

			CurrencyImage.enabled = false;
			PurchaseButtonText.text = "";
			_alreadyBought = true;
			_discountManager.OnDiscountChanges -= OnDiscountChanged;


			if (!DataManager.Data.OpenedArenaItems.Contains(_itemIndex))
			{
				// Stack.ToArray returns the newest item first, so the saved order is reversed on
				// each add; this file only ever tests the array with Contains.
				var stack = new Stack<int>(DataManager.Data.OpenedArenaItems);
				stack.Push(_itemIndex);
				DataManager.Data.OpenedArenaItems = stack.ToArray();
				DataManager.Data.OnAppLostFocus();
			}
		}

		public void OnApplyButtonPressed()
		{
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

		private void OnDiscountChanged()
		{
			if (_usingCoins)
			{
				CurrencyImage.sprite = _arenaShopScreen.CoinsIcon;
				_costPrice = _priceData.Coins;
			}
			else
			{
				CurrencyImage.sprite = _arenaShopScreen.NotesIcon;
				_costPrice = _priceData.Notes;
			}

			// The discount is a fraction taken off and truncated by the int cast: 199 coins at
			// 0.25 gives 199 - 49 = 150.
			if (_discountManager.GetShopDiscount(ShopDiscount.ArenaUpgrades, out var discount))
			{
				_costPrice -= (int)(_costPrice * discount);
			}
			PurchaseButtonText.text = _costPrice.ToString();
		}

		private bool ContainsInSave()
		{
			return DataManager.Data.OpenedArenaItems.Contains(_itemIndex);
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

		private void PlayAnouncer(string announcerName)
		{
			_arenaShopScreen.PlayTestAnnouncer(announcerName);
		}

        public enum ProductType
        {
            Announcer,
            ArenaTop,
            ArenaMiddle,
            ArenaBottom
        }
	}
}
