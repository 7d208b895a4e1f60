/*
 * Picks which vehicle prefab the player drives and builds it. Awake indexes PlayerVehicles by
 * VehicleType and subscribes to the garage's selection event. Init and Restart instantiate the
 * selected prefab and hand it, with its skin and engine data, to the Player. The chosen vehicle is
 * a snapshot taken from DataManager; it changes on garage selection or through SetCurrentVehicle.
 */
using System.Collections.Generic;
using Script.Base;
using Script.UI.Garage;
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class VehicleSetUp : MonoBehaviour
    {
        public struct VehicleParams
        {
            public Vehicles Vehicle;
            public int Skin;
        }
        
        public VehicleReferences[] PlayerVehicles;
        private Dictionary<Vehicles, VehicleReferences> _lookUp;
        private Player _player;
        private DataManager _dataManager;
        /// <summary>
        /// Vehicle and skin used by SetUp; it can differ from DataManager's current choice after
        /// SetCurrentVehicle.
        /// </summary>
        private VehicleParams _currentVehicle;

        public VehicleParams GetCurrentPlayerVehicleParams()
        {
            return new VehicleParams() { Vehicle = _dataManager.CurrentVehicle, Skin = _dataManager.CurrentSkin };
        }

        void Awake()
        {
            _lookUp = new Dictionary<Vehicles, VehicleReferences>(PlayerVehicles.Length);
            _dataManager = Context.Instance.Get<DataManager>();

            foreach(var PlayerVehicle in PlayerVehicles)
            {
                // Dictionary.Add throws ArgumentException if two entries share a VehicleType.
                _lookUp.Add(PlayerVehicle.VehicleType, PlayerVehicle);
            }

            // The event is static, so OnDestroy must unsubscribe; otherwise the event would keep
            // calling into a destroyed instance.
            GarageScreen.OnSelectedVehicleChanged += OnMyVehicleChanged;
        }

        void OnDestroy()
        {
            GarageScreen.OnSelectedVehicleChanged -= OnMyVehicleChanged;
        }

        public void Init(Context context)
        {
            _player = context.Get<Player>();
            _currentVehicle = GetCurrentPlayerVehicleParams();
            SetUp();
        }

        public void Restart()
        {
            SetUp();
        }

        private void SetUp()
        {
            // Each call, Restart included, makes a new copy of the prefab; a vehicle whose type
            // has no entry throws KeyNotFoundException.
            VehicleReferences references = Instantiate(_lookUp[_currentVehicle.Vehicle]);
            _player.VehicleSetUp(references, _currentVehicle.Skin);
            var data = _dataManager.VehiclesData.GetVehicleData(_currentVehicle.Vehicle);
            _player.SetEngineData(data);
        }
        
        public VehicleReferences CreateCurrentVehicleInstance()
        {
            // Reads DataManager directly rather than _currentVehicle, so it ignores any
            // SetCurrentVehicle override.
            VehicleReferences references = Instantiate(_lookUp[_dataManager.CurrentVehicle]);
            return references;
        }

        public void SetCurrentVehicle(VehicleParams vehicle)
        {
            _currentVehicle = vehicle;
        }

        private void OnMyVehicleChanged()
        {
            _currentVehicle = GetCurrentPlayerVehicleParams();
        }
    }
}
