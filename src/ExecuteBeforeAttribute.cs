/*
 * Class attribute naming a type to run before, with an order decrease that the constructor fixes
 * at 10.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
public class ExecuteBeforeAttribute : Attribute
{
    public Type targetType;
    public int orderDecrease;

    public ExecuteBeforeAttribute(Type targetType)
    {
        this.targetType = targetType;
        this.orderDecrease = 10;
    }
}
