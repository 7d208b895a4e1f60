/*
 * One avatar tile on the avatar page: the avatar's picture and, while it is locked, its price
 * with the coin or note icon. A click on the tile is handed to the page that made it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Script.UI.Avatar
{
    public class AvatarButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _costHolder;
        [SerializeField] private TextMeshProUGUI _costText;
        [SerializeField] private Image _costIcon;

        private Action _onClick;

        public void Init(Sprite sprite, Action onClick)
        {
            _icon.sprite = sprite;
            _onClick = onClick;
        }

        public void SetCost(string text, Sprite icon)
        {
            _costHolder.SetActive(true);
            _costText.text = text;
            _costIcon.sprite = icon;
        }

        public void DisableCost()
        {
            _costHolder.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick?.Invoke();
        }
    }
}
