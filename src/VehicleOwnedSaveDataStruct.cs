/*
 * Wraps the per-vehicle ownership entries; a null array hashes to 0, otherwise to
 * GetSequenceHashCode.
 */
using System;
using Utils;

[Serializable]
public struct VehicleOwnedSaveDataStruct
{
    public VehicleOwnedDataStruct[] SaveArray;

    public override int GetHashCode()
    {
        if (SaveArray == null) return 0;
        return SaveArray.GetSequenceHashCode();
    }
}
