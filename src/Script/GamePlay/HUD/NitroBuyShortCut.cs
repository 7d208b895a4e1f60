/*
 * Offers a one-tap nitro purchase in the HUD. Start loads four boost prices and writes them on
 * four buttons, and Display shows at most one of those buttons, only when the player has no nitros
 * and can pay. A button handler then charges the coins, adds the nitros and fades the panel out.
 * Awake leaves the panel invisible and non-interactive, so nothing shows until Display passes its
 * checks. Display depends on Start having filled _dataManager and the price array.
 */
using DG.Tweening;
using Script.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
    public class NitroBuyShortCut : MonoBehaviour
    {
        /// <summary>
        /// Buy buttons for packs of 1, 3, 5 and 10 nitros; their prices sit in slots 0 to 3 of
        /// _pricesInCoins in that order.
        /// </summary>
        public Button Nitrox1, Nitrox3, Nitrox5, Nitrox10;
        private int[]                _pricesInCoins;
        private CanvasGroup          _canvasGroup;
        private DataManager          _dataManager;
        [SerializeField] private TextMeshProUGUI _cashText;

        private void Awake()
        {
            _canvasGroup                 = GetComponent<CanvasGroup>();
            _canvasGroup.alpha           = 0f;
            _canvasGroup.interactable    = false;
            _canvasGroup.blocksRaycasts  = false;

            turnOffAll();
        }

        /// <summary>
        /// Disables each Button component and also deactivates its object, so a hidden pack can
        /// neither show nor take clicks.
        /// </summary>
        private void turnOffAll()
        {
            Nitrox1.enabled                = false;
            Nitrox3.enabled                = false;
            Nitrox5.enabled                = false;
            Nitrox10.enabled               = false;
            Nitrox1.gameObject.SetActive (false);
            Nitrox3.gameObject.SetActive (false);
            Nitrox5.gameObject.SetActive (false);
            Nitrox10.gameObject.SetActive(false);
        }

        private void Start()
        {
            _dataManager           = DataManager.Data;
            // The first four boost entries are read in order, so the list must hold at least four;
            // each label is found even on an inactive child.
            var rawPrices  = _dataManager.Prices.GetBoost();
            _pricesInCoins = new int[4];
            
            int i = 0;
            _pricesInCoins[0] = rawPrices[i++].Coins;
            _pricesInCoins[1] = rawPrices[i++].Coins;
            _pricesInCoins[2] = rawPrices[i++].Coins;
            _pricesInCoins[3] = rawPrices[i].Coins;
            
            Nitrox1.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[0].ToString();
            Nitrox3.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[1].ToString();
            Nitrox5.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[2].ToString();
            Nitrox10.GetComponentInChildren<TextMeshProUGUI>(true).text = _pricesInCoins[3].ToString();
        }

        /// <summary>
        /// An early return leaves every button off but keeps the panel's alpha as it was, so a
        /// panel still faded in is not faded out here.
        /// </summary>
        public void Display()
        {
            turnOffAll();

            if (_dataManager.NumberOfNitros != 0) return;
            if (_dataManager.Rank < 1 || _dataManager.Level < 4) return;
            var m = _dataManager.Currency1;
            if (m < _pricesInCoins[0]) return;

            // Only the largest affordable pack is offered. With prices 100, 250, 400 and 700 and
            // 300 coins, the checks fail for 700 and 400 and pass for 250, so just the 3-nitro
            // button appears.
            if (m >= _pricesInCoins[3])
            {
                Nitrox10.enabled = true;
                Nitrox10.gameObject.SetActive(true);
            } else if (m >= _pricesInCoins[2])
            {
                Nitrox5.enabled = true;
                Nitrox5.gameObject.SetActive(true);
            } else if (m >= _pricesInCoins[1])
            {
                Nitrox3.enabled = true;
                Nitrox3.gameObject.SetActive(true);
            } else
            {
                Nitrox1.enabled = true;
                Nitrox1.gameObject.SetActive(true);
            }

            // Input is enabled only after the 0.2 s fade finishes, so a tap during the fade is
            // ignored.
            _canvasGroup.DOFade(1, 0.2f).OnComplete(() =>
                                                    {
                                                        _canvasGroup.interactable   = true;
                                                        _canvasGroup.blocksRaycasts = true;
                                                    });
            _cashText.text = _dataManager.Currency1.ToString();
        }

        public void OnNitrox1Bought()
        {
            nitroBought(1,  _pricesInCoins[0]);
        }

        public void OnNitrox3Bought()
        {
            nitroBought(3,  _pricesInCoins[1]);
        }

        public void OnNitrox5Bought()
        {
            nitroBought(5,  _pricesInCoins[2]);
        }

        public void OnNitrox10Bought()
        {
            nitroBought(10,  _pricesInCoins[3]);
        }
        /// <summary>
        /// Charges through SoftPurchaseHandler before crediting the nitros, then fades out; Hide
        /// does not turn the buttons off, the next Display does.
        /// </summary>
        private void nitroBought(int amount, int cost)
        {
            SoftPurchaseHandler.Instance.BoughtItem(cost, true);
            _dataManager.NumberOfNitros += amount;
            Hide();
        }

        public void Hide()
        {
            _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
                                                    {
                                                        _canvasGroup.interactable   = false;
                                                        _canvasGroup.blocksRaycasts = false;
                                                    });
        }
    }
}
