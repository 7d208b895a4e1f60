/*
 * Holds the top and bottom vehicle buttons of one garage column. It passes its shared
 * GarageSpriteReferences into each button's Init, so that field must be assigned before
 * InitTopButton or InitBtmButton runs.
 */
using UnityEngine;
 
namespace Script.UI.Garage
{
    public class GarageColumn : MonoBehaviour
    {
        //references not on bounderis - done through simple communication chain

        //inspector refs
        [HideInInspector]public GarageSpriteReferences GarageSpriteReferences;
        public GarageVehicleButton TopVehicle,BtmVehicle;

        //methods
        public void InitTopButton(Vehicles vehicle, int skin)
        {
            TopVehicle.Init(GarageSpriteReferences,vehicle, skin);
        }

        public void InitBtmButton(Vehicles vehicle, int skin)
        {
            BtmVehicle.Init(GarageSpriteReferences,vehicle, skin);
        }

        /// <summary>
        /// Despite the name, this does not change the GameObject's active state; it only sets
        /// IsUnlocked on both buttons.
        /// </summary>
        public void SetActive()
        {
            TopVehicle.IsUnlocked = true;
            BtmVehicle.IsUnlocked = true;
        }

    }
}
