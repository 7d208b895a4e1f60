/*
 * Holds one level's number, unlock state and attempt count.
 */
using UnityEngine;

namespace Script.Data
{
    public struct LevelData
    {
        public int LevelNumber;
        public bool IsUnlocked;
        public int Attempts;
    }
}
