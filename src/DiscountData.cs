/*
 * Holds a discount with its end time; IsEnded rechecks against UtcNow on every read.
 */
using System;

public class DiscountData
{
    public DiscountDataStruct DiscountDataStruct { get; set; }
    public DateTime EndOfDiscount { get; set; }
    public bool IsEnded => EndOfDiscount < DateTime.UtcNow;
}
