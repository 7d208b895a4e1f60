/*
 * Pooled pop-up text that shows a points amount at a position, grows in, drifts down and fades
 * out, then hands itself back to its PointsPlotter by id. SetUp must run once before Init, because
 * Init uses the text component that SetUp caches.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Script.GamePlay.HUD
{
	public class FloatingPoints : MonoBehaviour
	{
		[HideInInspector]
		public int id;
		private TextMeshProUGUI _textInstance;
		private Sequence _sequence;
		private PointsPlotter _owner;
		private Vector3 _startScale = new Vector3(0.8f, 0.01f, 0.1f), _endScale = new Vector3(0.1f, .1f, .1f);

		public void SetUp(PointsPlotter ownerRef)
		{
			_owner = ownerRef;
			_textInstance = GetComponent<TextMeshProUGUI>();
			gameObject.SetActive(false);
		}

		public void Init(Vector2 pos, int amount)
		{
			transform.position = pos;
			_textInstance.text = amount.ToString();
			// The drift target is 3 world units below the spawn point.
			float endPos = pos.y - 3.0f;
			_textInstance.alpha = 0;
			_textInstance.transform.localScale = _startScale;
			gameObject.SetActive(true);

			_sequence = DOTween.Sequence();
			_sequence.Append(_textInstance.transform.DOScale(_endScale, 0.3f));
			_sequence.Join(_textInstance.DOFade(1.0f, 0.1f));
			_sequence.Append(_textInstance.transform.DOMoveY(endPos, 1.0f).SetDelay(1.0f));
			// This fade-out's completion calls Dispose, which hides the object and returns it to
			// the pool.
			_sequence.Join(_textInstance.DOFade(0, 0.4f).SetDelay(1.5f).OnComplete(Dispose));
		}

		public void Dispose()
		{
			gameObject.SetActive(false);
			_owner.ReturnToPool(id);
		}
	}
}
