/*
 * Drives a speedometer. Init parks it 600 units up and sets the needle to its minimum angle, and
 * Display and Hide slide it in and out. PlotData turns revs into a needle angle and shows speed as
 * a whole number. Init must run before PlotData, since it sets the angle range and the needle's
 * start.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Script.GamePlay.HUD
{
    public class Speedo : MonoBehaviour
    {
        public Vehicles    VehicleType;
        public RectTransform NeedleHolder;
        public TextMeshProUGUI SpeedDisplay;
        private Vector3          _rot;
        private RectTransform    _rectTransform;
        /// <summary>
        /// Needle angles on the z axis: 115 at zero revs down to -115 at full revs, or 90 to -90
        /// for the Pious vehicle.
        /// </summary>
        private float _minNeedleRot = 115;
        private float _maxNeedleRot = -115;
        private float _prevRotation;
        
        public void Init()
        {
            _rectTransform = GetComponent<RectTransform>();
            _rectTransform.anchoredPosition = Vector3.zero;
            _rectTransform.localRotation    = Quaternion.identity;
            _rectTransform.DOLocalMoveY(600, 0);

            if (VehicleType == Vehicles.Pious)
            {
                _minNeedleRot = 90;
                _maxNeedleRot = -90;
            }

            _rot = new Vector3(0, 0, _minNeedleRot);
            NeedleHolder.transform.localEulerAngles = _rot;
            _prevRotation                           = _minNeedleRot;
            SpeedDisplay.text                       = "0";
        }

        public void Display()
        {
            _rectTransform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutCirc);
        }

        public void Hide()
        {
            _rectTransform.DOLocalMoveY(600, 0.5f);
        }

        /// <param name="revs">0 - 1 </param>
        /// <param name="speed">0 - MaxSpeed </param>
        public void PlotData(float revs, float speed)
        {
            // The check reduces to the gap between the new and previous angle. Above 5 degrees the
            // needle moves only part of the way: from 115 toward a target of 0 with fixedDeltaTime
            // 0.02, it moves to 103.5.
            var rotation = Mathf.Lerp(_minNeedleRot, _maxNeedleRot, revs);
            
            // make movement slower
            if (Mathf.Abs(_minNeedleRot - rotation - (_minNeedleRot - _prevRotation)) > 5)
                rotation = Mathf.Lerp(_prevRotation, rotation, Time.fixedDeltaTime * 5); 
            
            _rot.z                                  = rotation;
            NeedleHolder.transform.localEulerAngles = _rot;
            // RoundToInt rounds halves to the even number, so a speed of 2.5 shows "2".
            SpeedDisplay.text                       = Mathf.RoundToInt(speed).ToString();
            _prevRotation                           = rotation;
        }
    }
}
