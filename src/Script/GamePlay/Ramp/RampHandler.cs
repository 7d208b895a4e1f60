/*
 * Shows one of three ramp models and poses its movable parts from hydraulic slider percentages.
 * The ramp type comes from the level editor or the saved DataManager value at Start, and later
 * from the editor's or plotter's ramp-type events. Each switch activates one ramp and its
 * hydraulic groups, then re-poses the parts at zero. OnHydraulicSliderChanged sends a 0..1 value
 * to a per-ramp update, which lerps angles, local X offsets and target heights and then aims
 * holders at their targets with Atan2. Ramp 3's section sliders share state, because a later
 * section's slide depends on the gap between two stored percentages.
 */
using Script.Base;
using Script.GamePlay.GameWorld;
using Script.LevelEditor;
using UnityEngine;

namespace Script.GamePlay.Ramp
{
    [ExecuteInEditMode]
    public class RampHandler : MonoBehaviour
    {
        /// <summary>
        /// Ramp type: 1 and 2 select those ramps, and any other value, including 0, falls through
        /// to ramp 3 in Start, rampTypeChanged and OnHydraulicSliderChanged.
        /// </summary>
        public int CurrentRampType = 1;

        /// <summary>
        /// World-space Y range for ramp 2's upper target; the slider percentage lerps between these
        /// two heights.
        /// </summary>
        private float Ramp2Holder2Target_minY = 4.1f;
        private float Ramp2Holder2Target_maxY = 19f;

        /// <summary>
        /// The _minX value is replaced in Start by the part's current local X. The _maxX value is
        /// not an absolute end but the span added to that base, so at 100% the pivot sits at base +
        /// 1.
        /// </summary>
        private float Ramp2Pivot2_minX = 10.32f;
        private float Ramp2Pivot2_maxX = 1f;

        /// <summary>
        /// Same base-plus-span scheme, except this span is subtracted, so the holder moves the
        /// opposite way as the slider rises.
        /// </summary>
        private float Ramp2Holder2_minX = 10.45f;
        private float Ramp2Holder2_maxX = 0.6f;

        private float Ramp2Holder2Section2_minX = 9.36f;
        private float Ramp2Holder2Section2_maxX = 2f;

        private float Ramp3Holder2Target_minY = 1.7f;
        private float Ramp3Holder2Target_maxY = 12f;

        /// <summary>
        /// Unlike the ramp-2 bases, the ramp-3 bases are not re-read in Start, so these literal
        /// values are the starting X of those parts.
        /// </summary>
        private float Ramp3Holder2Section2_minX = 2.838f;
        private float Ramp3Holder2Section2_maxX = 3.7f;

        private float Ramp3Holder3Target_minY = 3.8f;
        private float Ramp3Holder3Target_maxY = 19f;

        private float Ramp3Pivot3_minX = 6.39f;
        private float Ramp3Pivot3_maxX = 2.3f;

        private float Ramp3Holder3Section2_minX = 5.46f;
        private float Ramp3Holder3Section2_maxX = 2.4f;

        public GameObject Ramp1;
        public Transform Ramp1Holder;

        /// <summary>
        /// Lower angle bound in degrees, shared by ramp 1 and the first section of ramps 2 and 3.
        /// </summary>
        private const float MinAngle = 12f;

        /// <summary>
        /// World-space Y range for the first hydraulic group; each updateHydraulics method lerps
        /// its pieces' heights between such a min and max.
        /// </summary>
        private float Hydraulics_1_2_yPosMin = 0.9f;
        private float Hydraulics_1_2_yPosMax = 5.35f;

        private float Hydraulics_1_3_yPosMin = 0.4f;
        private float Hydraulics_1_3_yPosMax = 10f;

        private float Hydraulics_1_4_yPosMin = 0.5f;
        private float Hydraulics_1_4_yPosMax = 15.81f;

        private const float Ramp1Hydraulic1MaxAngle = 30f;

        [Header("Ramp 2")]
        public GameObject Ramp2;
        public Transform Ramp2Holder1;
        public Transform Ramp2Holder2;
        public Transform Ramp2Pivot2;
        public Transform Ramp2Holder2Target;

