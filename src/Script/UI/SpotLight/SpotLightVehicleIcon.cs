/*
 * Draws one skin slot in the spotlight roulette. The vehicle sprite is hidden for a locked skin
 * except while that skin is highlighted, and both glow images show only while it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.SpotLight
{
    public class SpotLightVehicleIcon : MonoBehaviour
    {
        public Image Outline;
        public Image SelectedGlow;
        public Image SelectedGlow2;
        public Image Vehicle;

        private bool _unlocked;

        void Awake()
        {
            SelectedGlow.enabled = false;
            SelectedGlow2.enabled = false;
        }

        public void Init(Sprite VehicleImage, Sprite OutlineImage)
        {
            Vehicle.sprite = VehicleImage;
            Outline.sprite = OutlineImage;
            
            Outline.SetNativeSize();
            Vehicle.SetNativeSize();
            
            SelectedGlow.enabled = false;
            SelectedGlow2.enabled = false;
        }

        public void IsUnlockedAlready(bool isUnlocked)
        {
            _unlocked = isUnlocked;
            Vehicle.enabled = _unlocked;
        }

        public void SetAsSelected()
        {
            SelectedGlow.enabled = true;
            SelectedGlow2.enabled = true;
            Vehicle.enabled = true;
        }

        public void Deselected()
        {
            SelectedGlow.enabled = false;
            SelectedGlow2.enabled = false;
            // Only locked skins disappear again when the highlight moves on. Unlocked ones stay
            // visible.
            if (!_unlocked)
            {
                Vehicle.enabled = false;
            }
        }
    }
}
