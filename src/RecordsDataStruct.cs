/*
 * Wraps a single integer record in a serializable struct.
 */
using System;

[Serializable]
public struct RecordsDataStruct
{
    public int Record;
}