        public Transform Ramp2Holder2Section2;
        private float Hydraulics_2_2_yPosMin = -2.5f;
        private float Hydraulics_2_2_yPosMax = -1f;

        private float Hydraulics_2_3_yPosMin = -1.5f;
        private float Hydraulics_2_3_yPosMax = 1f;

        private float Hydraulics_2_4_yPosMin = -1.5f;
        private float Hydraulics_2_4_yPosMax = 2f;

        private const float Ramp2Hydraulic2MaxAngle = 28f;

        [Header("Ramp 3")]
        public GameObject Ramp3;
        public Transform Ramp3Holder1;
        public Transform Ramp3Holder2;
        public Transform Ramp3Holder3;
        public Transform Ramp3Pivot2;
        public Transform Ramp3Holder2Target;

        public Transform Ramp3Holder2Section2;

        public Transform Ramp3Pivot3;
        public Transform Ramp3Holder3Target;

        public Transform Ramp3Holder3Section2;
        /// <summary>
        /// Last percentages passed to updateRamp3Hydraulic1 and updateRamp3Hydraulic2. Each of
        /// those methods recomputes the slide of the later parts from their difference, so both
        /// values must be remembered.
        /// </summary>
        private float _ramp3Section1Percentage;
        private float _ramp3Section2Percentage;


        [Header("Hydraulics")] 
        public Transform Hydraulics_1_2;
        
        public Transform Hydraulics_1_3;
        public Transform Hydraulics_1_4;

        private float Hydraulics_3_2_yPosMin = 1f;
        private float Hydraulics_3_2_yPosMax = 2.6f;

        private float Hydraulics_3_3_yPosMin = 1f;
        private float Hydraulics_3_3_yPosMax = 6f;

        private float Hydraulics_3_4_yPosMin = 1f;
        private float Hydraulics_3_4_yPosMax = 9f;

        public Transform Hydraulics_2_1;
        public Transform Hydraulics_2_2;
        public Transform Hydraulics_2_3;
        public Transform Hydraulics_2_4;
        
        public Transform Hydraulics_3_1;
        public Transform Hydraulics_3_2;
        public Transform Hydraulics_3_3;
        public Transform Hydraulics_3_4;
        private DataManager _dataManager;

        /// <summary>
        /// Picks the ramp type, records the ramp-2 bases, then applies the same show-and-reset
        /// steps as rampTypeChanged. When GameController.Instance is null, the serialized
        /// CurrentRampType is used as it is.
        /// </summary>
        private void Start()
        {
            if (GameController.Instance != null)
            {
                var editor = (LevelEditor.LevelEditor) FindObjectOfType(typeof(LevelEditor.LevelEditor));
                if (editor != null)
                {
                    // Adding 1 turns the editor's CurrentRamp value 0 into ramp type 1, 1 into 2,
                    // and so on.
                    CurrentRampType = (int) editor.CurrentRamp + 1;
                }
                else
                {
                    // Without a level editor in the scene, the ramp type saved in DataManager is
                    // used.
                    _dataManager = Context.Instance.Get<DataManager>();
                    CurrentRampType = _dataManager.Ramp;
                }
            }

            // These bases are captured before any update moves the parts. The updates below add
            // offsets to them, so reading them after a non-zero update would shift the whole
            // range.
            Ramp2Pivot2_minX = Ramp2Pivot2.localPosition.x;
            Ramp2Holder2_minX = Ramp2Holder2.localPosition.x;
            Ramp2Holder2Section2_minX = Ramp2Holder2Section2.localPosition.x;
            
            // Exactly one of the three ramp objects stays active.
            if (CurrentRampType == 1)
            {
                Ramp1.SetActive(true);
                Ramp2.SetActive(false);
                Ramp3.SetActive(false);
            }
            else if (CurrentRampType == 2)
            {
                Ramp1.SetActive(false);
                Ramp2.SetActive(true);
                Ramp3.SetActive(false);
            }
            else
            {
                Ramp1.SetActive(false);
                Ramp2.SetActive(false);
                Ramp3.SetActive(true);
            }

            // Zero puts every ramp-2 and ramp-3 part, and all three hydraulic groups, at its
            // starting pose. These calls run whatever the ramp type, so every referenced Transform
            // must be assigned. updateRamp3Hydraulic2 also resets _ramp3Section2Percentage to 0,
            // while _ramp3Section1Percentage keeps its last value.
            updateRamp2Hydraulic1(0f);
            updateRamp2Hydraulic2(0f);
            updateRamp3Hydraulic2(0f);
            updateRamp3Hydraulic3(0f);

            // The second hydraulic group shows for ramps 2 and 3, and the third group only for
            // ramp 3; the first group is never hidden here.
            var active = CurrentRampType != 1;
            Hydraulics_2_1.gameObject.SetActive(active);
            Hydraulics_2_2.gameObject.SetActive(active);
            Hydraulics_2_3.gameObject.SetActive(active);
            Hydraulics_2_4.gameObject.SetActive(active);

            active = CurrentRampType == 3;
            Hydraulics_3_1.gameObject.SetActive(active);
            Hydraulics_3_2.gameObject.SetActive(active);
            Hydraulics_3_3.gameObject.SetActive(active);
            Hydraulics_3_4.gameObject.SetActive(active);
        }

