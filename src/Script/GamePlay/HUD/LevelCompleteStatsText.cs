/*
 * Controls one bonus row: showing or hiding toggles its parent, and SetZeroAlpha then FadeIn
 * reveal label and value over 0.1 seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
	public class LevelCompleteStatsText : MonoBehaviour
	{
		public TextMeshProUGUI StatText;
		private TextMeshProUGUI _thisText;

		public void EnableText()
		{
			gameObject.transform.parent.gameObject.SetActive(true);
		}

		public void HideText()
		{
			gameObject.transform.parent.gameObject.SetActive(false);
		}

		public void SetText(string copy)
		{
			if (_thisText == null)
			{
				_thisText = GetComponent<TextMeshProUGUI>();
			}

			_thisText.text = copy;
		}

		public void SetZeroAlpha()
		{
			if (_thisText == null)
			{
				_thisText = GetComponent<TextMeshProUGUI>();
			}
			

			_thisText.alpha = 0;
			StatText.alpha = 0;
		}

		/// <summary>
		/// _thisText is cached only by SetText or SetZeroAlpha, so call one first.
		/// </summary>
		public void FadeIn()
		{
			StatText.DOFade(1, 0.1f);
			_thisText.DOFade(1, 0.1f);
		}
	}
}
