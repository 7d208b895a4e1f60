/*
 * Shows the player's two currency amounts and flashes a label orange, then back to white, whenever
 * SoftPurchaseHandler reports a purchase or an increase. Start fills in the starting values from
 * DataManager, and event handlers update the labels only while the object is enabled.
 */
using DG.Tweening;
using Script.Base;
using Script.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.PlayerCurrencyBar
{
    public class CurrencyDisplayHandler : MonoBehaviour
    {
        public TextMeshProUGUI Currency1Amount;
        public TextMeshProUGUI Currency2Amount;
        private DataManager _dataManager;
        /// <summary>
        /// The orange used for the flash.
        /// </summary>
        private Color _flashColour = new Color(0.990566f, 0.432963f, 0.03270739f);

        private void Start()
        {
            _dataManager = Context.Instance.Get<DataManager>();
            Currency1Amount.text = _dataManager.Currency1.ToString();
            // The second currency label is optional; every place that writes to it checks for null
            // first.
            if (Currency2Amount != null)
            {
                Currency2Amount.text = _dataManager.Currency2.ToString();
            }
        }

        private void OnEnable() {
            // Purchase and increase events share the same handler, and the received amount
            // replaces the label text, so each event must pass the resulting balance.
            SoftPurchaseHandler.OnPurchaseWithCurrency1 += currency1Changed;
            SoftPurchaseHandler.OnPurchaseWithCurrency2 += currency2Changed;
            SoftPurchaseHandler.OnCurrency1Increased += currency1Changed;
            SoftPurchaseHandler.OnCurrency2Increased += currency2Changed;
        }

        private void OnDisable() {
            SoftPurchaseHandler.OnPurchaseWithCurrency1 -= currency1Changed;
            SoftPurchaseHandler.OnPurchaseWithCurrency2 -= currency2Changed;
            SoftPurchaseHandler.OnCurrency1Increased -= currency1Changed;
            SoftPurchaseHandler.OnCurrency2Increased -= currency2Changed;
        }

        private void currency1Changed(int amount) {
            Currency1Amount.text = amount.ToString();
            // The flash lasts 0.6 s in total: 0.3 s to orange and 0.3 s back to white.
            Currency1Amount.DOColor(_flashColour,.3f).OnComplete(()=>{
                Currency1Amount.DOColor(Color.white,.3f);
            });
        }

        private void currency2Changed(int amount) {
        if (Currency2Amount == null)
                {
                    return;
                }
                Currency2Amount.text = amount.ToString();
                Currency2Amount.DOColor(_flashColour,.3f).OnComplete(()=>{
                    Currency2Amount.DOColor(Color.white,.3f);
                });
        }

    }
}
