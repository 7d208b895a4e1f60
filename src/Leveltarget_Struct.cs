/*
 * Nests int arrays: each target struct wraps one array, and the storage struct holds an array of
 * those, because Unity cannot serialize jagged arrays directly.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Each Target Storage represents 1 Challenge - the 3 Progress Tracker within the Challenge Prefab. 
/// </summary>
[Serializable]
public struct Leveltarget_Struct
{ 
    public int[] TargetStorage;
}

[Serializable]
public struct LeveltargetsStorage_Struct
{
    public Leveltarget_Struct[] Storage;
}
