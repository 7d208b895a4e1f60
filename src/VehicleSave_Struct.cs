/*
 * Saved state of one vehicle: position, rotation, skin, junker type and star-car details.
 */
using System;
using UnityEngine;

[Serializable]
public struct VehicleSave_Struct
{
    public Vector2 Position;
    public Quaternion Rotation;
    public int CurrentSkin;
    public Junker_Enum JunkerType;
    public bool IsStarCar;
    public Vehicles StarCarType;
}
