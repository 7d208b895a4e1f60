/*
 * Describes a shop entry for the UI: price data, cost, whether coins are used and affordable,
 * display text, sprite, click action, and buy and apply handlers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Script.UI.Shop.Arena
{
    public interface IShopIcon
    {
        PriceData PriceData { get; }
        int CostPrice { get; }
        bool UsingCoins { get; }
        bool IsAffordable { get; }

        UnityAction IconAction { get; }
        string PurchaseText { get; }
        Sprite ItemSprite { get; }

        void OnBuyButtonPressed();
        void OnApplyButtonPressed();
    }
}
