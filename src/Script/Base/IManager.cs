/*
 * Marks a manager that registers itself in Context (see Manager<T>).
 */
namespace Script.Base
{
    public interface IManager
    {
    }
}
