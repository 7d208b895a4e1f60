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
        public void InitTopButton(Vehicles type1, int type1Skin)
        {
            TopVehicle.Init(GarageSpriteReferences,type1, type1Skin);
        }

        public void InitBtmButton(Vehicles type2, int type2Skin)
        {
            BtmVehicle.Init(GarageSpriteReferences,type2, type2Skin);
        }

        public void SetActive()
        {
            TopVehicle.IsUnlocked = true;
            BtmVehicle.IsUnlocked = true;
        }

    }
}
