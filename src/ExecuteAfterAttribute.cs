/*
 * Class attribute naming a type to run after, with an order increase that the constructor fixes at
 * 10.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
public class ExecuteAfterAttribute : Attribute
{
    public Type targetType;
    public int orderIncrease;

    public ExecuteAfterAttribute(Type targetType)
    {
        this.targetType = targetType;
        this.orderIncrease = 10;
    }
}
