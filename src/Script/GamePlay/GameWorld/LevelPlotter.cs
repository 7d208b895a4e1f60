/*
 * Loads the level numbered DataManager.Data.Level through LevelIO and spawns each stored vehicle
 * with VehiclePlotter. It then announces the ramp position, the finished stack and the stack
 * position through static events, in that order. Init must follow Awake, which finds both helpers.
 * HouseKeeping rebuilds the vehicles from the level data cached by Init.
 */
using Script.LevelEditor;
using UnityEngine;

namespace Script.GamePlay.GameWorld
{
    public class LevelPlotter : MonoBehaviour
    {
        public delegate void RampTypeChanged(int value);
        public static event RampTypeChanged OnRampTypeChanged;

        public delegate void RampPositionChanged(float value);
        public static event RampPositionChanged OnRampPositionChanged;

        public delegate void StackPositionChanged(float value);
        public static event StackPositionChanged OnStackPositionChanged;

        public delegate void AllStackCarsPlotted();
        public static event AllStackCarsPlotted OnAllStackCarsPlotted;

        public int RampType { get; set; }

        private LevelData_Struct _levelData;
        private LevelIO _levelIO;
        private VehiclePlotter _vehiclePlotter;

        // ------------------------------ BUILT-INS ----------------------------------
        
        private void Awake()
        {
            _levelIO = (LevelIO) FindObjectOfType(typeof(LevelIO));
            _vehiclePlotter = (VehiclePlotter) FindObjectOfType(typeof(VehiclePlotter));
        }

        // ------------------------------ METHODS ---------------------------
        
        public void Init()
        {
            Debug.Log("LevelPlotter::init");
            _levelData = _levelIO.LoadInGame(DataManager.Data.Level);
            // A LevelID of 0 marks a load that failed or is invalid, so no vehicles are spawned
            // and no events fire.
            if (_levelData.LevelID == 0) 
            {
                Debug.Log("Current Level is 0, and is invalid");
                return;
            }
            foreach (var vehicle in _levelData.Vehicles)
            {
                _vehiclePlotter.CreateInGameLoadedVehicle(vehicle);
            }

            // The implicit bool conversion of a Unity object is true only when a LevelEditor is in
            // the scene. Outside the editor, RampType keeps whatever value was last set.
            if ((LevelEditor.LevelEditor) FindObjectOfType(typeof(LevelEditor.LevelEditor))) // if we are loading in the editor
            {
                RampType = _levelData.RampType;
                OnRampTypeChanged?.Invoke(RampType);
            }
            OnRampPositionChanged?.Invoke(_levelData.TruckPosition);
            OnAllStackCarsPlotted?.Invoke();
            OnStackPositionChanged?.Invoke(_levelData.StackPosition);
        }

        public int GetTotalNumberOfJunkers()
        {
            // This counts the vehicles VehiclePlotter holds now, not the entries in the level
            // data.
            return _vehiclePlotter.GetAllVehicles().Length;
        }

        public void HouseKeeping()
        {
            // The old vehicles are disposed first so that re-spawning from the cached level data
            // does not duplicate them.
            _vehiclePlotter.Dispose();
            foreach (var vehicle in _levelData.Vehicles)
            {
                _vehiclePlotter.CreateInGameLoadedVehicle(vehicle);
            }
            OnRampTypeChanged?.Invoke(RampType);
            OnAllStackCarsPlotted?.Invoke();
        }
    }
}
