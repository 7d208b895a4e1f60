/*
 * Class attribute holding a plain integer order; it is inherited and may be applied several times
 * to one class.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
public class ExecutionOrderAttribute: Attribute
{
    public int order;

    public ExecutionOrderAttribute(int order)
    {
        this.order = order;
    }
}
