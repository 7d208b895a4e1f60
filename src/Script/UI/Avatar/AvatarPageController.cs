/*
 * Avatar selection screen. On its first Init it creates one AvatarButton per entry in
 * AvatarDataManager.AvatarDatas, keyed by the entry's SkinID. It shows a price on every avatar not
 * yet in DataManager.OpenedAvatars. Pressing an owned avatar makes it current and raises
 * OnAvatarChanged; pressing a locked one opens the info popup. The popup can later call
 * AvatarBought, which unlocks, stores and selects the avatar. A selection light follows the
 * current avatar's button. The screen fades out when the back button for this screen is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Services;
using Assets.Script.UI.Avatar;
using DG.Tweening;
using Script.Base;
using Script.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Avatar
{
    public class AvatarPageController : ScreenBoilerPlate
    {
        public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);
        
        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;
        public static event Action<AvatarDataManager, int> OnAvatarChanged;

        [SerializeField] private AvatarButton _source;
        [SerializeField] private Transform _holder;
        [SerializeField] private Transform _selectionLight;
        [SerializeField] private AvatarInfoPopup _infoPopup;

        [SerializeField] private Sprite _hardIcon, _softIcon;

        /// <summary>
        /// SetupPrice sets this, so buttons are created only once; later Init calls only move the
        /// selection light.
        /// </summary>
        private bool _deckSetuped;
        private bool _fbPresent;

        private Dictionary<int, AvatarButton> _avatarButtons = new Dictionary<int, AvatarButton>();
        private DataManager _dataManager;
        private AvatarDataManager _avatarDataManager;
        private GameSaveManager _gameSaveManager;
        
        
        /// <summary>
        /// Holds the last pressed avatar id. AvatarBought relies on it still being the avatar shown
        /// in the info popup.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Starts false for each instance. The first SetNewAvatar sets it and calls
        /// ChallengeHandler.ChangeAvatar once.
        /// </summary>
        public bool _firstAvatar;

        public override void PreStart()
        {
            CurrentScreen = UIScreens.Avatar;
            _dataManager = Context.Instance.Get<DataManager>();
            _avatarDataManager = Context.Instance.Get<AvatarDataManager>();
            _gameSaveManager = Context.Instance.Get<GameSaveManager>();
        }

        public override void Init()
        {
            SetupData();
            Canvas.enabled = true;
            CanvasGroup.DOFade(1, 0.2f).OnComplete(() =>
            {
                CanvasGroup.interactable = true;
                CanvasGroup.blocksRaycasts = true;
            });
        }

        private void SetupData()
        {
            if (!_deckSetuped)
            {
                foreach (var avatarData in _avatarDataManager.AvatarDatas.Values)
                {
                    // The lambda captures index, which is also the dictionary key. A repeated
                    // SkinID makes Add throw.
                    int index = avatarData.Cost.SkinID;
                    var button = Instantiate(_source, _holder);
                    button.Init(avatarData.Sprite, () => OnAvatarPressed(index));
                    _avatarButtons.Add(index, button);
                }

                SetupPrice();
            }

            StartCoroutine(SetupSizeAwaiter());
        }

        private void OnAvatarPressed(int index)
        {
            _selectedIndex = index;
            if (_dataManager.OpenedAvatars.Contains(index))
            {
                OnAvatarOpenedPress(index);
            }
            else
            {
                OnAvatarClosedPress(index);
            }
        }
        
        

        private void OnAvatarOpenedPress(int index)
        {
            SetNewAvatar(index);
        }

        private void OnAvatarClosedPress(int index)
        {
            _infoPopup.InitClosed(_avatarDataManager.AvatarDatas[index],
                _avatarButtons[index], this);
            _infoPopup.gameObject.SetActive(true);
        }

        private void SetupPrice()
        {
            // Works on a copy, so removing owned avatars leaves AvatarDataManager's dictionary
            // unchanged.
            var avatarsToPopulate = new Dictionary<int, AvatarData>(_avatarDataManager.AvatarDatas);
            foreach (int i in _dataManager.OpenedAvatars)
            {
                avatarsToPopulate.Remove(i);
            }

            foreach (var avatarData in avatarsToPopulate.Values)
            {
                // A Cost1 above zero picks the soft icon and price; otherwise Cost2 is shown with
                // the hard icon. For example, Cost1 0 and Cost2 50 shows 50 with the hard icon.
                bool isSoft = avatarData.Cost.Cost1 > 0;
                var sprite = isSoft ? _softIcon : _hardIcon;
                var text = isSoft ? avatarData.Cost.Cost1.ToString() : avatarData.Cost.Cost2.ToString();
                _avatarButtons[avatarData.Cost.SkinID].SetCost(text, sprite);
            }

            _deckSetuped = true;
        }
        

        public void AvatarBought()
        {
            SetNewAvatar(_selectedIndex);
            _avatarButtons[_selectedIndex].DisableCost();
            // Grows the owned list by one. For example, [1, 3] with _selectedIndex 5 becomes [1,
            // 3, 5]. The same new array is then given to both DataManager and the current save.
            int[] avatars = new int[_dataManager.OpenedAvatars.Length + 1];
            _dataManager.OpenedAvatars.CopyTo(avatars,0);
            avatars[avatars.Length - 1] = _selectedIndex;
            _gameSaveManager.CurrentSave.OpenedAvatars = _dataManager.OpenedAvatars = avatars;
            // This runs after both references are updated, so DataManager.OnAppLostFocus sees the
            // new avatar.
            _dataManager.OnAppLostFocus();
            
        }
        
        private void SetNewAvatar(int index)
        {
            _dataManager.CurrentAvatar = index;
            OnAvatarChanged?.Invoke(_avatarDataManager, index);
            // index must be a key in _avatarButtons; an id without a button throws
            // KeyNotFoundException.
            _selectionLight.position = _avatarButtons[index].transform.position;
            if (_firstAvatar == false)
            {
                _firstAvatar = true;
                Debug.Log("first avatar");
                ChallengeHandler.Instance.ChangeAvatar();
            }
        }

        private IEnumerator SetupSizeAwaiter()
        {
            // Waits until the end of the frame before reading the button positions.
            yield return new WaitForEndOfFrame();
            if (!_avatarButtons.ContainsKey(_dataManager.CurrentAvatar))
            {
                // An unknown current avatar falls back to id 1, which must itself have a button or
                // the next line throws.
                _dataManager.CurrentAvatar = 1;
            }
            _selectionLight.position = _avatarButtons[_dataManager.CurrentAvatar].transform.position;
        }
        
        private void OnBackButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            // Ignores back presses meant for other screens.
            if (screenType != CurrentScreen) return;
            HideScreen();
        }

        private void HideScreen()
        {
            CoverAllCanvas.Instance.FadeUp();
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;
            CanvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                Canvas.enabled = false;
            });
        }

        public override void OnEnableExtra()
        {
            // Subscribing here and unsubscribing in OnDisableExtra keeps the static back-button
            // event from reaching a disabled screen.
            BackButton.OnBackButtonPressed += OnBackButtonPressed;
        }

        public override void OnDisableExtra()
        {
            BackButton.OnBackButtonPressed -= OnBackButtonPressed;
        }

    }
}
