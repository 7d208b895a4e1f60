// Script execution order, as the project's [ExecuteAfter]/[ExecuteBefore]/[ExecutionOrder]
// attributes declare it. Types the attributes place run in that order ahead of the default time
// (0), where every other script runs, as Unity's execution order settings do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameHost
{
    public static class ExecutionOrder
    {
        /// <summary>
        /// Starting order for any type that carries an ordering attribute or is named by one, so
        /// placed scripts begin well ahead of the default 0.
        /// </summary>
        private const int Placed = -1000;
        /// <summary>
        /// Cache of computed orders per type; it also holds a provisional value while that type is
        /// still being worked out.
        /// </summary>
        private static readonly Dictionary<Type, int> Orders = new Dictionary<Type, int>();
        private static HashSet<Type> _targets;

        public static int Of(Type type)
        {
            if (Orders.TryGetValue(type, out var known))
            {
                return known;
            }

            // Built on the first call only, from the assembly declaring DataManager: every type
            // named as the target of an ExecuteAfter or ExecuteBefore attribute, so a target
            // without attributes of its own still starts at Placed.
            _targets ??= new HashSet<Type>(typeof(DataManager).Assembly.GetTypes()
                .SelectMany(t => t.GetCustomAttributes(false))
                .Select(a => (a as ExecuteAfterAttribute)?.targetType ?? (a as ExecuteBeforeAttribute)?.targetType)
                .Where(t => t != null));

            var attributes = type.GetCustomAttributes(true)
                .Where(a => a is ExecutionOrderAttribute || a is ExecuteAfterAttribute || a is ExecuteBeforeAttribute).ToList();
            int order = attributes.Count > 0 || _targets.Contains(type) ? Placed : 0;
            // Stored before the attributes are followed, so a cycle (A after B, B after A) reads
            // this provisional value instead of recursing forever.
            Orders[type] = order;
            foreach (var attribute in attributes)
            {
                switch (attribute)
                {
                    case ExecutionOrderAttribute fixedOrder:
                        // A fixed order replaces whatever earlier attributes gave.
                        order = fixedOrder.order;
                        break;
                    case ExecuteAfterAttribute after:
                        // Example: a target at -1000 with orderIncrease 1 gives max(-1000, -999) =
                        // -999.
                        order = Math.Max(order, Of(after.targetType) + after.orderIncrease);
                        break;
                    case ExecuteBeforeAttribute before:
                        order = Math.Min(order, Of(before.targetType) - before.orderDecrease);
                        break;
                }
            }

            Orders[type] = order;
            return order;
        }
    }
}
