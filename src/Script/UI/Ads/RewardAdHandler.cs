/*
 * Keeps a single RewardAdHandler as the static Instance and starts it hidden. Its canvas is
 * disabled and its CanvasGroup takes no input and blocks no raycasts. A second copy, such as one
 * created on scene reload, destroys its own GameObject. Awake expects a Canvas and a CanvasGroup
 * on the same GameObject.
 */
using System;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Ads
{
    public class RewardAdHandler : MonoBehaviour
    {
        
        [Header("Alter these to set the rewards")]
        [Header("Time the ad is offered to the player")]
        [Header("Public properties")]
        public TextMeshProUGUI CoinsText;
        public TextMeshProUGUI NotesText;
        public Image TimerBar;
        public bool IsShowing => _canvas.enabled;
        /// <summary>
        /// Because this is static, one value is shared by all instances and readable without
        /// Instance; only this class can set it.
        /// </summary>
        public static int CashEarned { get; private set; }
        public static RewardAdHandler Instance { get; private set; }

        private Canvas _canvas;
        private CanvasGroup _canvasGroup;

        private int _levelToSkip;
        private int _timerTweenID;
        
        [SerializeField] private LocalizationParamsManager _localizationParams;
        [SerializeField] private Localize _localize;

        private Action<int> _completeAction;

        private void Awake()
        {
            // private static instance allows classes to speak to each other through static methods

            // destroy this component if there is already an instance, during scene reload for example
            if (Instance == null)
            {
                Instance = this;

                _canvas = GetComponent<Canvas>();
                _canvasGroup = GetComponent<CanvasGroup>();
                
                // Input is turned off on the CanvasGroup as well as hiding the canvas, so the
                // hidden panel cannot catch clicks.
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
                
                _canvas.enabled = false;
            }
            else
            {
                // Instance already exists
                Destroy(gameObject);
            }
        }
    }
}
