/*
 * Shows a discount badge for one configured discount and hides its GameObject while that discount
 * is inactive. It reads car, shop or simple discounts from DiscountManager and refreshes on every
 * OnDiscountChanges.
 */
using I2.Loc;
using Script.Base;
using Script.Services;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Script.UI.Shop
{
	public class DiscountLabel : MonoBehaviour
	{
		[SerializeField]
		private LocalizationParamsManager _localizationParamsManager = default;
		[SerializeField]
		private DiscountType _discountType = default;
		[ShowIf("_discountType", DiscountType.ShopDiscounts)]
		[SerializeField]
		private ShopDiscount _shopDiscount = default;

		protected CarDiscount _carDiscount;

		protected DiscountManager _discountManager;

		private bool _active;
		private float _discountValue;

		protected virtual void Start()
		{
			Init();
		}

		public virtual void Init()
		{
			_discountManager = Context.Instance.Get<DiscountManager>();
			
			DiscountAction();
			_discountManager.OnDiscountChanges += DiscountAction;
		}

		private void OnDestroy()
		{
			_discountManager.OnDiscountChanges -= DiscountAction;
		}

		/// <summary>
		/// The subscription outlives deactivation, so a hidden label reappears once its discount
		/// becomes active again.
		/// </summary>
		public void DiscountAction()
		{
			_active = GetDiscount();

			if(_active)
			{
				SetDiscountValue(_discountValue);
			}

			gameObject.SetActive(_active);
		}

		private bool GetDiscount()
		{
			switch (_discountType)
			{
				case DiscountType.CarDiscounts:
					return _discountManager.GetCarDiscount(_carDiscount, out _discountValue);

				case DiscountType.ShopDiscounts:
					return _discountManager.GetShopDiscount(_shopDiscount, out _discountValue);

				default:
					return _discountManager.GetSimpleDiscount(_discountType, out _discountValue);
			}
		}

		private void SetDiscountValue(float discountValue)
		{
			// Shown as a whole percent: 0.25 becomes "25".
			string value = (discountValue * 100f).ToString("f0");
			_localizationParamsManager.SetParameterValue("Amount", value, true);
		}
	}
}