        /// <summary>
        /// The editor and plotter events are static, so the handlers are removed again in
        /// OnDisable; otherwise a disabled or destroyed handler would still be called.
        /// </summary>
        private void OnEnable()
        {
            LevelEditor.LevelEditor.OnRampTypeChanged += rampTypeChanged;
            LevelPlotter.OnRampTypeChanged += rampTypeChanged;
        }

        private void OnDisable()
        {
            LevelEditor.LevelEditor.OnRampTypeChanged -= rampTypeChanged;
            LevelPlotter.OnRampTypeChanged -= rampTypeChanged;
        }

        #region Switch Ramp

        /// <summary>
        /// Stores the new type on the GameController when one exists, then repeats Start's
        /// show-and-reset steps. The ramp-2 bases are not re-read, so the values captured in Start
        /// stay in use.
        /// </summary>
        private void rampTypeChanged(int rampValue)
        {
            if (GameController.Instance != null) 
                GameController.Instance.CurrentRampType = rampValue;
            
            CurrentRampType = rampValue;
            
            if (CurrentRampType == 1)
            {
                Ramp1.SetActive(true);
                Ramp2.SetActive(false);
                Ramp3.SetActive(false);
            }
            else if (CurrentRampType == 2)
            {
                Ramp1.SetActive(false);
                Ramp2.SetActive(true);
                Ramp3.SetActive(false);
            }
            else
            {
                Ramp1.SetActive(false);
                Ramp2.SetActive(false);
                Ramp3.SetActive(true);
            }

            updateRamp2Hydraulic1(0f);
            updateRamp2Hydraulic2(0f);
            updateRamp3Hydraulic2(0f);
            updateRamp3Hydraulic3(0f);
            
            var active = CurrentRampType != 1;
            Hydraulics_2_1.gameObject.SetActive(active);
            Hydraulics_2_2.gameObject.SetActive(active);
            Hydraulics_2_3.gameObject.SetActive(active);
            Hydraulics_2_4.gameObject.SetActive(active);

            active = CurrentRampType == 3;
            Hydraulics_3_1.gameObject.SetActive(active);
            Hydraulics_3_2.gameObject.SetActive(active);
            Hydraulics_3_3.gameObject.SetActive(active);
            Hydraulics_3_4.gameObject.SetActive(active);
        }

        #endregion

        /// <summary>
        /// Mathf.Lerp clamps its factor, so percentages outside 0..1 act as 0 or 1. For ramp 1
        /// every slider number drives the single hydraulic. Ramp 2 uses slider numbers 1 and 2,
        /// ramp 3 uses 1 to 3, and any other number does nothing.
        /// </summary>
        public void OnHydraulicSliderChanged(float percentage, int rampNumber)
        {
            if (CurrentRampType == 1)
            {
                updateRamp1Hydraulic1(percentage);
            }
            else if (CurrentRampType == 2)
            {
                if (rampNumber == 1)
                {
                    updateRamp2Hydraulic1(percentage);
                }
                else if (rampNumber == 2)
                {
                    updateRamp2Hydraulic2(percentage);
                }
            }
            else
            {
                // Ramp 3's slider numbers don't follow section order: slider 1 poses Holder3,
                // slider 2 tilts Holder1, and slider 3 raises Holder2's target.
                if (rampNumber == 1) updateRamp3Hydraulic3(percentage);
                else if (rampNumber == 2)
                    updateRamp3Hydraulic1(percentage);
                else if (rampNumber == 3)
                    updateRamp3Hydraulic2(percentage);
            }
        }

