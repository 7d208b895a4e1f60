/*
 * Offers a one-tap TNT purchase when the player has no TNT left and the tutorial has marked TNT as
 * used. Start reads four consecutive boost price entries, beginning at the first one with
 * ProductID "TNT", and treats them as the x1, x3, x5 and x10 packs in that order. Display shows
 * only the largest pack that Currency1 can cover. Each buy handler passes the price to
 * SoftPurchaseHandler, adds the TNTs and hides the panel. Display depends on Start having filled
 * the prices and the DataManager reference.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Script.Data;
using TMPro;

namespace Script.GamePlay.HUD
{
    public class TNTBuyShortCut : MonoBehaviour
    {
        // ------------------------------ FIELDS ----------------------------------
        public Button TNTx1;
        public Button TNTx3;
        public Button TNTx5;
        public Button TNTx10;

        private int[] _pricesInCoins;
        
        private CanvasGroup _canvasGroup;
        private DataManager _dataManager;
        [SerializeField] private TextMeshProUGUI _cashText;
        
        // ------------------------------ BUILT-INS ----------------------------------

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            // Each button is both disabled and deactivated, so none of them responds until Display
            // picks one.
            turnOffAll();
        }
        
        private void turnOffAll()
        {
            TNTx1.enabled = false;
            TNTx3.enabled = false;
            TNTx5.enabled = false;
            TNTx10.enabled = false;
            
            TNTx1.gameObject.SetActive(false);
            TNTx3.gameObject.SetActive(false);
            TNTx5.gameObject.SetActive(false);
            TNTx10.gameObject.SetActive(false);
        }

        private void Start()
        {
            _dataManager = DataManager.Data;
            var boostP = _dataManager.Prices.GetBoost();
            _pricesInCoins = new int[4];
            // If no entry has the "TNT" id, FindIndex returns -1 and the next read throws.
            var n = System.Array.FindIndex(boostP, p => p.ProductID == "TNT");
            // The post-increment reads index n and then advances it. For example, a match at 4
            // reads entries 4, 5, 6 and 7.
            _pricesInCoins[0] = boostP[n++].Coins;
            _pricesInCoins[1] = boostP[n++].Coins;
            _pricesInCoins[2] = boostP[n++].Coins;
            _pricesInCoins[3] = boostP[n].Coins;
            
            
            // The true argument is needed because Awake deactivated the buttons, and the search
            // would otherwise skip inactive objects.
            TNTx1.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[0].ToString();
            TNTx3.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[1].ToString();
            TNTx5.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[2].ToString();
            TNTx10.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[3].ToString();
        }

        // ------------------------------ METHODS ---------------------------
        
        public void Display()
        {
            // Resetting first stops a button shown by an earlier call from staying visible.
            turnOffAll();
            if (_dataManager.NumberOfTNTs != 0) { return; }
            if (!_dataManager.TutorialData.TNTIsUsed) { return; }


            var currentCash = _dataManager.Currency1;
            
            // If even one TNT is unaffordable, the panel stays hidden and CanViewShop is left
            // unchanged.
            if (currentCash < _pricesInCoins[0]) { return; }

            DataManager.Data.CanViewShop = true;
            
            // The checks run from the largest pack down. For example, with prices 100, 250, 400
            // and 700 and a balance of 450, the x10 check fails and the x5 button is shown.
            if (currentCash >= _pricesInCoins[3])
            {
                TNTx10.enabled = true;
                TNTx10.gameObject.SetActive(true);
            }
            else if (currentCash >= _pricesInCoins[2])
            {
                TNTx5.enabled = true;
                TNTx5.gameObject.SetActive(true);
            }
            else if (currentCash >= _pricesInCoins[1])
            {
                TNTx3.enabled = true;
                TNTx3.gameObject.SetActive(true);
            }
            else
            {
                TNTx1.enabled = true;
                TNTx1.gameObject.SetActive(true);
            }

            // Interaction is enabled only after the 0.2 s fade finishes, so taps during the
            // fade-in are ignored.
            _canvasGroup.DOFade(1, 0.2f).OnComplete(() =>
            {
                _canvasGroup.interactable = true;
                _canvasGroup.blocksRaycasts = true;
            });

            // The balance shown is read once, at display time.
            _cashText.text = _dataManager.Currency1.ToString();

        }
        
        public void OnTNTx1Bought()
        {
            TNTBought(1, _pricesInCoins[0]);
        }
        
        public void OnTNTx3Bought()
        {
            TNTBought(3, _pricesInCoins[1]);
        }
        
        public void OnTNTx5Bought()
        {
            TNTBought(5, _pricesInCoins[2]);
        }
        
        public void OnTNTx10Bought()
        {
            TNTBought(10, _pricesInCoins[3]);
        }

        private void TNTBought(int amount, int cost)
        {
            Data.SoftPurchaseHandler.Instance.BoughtItem(cost, true);
            // The pack size is added to the stored TNT count, and Display then finds a nonzero
            // count and offers nothing until it runs out again.
            _dataManager.NumberOfTNTs += amount;
            Hide();
        }

        public void Hide()
        {
            _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
            });
        }
    }
}
