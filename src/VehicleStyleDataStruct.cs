/*
 * Links a vehicle enum value to its array of multipliers, serializable by Unity.
 */
using System;
using UnityEngine;

[Serializable]
public struct VehicleStyleDataStruct
{
    public Vehicles enumID;
    public float[] Mulitpliers;
}
