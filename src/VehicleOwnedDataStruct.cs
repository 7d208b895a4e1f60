/*
 * Holds one vehicle's identity and three per-slot flag arrays, with a hash over all five fields.
 */
using System;
using Utils;

[Serializable]
public struct VehicleOwnedDataStruct
{
    public string NameID;
    public Vehicles enumID;
    public bool[] Owned;
    public bool[] Unlocked;
    public bool[] Driven;

    public override int GetHashCode()
    {
        unchecked // Overflow is fine, just wrap
        {
            int hash = NameID != null ? NameID.GetHashCode() : 0;
            // Each step multiplies by 397 and XORs in the next field, and a null string or array
            // contributes 0.
            hash = (hash * 397) ^ (int)enumID;
            hash = (hash * 397) ^ (Owned != null ? Owned.GetSequenceHashCode() : 0);
            hash = (hash * 397) ^ (Unlocked != null ? Unlocked.GetSequenceHashCode() : 0);
            hash = (hash * 397) ^ (Driven != null ? Driven.GetSequenceHashCode() : 0);
            return hash;
        }
    }
}
