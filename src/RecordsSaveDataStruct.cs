/*
 * Wraps an array of record entries; a null array hashes to 0.
 */
using System;
using Utils;

[Serializable]
public struct RecordsSaveDataStruct
{
    public RecordsDataStruct[] SaveArray;

    public override int GetHashCode()
    {
        if (SaveArray == null) return 0;
        return SaveArray.GetSequenceHashCode();
    }
}
