/*
 * Discount label that stays idle until Init, which subscribes DiscountAction to DiscountManager
 * changes and runs it once right away.
 */
using Script.Base;
using Script.Services;
using Script.UI.Shop;

public class CarDiscountLabel : DiscountLabel
{
    /// <summary>
    /// True only while subscribed, so OnDestroy unsubscribes at most once and skips labels that
    /// were never initialized or already bought.
    /// </summary>
    private bool _needUnsubscribe;

    protected override void Start()
    {
    }

    public void Init(CarDiscount carDiscount)
    {
        _discountManager = Context.Instance.Get<DiscountManager>();
        _carDiscount = carDiscount;
        DiscountAction();
        _discountManager.OnDiscountChanges += DiscountAction;
        _needUnsubscribe = true;

    }

    void OnDestroy()
    {
        if (_needUnsubscribe)
        {
            _discountManager.OnDiscountChanges -= DiscountAction;
        }
    }

    public void OnCarBought()
    {
        _discountManager.OnDiscountChanges -= DiscountAction;
        gameObject.SetActive(false);
        _needUnsubscribe = false;
    }
}
