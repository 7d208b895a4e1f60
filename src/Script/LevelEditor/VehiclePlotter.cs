/*
 * Creates vehicles in the level, both for the editor and in game. Stack-car prefabs sit in a
 * six-slot array indexed by Junker_Enum, and star-car prefabs in a dictionary keyed by their
 * Vehicles type; Start builds both. Editor selections arrive through LevelEditor events and spawn
 * at a fixed point under this object. Saved VehicleSave_Struct entries are rebuilt with their
 * stored transform and skin, under this object in the editor or under GroundHolder in game.
 */
using System.Collections.Generic;
using Script.GamePlay.StackCars;
using UnityEngine;
using Script.GamePlay.StarCars;

namespace Script.LevelEditor
{
    [ExecuteInEditMode]
    public class VehiclePlotter : MonoBehaviour
    {
        public Junker StackCar1;
        public Junker StackCar2;
        public Junker StackCar3;
        public Junker StackCar4;
        public Junker StackVan;
        public Junker StackConcreteMixer;
        
        public StarCar[] StarCars;
        
        Dictionary<Vehicles, StarCar> _starCarLookUp;

        public Transform GroundHolder;
        private Junker[] _vehicleStorage;
        
        private void Start()
        {
            // Slot order must follow the Junker_Enum values, because loading casts JunkerType
            // straight to an index into this array.
            _vehicleStorage = new Junker[6];
            _vehicleStorage[0] = StackCar1;
            _vehicleStorage[1] = StackCar2;
            _vehicleStorage[2] = StackCar3;
            _vehicleStorage[3] = StackCar4;
            _vehicleStorage[4] = StackVan;
            _vehicleStorage[5] = StackConcreteMixer;
            
            _starCarLookUp = new Dictionary<Vehicles, StarCar>();
            foreach (var item in StarCars)
            {
                // Dictionary.Add throws if two star-car prefabs share a StarCarType.
                _starCarLookUp.Add(item.StarCarType, item);
            }
            
            if (Application.isPlaying)
            {
                // In play mode the plotter moves under GroundHolder, so vehicles spawned as its
                // children are also found by GetAllVehicles and Dispose.
                transform.SetParent(GroundHolder);
            }
        }

        private void OnEnable()
        {
            LevelEditor.OnStackCarSelected += vehicleSelected;
            LevelEditor.OnStarCarSelected += starCarSelected;
        }

        private void OnDisable()
        {
            LevelEditor.OnStackCarSelected -= vehicleSelected;
            LevelEditor.OnStarCarSelected -= starCarSelected;
        }

        public Junker[] GetAllVehicles()
        {
            return GroundHolder.GetComponentsInChildren<Junker>();
        }

        /// <summary>
        /// Uses DestroyImmediate because Destroy cannot remove objects in edit mode. Only Junkers
        /// under this plotter are removed.
        /// </summary>
        public void DeleteAll()
        {
            foreach (var item in transform.GetComponentsInChildren<Junker>())
            {
                DestroyImmediate(item.gameObject);
            }
        }
        /// <summary>
        /// Removes every GameObject under GroundHolder that has a Rigidbody2D, using the deferred
        /// Destroy.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in GroundHolder.GetComponentsInChildren<Rigidbody2D>())
            {
                Destroy(item.gameObject);
            }
        }

        public void CreateLoadedVehicle(VehicleSave_Struct data)
        {
            if (data.IsStarCar)
            {
                // Rebuilt here when null, so loading works even before Start has filled the
                // lookup.
                if (_starCarLookUp == null)
                {
                    _starCarLookUp = new Dictionary<Vehicles, StarCar>();
                    foreach (var item in StarCars)
                    {
                        _starCarLookUp.Add(item.StarCarType, item);
                    }                    
                }
                
                GameObject tempObject = Instantiate(_starCarLookUp[data.StarCarType].gameObject);
                tempObject.transform.SetParent(transform);
                tempObject.transform.localPosition = data.Position;
                tempObject.transform.localRotation = data.Rotation;
                return;
                
            }
            
            GameObject crate = Instantiate(_vehicleStorage[(int)data.JunkerType].gameObject);
            crate.transform.SetParent(transform);
            crate.transform.localPosition = data.Position;
            crate.transform.localRotation = data.Rotation;

            Junker tempJunker = crate.GetComponent<Junker>();
            // Assigned before the clone's Start runs, so Junker.Start shows this saved skin
            // instead of the prefab's.
            tempJunker.CurrentSkin = data.CurrentSkin;
        }

        /// <summary>
        /// Unlike CreateLoadedVehicle, this relies on Start having built the lookup, and it parents
        /// vehicles under GroundHolder.
        /// </summary>
        public void CreateInGameLoadedVehicle(VehicleSave_Struct data)
        {
            if (data.IsStarCar)
            {
                GameObject tempObject = Instantiate(_starCarLookUp[data.StarCarType].gameObject);
                tempObject.transform.SetParent(GroundHolder);
                tempObject.transform.localPosition = data.Position;
                tempObject.transform.localRotation = data.Rotation;
                return;
                
            }
            
            GameObject crate = Instantiate(_vehicleStorage[(int)data.JunkerType].gameObject);
            crate.transform.SetParent(GroundHolder);
            crate.transform.localPosition = data.Position;
            crate.transform.localRotation = data.Rotation;

            Junker tempJunker = crate.GetComponent<Junker>();
            tempJunker.CurrentSkin = data.CurrentSkin;
        }
        
        private void vehicleSelected(int  stackCarOffset)
        {
            // Offsets from the editor count from 1: offset 1 spawns StackCar1 from slot 0, and
            // offset 6 spawns the concrete mixer.
            GameObject crate = Instantiate(_vehicleStorage[stackCarOffset-1].gameObject);
            crate.transform.SetParent(transform);
            crate.transform.localPosition = new Vector2(0, 2.85f);

            Junker tempJunker = crate.GetComponent<Junker>();
            // The random skin is only an index at this point; the clone's Start applies it.
            tempJunker.SetRandomSkin();
        }

        private void starCarSelected(Vehicles vehicle)
        {
            if (_starCarLookUp == null)
            {
                _starCarLookUp = new Dictionary<Vehicles, StarCar>();
                foreach (var item in StarCars)
                {
                    _starCarLookUp.Add(item.StarCarType, item);
                }                    
            }
            
            GameObject tempStarCar = Instantiate( _starCarLookUp[vehicle].gameObject);
            tempStarCar.transform.SetParent(transform);
            tempStarCar.transform.localPosition = new Vector2(0, 2.85f);
            
        }
    }
}
