/*
 * Shows a share panel for an encoded gameplay recording. Display resets the panel and fades it in,
 * and Update mirrors the progress reported through OnFileSaveProgressAction. OnFileSavedAction
 * unlocks the Facebook and gallery buttons, and either share button or the close button fades the
 * panel out. The two public actions are filled in Awake, so whatever reports the encoding must
 * read them after Awake has run.
 */
using System;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
    public class SocialShare : MonoBehaviour
    {
        public Button FBButton, GalleryButton, CloseButton;
        public TextMeshProUGUI InstructionsText, WaitText;
        public RawImage PlayBackWindow;
        public Image ProgressBar;
        private GameObject _progressBarHolder;
        private float progress = 0f;
        private bool _savingToFB = false;
        private float _animFlipFlop;
        private Canvas   _canvas;
        private CanvasGroup _canvasGroup;
        public Button FBbutton, Gallerybutton;
        public TextMeshProUGUI HiddenLocaliseText;
  	private Localize _hiddenLocalise;
        
        private void Awake()
        {
            _canvas         = GetComponent<Canvas>();
            _canvas.enabled = false;
            _canvasGroup    = GetComponent<CanvasGroup>();
            _canvasGroup.interactable   = false;
            _canvasGroup.blocksRaycasts = false;
            _progressBarHolder = ProgressBar.transform.parent.gameObject;
            _hiddenLocalise    = HiddenLocaliseText.GetComponent<Localize>();
            _animFlipFlop      = 0.1f;
            // Disabling the component stops Update from running until Display's fade completes.
            enabled            = false;
            OnFileSaveProgressAction = OnFileSaveProgressCallBack;
            OnFileSavedAction        = OnFileSaved;
        }

        public void SetButtonState(Button button, Color color, bool enable)
        {
            button.image.color = color;
            button.enabled = enable;
        }

        /// <summary>
        /// The share buttons stay disabled until OnFileSaved reports the save, and input opens only
        /// after the 0.2 s fade.
        /// </summary>
        public void Display()
        {
            enabled         = false;
            CloseButton.gameObject.SetActive(true);
            _progressBarHolder.SetActive(true);
            ProgressBar.fillAmount = 0;
            InstructionsText.enabled = true;
            WaitText.enabled         = true;
            _canvas.enabled          = true;
            FBButton.enabled         = false;
            GalleryButton.enabled    = false;
            _canvasGroup.DOFade(1, 0.2f).OnComplete(() =>
                                                    {
                                                        _canvasGroup.interactable   = true;
                                                        _canvasGroup.blocksRaycasts = true;
                                                        enabled                     = true;
                                                    });
        }
        public Action<int, float> OnFileSaveProgressAction;
        public Action<int, string> OnFileSavedAction;
  
        /// <summary>
        /// progressAmount is taken as a 0 to 1 fraction, which Update shows both as bar fill and as
        /// a percent.
        /// </summary>
        public void OnFileSaveProgressCallBack(int id, float progressAmount)
        {
            progress = progressAmount;
        }

        private void Update()
        {
            ProgressBar.fillAmount = progress;
            progress.ToString("0");

            // For example, progress 0.42 gives a fill of 0.42 and the text "Encoding-42%".
            WaitText.text = "Encoding-" + (progress*100).ToString("0") + "%";

            _animFlipFlop -= Time.deltaTime;
            if(_animFlipFlop > 0f) return;
            _animFlipFlop = 0.05f;
        }

        /// <summary>
        /// Leaves the component enabled and the progress bar holder active; only the canvas and its
        /// input are turned off after the 0.2 s fade.
        /// </summary>
        private void hide()
        {
            _progressBarHolder.SetActive(true);
            _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
                                                    {
                                                        _canvas.enabled             = false;
                                                        _canvasGroup.interactable   = false;
                                                        _canvasGroup.blocksRaycasts = false;
                                                    });
        }

        /// <summary>
        /// Joins the file name to Application.persistentDataPath with a forward slash.
        /// </summary>
        private string getPath(string filenName)
        {
            return Application.persistentDataPath + "/" + filenName;
        }
        
        /// <summary>
        /// Grants the replay-share bonus through ChallengeHandler and closes the panel; the built
        /// path is only logged.
        /// </summary>
        public void OnFBButtonPressed()
        {
            Debug.Log("FB sharing selected");
            var path = getPath("gameplay.gif");
            ChallengeHandler.Instance.shareReplayBonusEarned();
            Debug.Log(path);
            hide();
        }
        
        private void ShareCallback() => DataManager.Data.XP += 100;
        
        /// <summary>
        /// Each missing storage permission is requested separately, and the panel is then closed
        /// without checking the answer.
        /// </summary>
        public void OnGalleryButtonPressed()
        {
            if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite)) 
            { 
                Permission.RequestUserPermission(Permission.ExternalStorageWrite); 
            }

            if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
            {
                Permission.RequestUserPermission(Permission.ExternalStorageRead);
            }
            
            var path = "DCIM/Camera";
 
            Debug.Log("Gallery sharing selected");
        
            Debug.Log(path);
            hide();
        }

        public void OnCloseButtonPressed()
        {
            hide();
        }

        private void progressUpdated(int ignore, float value)
        {
            progress = value;
            Debug.Log("Progress Updated");
        }

        /// <summary>
        /// Turns both share buttons on and sets their images to opaque white.
        /// </summary>
        private void OnFileSaved(int arg1, string saveLocation)
        {
            Debug.Log("Gif SAVED buttons ON");
            FBButton.enabled      = true;
            GalleryButton.enabled = true;
            GalleryButton.image.color    = new Color(1,1,1,1f);
            FBButton.image.color = new Color(1,1,1,1f);
        }
    }
}