        /// <summary>
        /// Tilts ramp 1's holder about local Z; for example, 0.5 gives Lerp(12, 30, 0.5) = 21
        /// degrees.
        /// </summary>
        private void updateRamp1Hydraulic1(float percentage)
        {
            var angle = Mathf.Lerp(MinAngle, Ramp1Hydraulic1MaxAngle, percentage);

            Ramp1Holder.localEulerAngles = new Vector3(0f, 0f, angle);
            updateHydraulics1(percentage);
        }

        /// <summary>
        /// Sets only the world Y of each piece; for example, at 0.5 Hydraulics_1_2 goes to 0.9 +
        /// 0.5 * (5.35 - 0.9) = 3.125. Going through a Vector2 drops Z, so writing the value back
        /// sets each piece's world Z to 0.
        /// </summary>
        private void updateHydraulics1(float percentage)
        {
            Vector2 pos = Hydraulics_1_2.position;
            pos.y = Mathf.Lerp(Hydraulics_1_2_yPosMin, Hydraulics_1_2_yPosMax, percentage);
            Hydraulics_1_2.position = pos;

            pos = Hydraulics_1_3.position;
            pos.y = Mathf.Lerp(Hydraulics_1_3_yPosMin, Hydraulics_1_3_yPosMax, percentage);
            Hydraulics_1_3.position = pos;

            pos = Hydraulics_1_4.position;
            pos.y = Mathf.Lerp(Hydraulics_1_4_yPosMin, Hydraulics_1_4_yPosMax, percentage);
            Hydraulics_1_4.position = pos;
        }

        /// <summary>
        /// Same scheme for the second group, including the Z reset; Hydraulics_2_1 is only shown or
        /// hidden, never moved.
        /// </summary>
        private void updateHydraulics2(float percentage)
        {
            Vector2 pos = Hydraulics_2_2.position;
            pos.y = Mathf.Lerp(Hydraulics_2_2_yPosMin, Hydraulics_2_2_yPosMax, percentage);
            Hydraulics_2_2.position = pos;

            pos = Hydraulics_2_3.position;
            pos.y = Mathf.Lerp(Hydraulics_2_3_yPosMin, Hydraulics_2_3_yPosMax, percentage);
            Hydraulics_2_3.position = pos;

            pos = Hydraulics_2_4.position;
            pos.y = Mathf.Lerp(Hydraulics_2_4_yPosMin, Hydraulics_2_4_yPosMax, percentage);
            Hydraulics_2_4.position = pos;
        }
        
        /// <summary>
        /// Same scheme for the third group; for example, at 0.5 Hydraulics_3_4 goes to 1 + 0.5 * 8
        /// = 5.
        /// </summary>
        private void updateHydraulics3(float percentage)
        {
            Vector2 pos = Hydraulics_3_2.position;
            pos.y = Mathf.Lerp(Hydraulics_3_2_yPosMin, Hydraulics_3_2_yPosMax, percentage);
            Hydraulics_3_2.position = pos;

            pos = Hydraulics_3_3.position;
            pos.y = Mathf.Lerp(Hydraulics_3_3_yPosMin, Hydraulics_3_3_yPosMax, percentage);
            Hydraulics_3_3.position = pos;

            pos = Hydraulics_3_4.position;
            pos.y = Mathf.Lerp(Hydraulics_3_4_yPosMin, Hydraulics_3_4_yPosMax, percentage);
            Hydraulics_3_4.position = pos;
        }

