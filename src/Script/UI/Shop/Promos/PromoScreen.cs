/*
 * Promo shop panel that starts hidden and fades in or out over 0.2 seconds, like the boosts panel;
 * Start and OnBuyButtonPressed do nothing.
 */
using Script.Base;
using Script.Data;
using UnityEngine;
using DG.Tweening;

namespace Script.UI.Shop.Promos
{
	public class PromoScreen : MonoBehaviour
	{
		public PromoIcon MasterPromoIcon;
		private Canvas _canvas;
		private CanvasGroup _canvasGroup;
		public Sprite CoinsIcon;
		public Sprite NotesIcon;

		private void Awake()
		{
			_canvas = GetComponent<Canvas>();
			_canvas.enabled = false;
			_canvasGroup = GetComponent<CanvasGroup>();
			_canvasGroup.alpha = 0f;
		}

		private void Start()
		{
		}

		public void OnBuyButtonPressed(BoostIcon caller)
		{
		}

		public void Display()
		{
			_canvas.enabled = true;

			_canvasGroup.DOFade(1.0f, 0.2f)
			.OnComplete(() => { _canvasGroup.interactable = true; });
		}

		public void OnCloseButtonPressed()
		{
			// Clicks are blocked before the fade, and the canvas turns off when it ends.
			_canvasGroup.interactable = false;
			_canvasGroup.DOFade(0.0f, 0.2f)
			.OnComplete(() => { _canvas.enabled = false; });
		}
	}
}
