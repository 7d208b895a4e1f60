/*
 * Holds one vehicle's ID and Vehicles value, plus arrays for two costs and unlock levels.
 */
using System;

/// <summary>
/// Struct For VehicleCosts.Json
/// </summary>
[Serializable]
public struct VehicleCostDataStruct
{
    public string NameID;
    public Vehicles enumID;
    public int[] Cost1;
    public int[] Cost2;
    public int[] LvlToUnlock;
}
