/*
 * A marker attribute with no data that tags members by its presence alone.
 */
using System;

public class SecondsToDate : Attribute
{
    public SecondsToDate()
    {
    }
}
