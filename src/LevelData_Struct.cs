/*
 * Holds one level's layout with truck, ramp and stack settings, the three star values, and the
 * vehicles placed in it.
 */
using System;
using UnityEngine;

/// <summary>
/// Struct of a single level, saved as '.json' in "StreamingAssets" folder
/// </summary>
[Serializable]
public struct LevelData_Struct
{
    public int LevelID;
    public float TruckPosition;
    public int RampType;
    public float StackPosition;
    public int ThreeStars, TwoStars, OneStar;
    public VehicleSave_Struct[] Vehicles;
}
