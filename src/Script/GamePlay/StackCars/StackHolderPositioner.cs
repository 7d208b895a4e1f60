/*
 * Moves the stack holder, crash-zone camera point and stack camera along X by an offset from the
 * level editor or the in-game plotter. Each move starts from fixed original X values, so offsets
 * never accumulate. The two sources differ only for the stack holder: the editor moves it in world
 * space by the full amount, the plotter in local space by half.
 */
using Script.GamePlay.GameWorld;
using Script.LevelEditor;
using UnityEngine;

namespace Script.GamePlay.StackCars
{
    [ExecuteInEditMode]
    public class StackHolderPositioner : MonoBehaviour
    {
        public Transform StackHolder;
        public float StackOriginalXPos = 215f;
        public Transform CrashZoneCameraPoint;
        public float CrashZoneOriginalXPos = 114.5f;
        public Transform CameraStack;
        public float CameraStackOriginalXPos = 230f;

        private void OnEnable()
        {
            LevelEditor.LevelEditor.OnStackPositionChanged += stackMoved;
            LevelPlotter.OnStackPositionChanged += stackMovedInGame;
        }

        private void OnDisable()
        {
            LevelEditor.LevelEditor.OnStackPositionChanged -= stackMoved;
            LevelPlotter.OnStackPositionChanged -= stackMovedInGame;
        }

        /// <summary>
        /// For example, 10 gives stack world X 225, crash point local X 119.5 and camera world X
        /// 240.
        /// </summary>
        private void stackMoved(float amount)
        {
            var pos = StackHolder.position;
            pos.x = StackOriginalXPos + amount;
            StackHolder.position = pos;
            
            pos = CrashZoneCameraPoint.localPosition;
            pos.x = CrashZoneOriginalXPos + amount * .5f;
            CrashZoneCameraPoint.localPosition = pos;
            
            pos = CameraStack.position;
            pos.x = CameraStackOriginalXPos + amount;
            CameraStack.position = pos;
        }

        /// <summary>
        /// For example, 10 gives stack local X 220, while the crash point and camera match the
        /// editor case.
        /// </summary>
        private void stackMovedInGame(float amount)
        {
            var pos = StackHolder.localPosition;
            pos.x = StackOriginalXPos + amount * .5f;
            StackHolder.localPosition = pos;
            
            pos = CrashZoneCameraPoint.localPosition;
            pos.x = CrashZoneOriginalXPos + amount * .5f;
            CrashZoneCameraPoint.localPosition = pos;
            
            pos = CameraStack.position;
            pos.x = CameraStackOriginalXPos + amount;
            CameraStack.position = pos;            
        }
    }
}
