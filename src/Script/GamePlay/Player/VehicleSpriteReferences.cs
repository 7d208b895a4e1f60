/*
 * Holds per-skin sprite arrays and looks a sprite up by skin index; an index outside the array
 * throws IndexOutOfRangeException.
 */
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class VehicleSpriteReferences : MonoBehaviour
    {
        public Sprite[] Chassis, Doors;
        public Sprite[] DamagedChassis, DamagedDoors;
        
        public Sprite GetChassis(int skinOffset)
        {
            return Chassis[skinOffset];
        }

        public Sprite GetDoor(int skinOffset)
        {
            return Doors[skinOffset];
        }

        public Sprite GetDamagedChassis(int skinOffset)
        {
            return DamagedChassis[skinOffset];
        }

        public Sprite GetDamagedDoor(int skinOffset)
        {
            return DamagedDoors[skinOffset];
        }
    }
}
