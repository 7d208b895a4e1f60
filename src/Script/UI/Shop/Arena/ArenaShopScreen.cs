/*
 * Runs the arena customization shop. Start clones the template ArenaIcon once per arena price
 * entry and destroys the template. Each icon opens the shared DetailsPopUp, whose buy or play
 * action calls back into OnBuyButtonPressed or SelectItem. SelectItem writes the chosen announcer,
 * roof, upper or lower tier to saved data and closes the popup.
 */
using System.Linq;
using DG.Tweening;
using Script.Base;
using Script.Data;
using UnityEngine;

namespace Script.UI.Shop.Arena
{
    public class ArenaShopScreen : MonoBehaviour
    {
        public Script.Data.SavedData.ArenaItemBank ArenaItemBank = new Script.Data.SavedData.ArenaItemBank();

        public ArenaIcon MasterArenaIcon;

        /// <summary>
        /// Key given to the announcer data holder to fetch the test lines played in the shop.
        /// </summary>
        private const string AnnounceTestReplic = "Crash cars stadium 6";

        private Canvas _canvas;
        private CanvasGroup _canvasGroup;

        public Sprite[] ArenaBottomSections;
        public Sprite[] ArenaMiddleSections;
        public Sprite[] ArenaTopSections;
        private int _arenaBottomOffset;
        private int _arenaMiddleOffset;
        private int _arenaTopOffset;
        private int _announcerOffset;

        /// <summary>
        /// Each read returns the current count and then advances it, so successive reads give 0, 1,
        /// 2…; every extra read shifts the values later reads get.
        /// </summary>
        public int ArenaBottomOffset
        {
            get { return _arenaBottomOffset++; }
        }

        public int ArenaMiddleOffset
        {
            get { return _arenaMiddleOffset++; }
        }

        public int ArenaTopOffset
        {
            get { return _arenaTopOffset++; }
        }

        public int AnnouncerOffset
        {
            get { return _announcerOffset++; }
        }

        [SerializeField] private DetailsPopUp _popUp;

        [SerializeField] private AnouncerDataHolder _anouncerDataHolder;

        [SerializeField] private AnouncerDataProvider _anouncerDataProvider;

        [SerializeField] private AudioSource _audioSource;

        private TestReplic[] _replics;

        /// <summary>
        /// Loaded on first access and cached for later reads.
        /// </summary>
        public TestReplic[] Replics
        {
            get
            {
                if (_replics == null)
                {
                    _replics = _anouncerDataHolder.GetTestReplics(AnnounceTestReplic);
                }

                return _replics;
            }
        }

        public Sprite Announcer;
        public Sprite CoinsIcon;
        public Sprite NotesIcon;

        void Awake()
        {
            _canvas = GetComponent<Canvas>();
            // Hidden and transparent until Display, which makes the screen interactable only after
            // its fade.
            _canvas.enabled = false;
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
        }

        // Use this for initialization
        void Start()
        {
            PriceData[] arenaData = DataManager.Data.Prices.GetArena();
            
            GameObject master = MasterArenaIcon.gameObject;
            Transform masterParent = master.transform.parent;

            // i starts at -1 and is pre-incremented in the condition, so it visits 0 to n-1: three
            // entries give i = 0, 1, 2.
            for (int i = -1, n = arenaData.Length; ++i < n;)
            {
                GameObject arenaIcon = Instantiate(master);

                // Reparenting with worldPositionStays keeps world position and scale, so the local
                // scale is reset to one afterwards.
                arenaIcon.transform.SetParent(masterParent, true);
                arenaIcon.transform.localScale = Vector3.one;

                ArenaIcon arenaIconSetup = arenaIcon.GetComponent<ArenaIcon>();

                arenaIconSetup.Init(arenaData[i], this);
            }

            _popUp.Init(this);

            // The template is destroyed only after every clone has been made from it.
            Destroy(master);
        }

        /// <summary>
        /// No range check is made here, so the offset must lie within the array.
        /// </summary>
        public Sprite GetArenaBottomSection(int offset)
        {
            return ArenaBottomSections[offset];
        }

        public Sprite GetArenaMiddleSection(int offset)
        {
            return ArenaMiddleSections[offset];
        }

        public Sprite GetArenaTopSection(int offset)
        {
            return ArenaTopSections[offset];
        }

        /// <summary>
        /// Charges the icon's price in coins or Notes, then applies the item as selected.
        /// </summary>
        public void OnBuyButtonPressed(ArenaIcon caller)
        {
            SoftPurchaseHandler.Instance.BoughtItem(caller.CostPrice, caller.UsingCoins);

            SelectItem(caller);
        }

        public void Display()
        {
            _canvas.enabled = true;

            _canvasGroup.DOFade(1f, 0.2f).OnComplete(() =>
            {
                _canvasGroup.interactable = true;
            });
        }

        public void OnCloseButtonPressed()
        {
            _canvasGroup.interactable = false;

            _canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                _canvas.enabled = false;
            });
        }

        public void SetNewAnnouncer(string announcerName)
        {
            // Matches the announcer by name and hands its voice lines to the announcer data
            // provider.
            _anouncerDataProvider.AnnouncerReplic = _anouncerDataHolder.AllAnouncerData.FirstOrDefault(e => e.AnouncerName.Equals(announcerName)).Replicks;
        }

        public void PlayTestAnnouncer(string announcerName)
        {
            _audioSource.clip = Replics.FirstOrDefault(e => e.AnnouncerName == announcerName).Replic;
            _audioSource.Play();
        }

        public void OnButtonPressed(ArenaIcon arenaIcon)
        {
            _popUp.Setup(arenaIcon);
            _popUp.gameObject.SetActive(true);
        }

        public void SelectItem(ArenaIcon arenaIcon)
        {
            // Only the Announcer type also reloads voice lines, keyed by the item's ProductID; the
            // popup closes for every type.
            switch (arenaIcon.CurrentProductType)
            {
                case ArenaIcon.ProductType.Announcer:
                    DataManager.Data.AnnouncerType = arenaIcon.Id;
                    SetNewAnnouncer(arenaIcon.PriceData.ProductID);
                    break;

                case ArenaIcon.ProductType.ArenaTop:
                    DataManager.Data.StadiumRoof = arenaIcon.Id;
                    break;

                case ArenaIcon.ProductType.ArenaMiddle:
                    DataManager.Data.TierUpper = arenaIcon.Id;
                    break;

                case ArenaIcon.ProductType.ArenaBottom:
                    DataManager.Data.TierLower = arenaIcon.Id;
                    break;
            }

            _popUp.gameObject.SetActive(false);
        }
    }
}
