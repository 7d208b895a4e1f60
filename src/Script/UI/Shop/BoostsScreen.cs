/*
 * Hosts the boosts shop panel. It starts hidden, builds one BoostIcon per boost PriceData entry by
 * cloning a master icon, and fades in and out when ShopScreen asks. Cells forward purchases here:
 * the price is charged through SoftPurchaseHandler and the item is granted in DataManager. Taps on
 * a cell open the details pop-up.
 */
using Script.Base;
using Script.Data;
using UnityEngine;
using DG.Tweening;

namespace Script.UI.Shop
{
    public class BoostsScreen : MonoBehaviour
    {
        private Canvas _canvas;
        private CanvasGroup _canvasGroup;
        private DataManager _dataManager;
        public Sprite Ramp2;
        public Sprite Nitro;
        public Sprite Nitro3;
        public Sprite Nitro5;
        public Sprite Nitro10;
        public Sprite[] TntSprites;
        public Sprite CoinsIcon;
        public Sprite NotesIcon;
        public BoostIcon MasterBoostIcon;
        public Sprite RingScreen;

        [SerializeField]
        private BoostDetailsPopUp _detailsPopUp;

        private void Awake()
        {
            _dataManager = Context.Instance.Get<DataManager>();

            _canvas = GetComponent<Canvas>();
            // Hidden until Display is called: canvas off and alpha at zero.
            _canvas.enabled = false;
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
        }

        private void Start()
        {
            PriceData[] priceData = _dataManager.Prices.GetBoost();
            var master = MasterBoostIcon.gameObject;
            Transform parent = master.transform.parent;

            for (int i = 0; i < priceData.Length; i++)
            {
                GameObject icon = Object.Instantiate(master);
                // The world position is kept when re-parenting, and localScale is then reset so
                // every clone has unit scale under the parent.
                icon.transform.SetParent(parent, true);
                icon.transform.localScale = Vector3.one;

                // The Ramp 3 entry gets no cell of its own: this cell takes the next entry, and
                // the loop then moves past it.
                if (priceData[i].ProductID == "Ramp 3")
                {
                    ++i;
                }

                icon.GetComponent<BoostIcon>().Init(priceData[i],this);
            }

            _detailsPopUp.Init(this);
            // The master is destroyed only after every clone has been made from it.
            Destroy(master);
        }

        public void OnBuyButtonPressed(BoostIcon caller)
        {
            // Charges first, then grants. Nitro is matched on Type and the rest on ProductID,
            // tested in this order.
            SoftPurchaseHandler.Instance.BoughtItem(caller.CostPrice, caller.UsingCoins);

            PriceData data = caller.PriceData;
            if (data.Type == "nitro")
            {
                _dataManager.NumberOfNitros += data.Quantity;
            }

            else if (data.ProductID == "Ramp 2")
            {
                _dataManager.Ramp = 2;
            }

            else if (data.ProductID == "Ramp")
            {
                _dataManager.Ramp = 1;
            }

            else if (data.ProductID == "TNT")
            {
                _dataManager.NumberOfTNTs += data.Quantity;
            }

            else if (data.ProductID == "Ring of Fire")
            {
                _dataManager.FireRing = 2;
            }
        }

        public void Display()
        {
            _canvas.enabled = true;

            _canvasGroup.DOFade(1.0f, 0.2f)
            .OnComplete(() => { _canvasGroup.interactable = true; });
        }

        public void OnCloseButtonPressed()
        {
            _canvasGroup.interactable = false;
            // Clicks are blocked before the fade starts, and the canvas is disabled only when the
            // fade ends.
            _canvasGroup.DOFade(0.0f, 0.2f)
            .OnComplete(() => { _canvas.enabled = false; });
        }

        public void OnButtonPressed(BoostIcon boostIcon)
        {
            _detailsPopUp.gameObject.SetActive(true);
            _detailsPopUp.Setup(boostIcon);
        }
    }
}