        /// <summary>
        /// Ramp 2's upper section: slides Section2 out, raises the target, then turns Holder2 to
        /// point from Pivot2 at the target. It moves the first hydraulic group, not the second.
        /// </summary>
        private void updateRamp2Hydraulic1(float percentage)
        {
            // For example, at 0.5 Section2 ends at its Start-captured base + 1.
            var value = Mathf.Lerp(0f, Ramp2Holder2Section2_maxX, percentage);
            var pos = Ramp2Holder2Section2.localPosition;
            pos.x = Ramp2Holder2Section2_minX + value;
            Ramp2Holder2Section2.localPosition = pos;

            value = Mathf.Lerp(Ramp2Holder2Target_minY, Ramp2Holder2Target_maxY, percentage);
            pos = Ramp2Holder2Target.position;
            pos.y = value;
            Ramp2Holder2Target.position = pos;

            // Atan2 of the pivot-to-target direction gives the world Z angle in degrees. If both
            // points coincide, the direction is zero and the angle comes out as 0.
            var v3 = pos - Ramp2Pivot2.position;
            v3.Normalize();
            var targetangle = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            Ramp2Holder2.rotation = Quaternion.Euler(0, 0, targetangle);
            updateHydraulics1(percentage);
        }

        /// <summary>
        /// Ramp 2's lower section: tilts Holder1 between 12 and 28 degrees, slides Pivot2 forward
        /// and Holder2 back, and drops Holder2 up to 0.5 below the pivot. It then re-aims Holder2
        /// at the target, which stays where it was. At 1, pivot X is base + 1, holder X is base -
        /// 0.6, and holder Y is pivot Y - 0.5.
        /// </summary>
        private void updateRamp2Hydraulic2(float percentage)
        {
            var angle = Mathf.Lerp(MinAngle, Ramp2Hydraulic2MaxAngle, percentage);

            Ramp2Holder1.localEulerAngles = new Vector3(0f, 0f, angle);

            var value = Mathf.Lerp(0f, Ramp2Pivot2_maxX, percentage);
            var pos = Ramp2Pivot2.localPosition;
            pos.x = Ramp2Pivot2_minX + value;
            Ramp2Pivot2.localPosition = pos;

            value = Mathf.Lerp(0f, Ramp2Holder2_maxX, percentage);
            pos = Ramp2Holder2.localPosition;
            pos.x = Ramp2Holder2_minX - value;
            Ramp2Holder2.localPosition = pos;

            // Pivot2's world Y is read only after the steps above have moved it, so Holder2
            // follows the pivot's current height.
            value = Mathf.Lerp(0f, -0.5f, percentage);
            var y = Ramp2Pivot2.position.y;
            pos = Ramp2Holder2.position;
            pos.y = y + value;
            Ramp2Holder2.position = pos;

            // Here the angle is taken from Holder2's own new position rather than from Pivot2.
            var v3 = Ramp2Holder2Target.position - pos;
            v3.Normalize();
            var targetangle = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            Ramp2Holder2.rotation = Quaternion.Euler(0, 0, targetangle);
            updateHydraulics2(percentage);
        }

        /// <summary>
        /// Ramp 3's first section reuses ramp 2's angle limit and Pivot2 range for Ramp3Pivot2,
        /// including the base captured from Ramp2Pivot2 in Start. After aiming Holder2, it also
        /// re-slides the later parts, because their offset depends on this section's percentage.
        /// </summary>
        private void updateRamp3Hydraulic1(float percentage)
        {
            _ramp3Section1Percentage = percentage;
            var angle = Mathf.Lerp(MinAngle, Ramp2Hydraulic2MaxAngle, percentage);

            Ramp3Holder1.localEulerAngles = new Vector3(0f, 0f, angle);

            var value = Mathf.Lerp(0f, Ramp2Pivot2_maxX, percentage);
            var pos = Ramp3Pivot2.localPosition;
            pos.x = Ramp2Pivot2_minX + value;
            Ramp3Pivot2.localPosition = pos;

            var y = Ramp3Pivot2.position.y;
            pos = Ramp3Holder2.position;
            pos.y = y;
            Ramp3Holder2.position = pos;

            var v3 = Ramp3Holder2Target.position - pos;
            v3.Normalize();
            var targetangle = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            Ramp3Holder2.rotation = Quaternion.Euler(0, 0, targetangle);

            // The later parts slide by how far the second section's percentage exceeds this one.
            // For example, 0.8 and 0.3 give 0.5, so Section2 goes to 2.838 + 0.5 * 3.7 = 4.688 and
            // Pivot3 to 6.39 + 0.5 * 2.3 = 7.54. If this section is at or above the other, both
            // parts stay at their bases.
            var difPerc = _ramp3Section2Percentage - _ramp3Section1Percentage;
            if (difPerc < 0f)
                difPerc = 0f;

            var value2 = Mathf.Lerp(0, Ramp3Holder2Section2_maxX, difPerc);
            pos = Ramp3Holder2Section2.localPosition;
            pos.x = Ramp3Holder2Section2_minX + value2;
            Ramp3Holder2Section2.localPosition = pos;

            value = Mathf.Lerp(0f, Ramp3Pivot3_maxX, difPerc);
            pos = Ramp3Pivot3.localPosition;
            pos.x = Ramp3Pivot3_minX + value;
            Ramp3Pivot3.localPosition = pos;

            updateHydraulics2(percentage);
        }

