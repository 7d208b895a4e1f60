/*
 * Pairs an avatar's cost record with the sprite used to show it.
 */
using Script;
using Script.Data;
using UnityEngine;

namespace Assets.Script.Services
{
    public struct AvatarData
    {
        public AvatarCostDataStruct Cost;
        public Sprite Sprite;
    }
}
