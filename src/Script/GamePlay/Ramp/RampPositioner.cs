/*
 * Shifts the truck, ramp, stack and two picture-in-picture cameras along X when the level editor
 * or plotter changes the ramp position. Each shift is applied to the stored original positions, so
 * repeated events replace earlier ones rather than add up, and the originals must be set before
 * the first event.
 */
using Script.GamePlay.GameWorld;
using Script.LevelEditor;
using UnityEngine;

namespace Script.GamePlay.Ramp
{
    [ExecuteInEditMode]
    public class RampPositioner : MonoBehaviour
    {
        public Transform Truck;
        public Transform RampHolder;
        public Transform StackHolder;
        public Transform CameraPiPStack;
        public Transform CameraPiPRamp;
        public Vector2 TruckOriginalPos;
        public Vector2 RampHolderOriginalPos;
        public Vector2 StackHolderOriginalPos;
        public Vector3 CameraPiPStackOriginalPos;
        public Vector3 CameraPiPRampOriginalPos;

        private void OnEnable()
        {
            LevelEditor.LevelEditor.OnRampPositionChanged += positionChanged;
            LevelPlotter.OnRampPositionChanged += positionChanged;
        }

        private void OnDisable()
        {
            LevelEditor.LevelEditor.OnRampPositionChanged -= positionChanged;
            LevelPlotter.OnRampPositionChanged -= positionChanged;
        }

        /// <summary>
        /// The truck and ramp move by the value, while the stack and both cameras move by twice it;
        /// for example, 3 puts the truck at original X + 3 and the stack holder at original X + 6.
        /// The Vector2 positions write Z as 0. The stack holder and stack camera are placed in
        /// world space, the rest in local space.
        /// </summary>
        private void positionChanged(float value)
        {
            var pos = TruckOriginalPos;
            pos.x += value;
            Truck.localPosition = pos;

            pos = RampHolderOriginalPos;
            pos.x += value;
            RampHolder.localPosition = pos;

            pos = StackHolderOriginalPos;
            pos.x += value * 2f;
            StackHolder.position = pos;

            var pos2 = CameraPiPStackOriginalPos;
            pos2.x += value * 2f;
            CameraPiPStack.position = pos2;

            pos2 = CameraPiPRampOriginalPos;
            pos2.x += value * 2f;
            CameraPiPRamp.localPosition = pos2;
        }
    }
}
