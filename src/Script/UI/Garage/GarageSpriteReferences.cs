/*
 * Asset that holds the icon and outline sprites for each vehicle's skins. After deserialisation it
 * builds a lookup by vehicle and totals the skins across all vehicles, and the garage uses that
 * total to size its list of buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Garage
{
    [CreateAssetMenu(menuName = "GarageSpriteReferences", fileName ="GarageSpriteReferences")]
    public class GarageSpriteReferences : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField] private VehicleIconSprites[] _vehicleIconSprites;
        private Dictionary<Vehicles, VehicleIconSprites> _lookUp;
        private int _totalVariations;

        /// <summary>
        /// Counts image sprites across all vehicles, e.g. 3 + 2 = 5 for two vehicles; set in
        /// OnAfterDeserialize.
        /// </summary>
        public int GetTotalNumberOfVehicles()
        {
            return _totalVariations;
        }

        /// <summary>
        /// The skin count is the length of the Images array, and the Outlines array is indexed with
        /// the same skin numbers.
        /// </summary>
        public int GetNumberOfVehicleSkins(Vehicles vehicleType)
        {
            return _lookUp[vehicleType].Images.Length;
        }

        public Sprite GetVehicleImage(Vehicles vehicleType, int skin)
        {
            return _lookUp[vehicleType].Images[skin];
        }
        

        public Sprite GetOutline(Vehicles vehicleType, int skin)
        {
            return _lookUp[vehicleType].Outlines[skin];
        }


        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // The lookup is rebuilt after every deserialisation. Dictionary.Add throws if two
            // entries share a Vehicle.
            _lookUp = new Dictionary<Vehicles, VehicleIconSprites>();
            _totalVariations = 0;
            foreach (var iconSprites in _vehicleIconSprites)
            {
                _lookUp.Add(iconSprites.Vehicle, iconSprites);
                _totalVariations += iconSprites.Images.Length;
            }
        }
    }

    [Serializable]
    public class VehicleIconSprites
    {
        public Vehicles Vehicle;
        public Sprite[] Outlines;
        public Sprite[] Images;
    }
}
