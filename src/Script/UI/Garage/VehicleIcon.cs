/*
 * Puts a vehicle sprite and its outline sprite onto three images, using the same outline sprite
 * for both outline images, and sizes each image to its sprite's native size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Garage
{
    public class VehicleIcon : MonoBehaviour
    {
        public Image Outline;
        public Image ShaderOutline;
        public Image Vehicle;

        public void Init(Sprite VehicleImage, Sprite OutlineImage)
        {
            Vehicle.sprite = VehicleImage;
            Outline.sprite = ShaderOutline.sprite = OutlineImage;
            Outline.SetNativeSize();
            ShaderOutline.SetNativeSize();
            Vehicle.SetNativeSize();
        }
    }
}
