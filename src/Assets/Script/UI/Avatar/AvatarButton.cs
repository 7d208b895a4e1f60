/*
 * One avatar tile on the avatar page: the avatar's picture and, while it is locked, its price
 * with the coin or note icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI.Avatar
{
    public class AvatarButton : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _costHolder;
        [SerializeField] private TextMeshProUGUI _costText;
        [SerializeField] private Image _costIcon;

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
    }
}