        /// <summary>
        /// Ramp 3's second section: stores its percentage and redoes the gap-based slide shared
        /// with updateRamp3Hydraulic1. It then raises Holder2's target from 1.7 to 12 world Y and
        /// aims Holder2 from Ramp3Pivot2. Finally it brings Holder3 level with the moved Pivot3 and
        /// re-aims it.
        /// </summary>
        private void updateRamp3Hydraulic2(float percentage)
        {
            _ramp3Section2Percentage = percentage;
            var difPerc = _ramp3Section2Percentage - _ramp3Section1Percentage;
            if (difPerc < 0f)
                difPerc = 0f;

            var value2 = Mathf.Lerp(0f, Ramp3Holder2Section2_maxX, difPerc);
            var pos = Ramp3Holder2Section2.localPosition;
            pos.x = Ramp3Holder2Section2_minX + value2;
            Ramp3Holder2Section2.localPosition = pos;

            var value = Mathf.Lerp(0f, Ramp3Pivot3_maxX, difPerc);
            pos = Ramp3Pivot3.localPosition;
            pos.x = Ramp3Pivot3_minX + value;
            Ramp3Pivot3.localPosition = pos;

            value = Mathf.Lerp(Ramp3Holder2Target_minY, Ramp3Holder2Target_maxY, percentage);
            pos = Ramp3Holder2Target.position;
            pos.y = value;
            Ramp3Holder2Target.position = pos;

            var v3 = pos - Ramp3Pivot2.position;
            v3.Normalize();
            var targetangle = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            Ramp3Holder2.rotation = Quaternion.Euler(0, 0, targetangle);

            // Pivot3 has just been slid, so Holder3 takes its fresh world Y before its angle is
            // computed from Pivot3 to Holder3Target.
            value = Ramp3Pivot3.position.y;
            pos = Ramp3Holder3.position;
            pos.y = value;
            Ramp3Holder3.position = pos;

            v3 = Ramp3Holder3Target.position - Ramp3Pivot3.position;
            v3.Normalize();
            targetangle = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            Ramp3Holder3.rotation = Quaternion.Euler(0, 0, targetangle);
            updateHydraulics3(percentage);
        }

        /// <summary>
        /// Ramp 3's third section: slides Holder3Section2 by up to 2.4, raises Holder3Target from
        /// 3.8 to 19 world Y, and aims Holder3 from Pivot3. It drives the first hydraulic group.
        /// Holder3's height stays as the last updateRamp3Hydraulic2 call left it.
        /// </summary>
        private void updateRamp3Hydraulic3(float percentage)
        {
            var value = Mathf.Lerp(0f, Ramp3Holder3Section2_maxX, percentage);
            var pos = Ramp3Holder3Section2.localPosition;
            pos.x = Ramp3Holder3Section2_minX + value;
            Ramp3Holder3Section2.localPosition = pos;

            value = Mathf.Lerp(Ramp3Holder3Target_minY, Ramp3Holder3Target_maxY, percentage);
            pos = Ramp3Holder3Target.position;
            pos.y = value;
            Ramp3Holder3Target.position = pos;

            var v3 = pos - Ramp3Pivot3.position;
            v3.Normalize();
            var targetangle = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            Ramp3Holder3.rotation = Quaternion.Euler(0, 0, targetangle);
            updateHydraulics1(percentage);
        }
    }
}
