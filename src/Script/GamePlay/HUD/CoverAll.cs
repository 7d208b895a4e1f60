/*
 * Fades a full-screen canvas in and out through its CanvasGroup, and disables the Canvas while it
 * is hidden.
 */
using UnityEngine;
using DG.Tweening;

namespace Script.GamePlay.HUD
{
	public class CoverAll : MonoBehaviour
	{
		private Canvas _canvas;
		private CanvasGroup _canvasGroup;

		private void Awake()
		{
			_canvas = GetComponent<Canvas>();
			_canvas.enabled = false;
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		public void FadeUp()
		{
			_canvas.enabled = true;
			// Cancels a pending FadeDown, so its OnComplete cannot disable the canvas after this
			// fade-up.
			_canvasGroup.DOKill();
			_canvasGroup.DOFade(1f, 0.3f);
		}

		public void FadeDown()
		{
			_canvasGroup.DOFade(0f, 0.3f).SetDelay(0.5f).OnComplete(() =>
			{
				_canvas.enabled = false;
			});
		}
	}
}
