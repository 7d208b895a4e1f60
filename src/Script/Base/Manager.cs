/*
 * Base for singleton-like managers that register in Context under type T. Load runs in Awake and
 * Init in Start. Every scene object's Awake runs before any Start, so Init can fetch other
 * managers. A second manager of the same T destroys itself.
 */
using UnityEngine;

namespace Script.Base
{
    [ExecuteAfter(typeof(Context))]
    public abstract class Manager<T> : MonoBehaviour, IManager
        where T : class, IManager
    {
        public bool IsInit { get; protected set; }

        protected void Awake()
        {
            var context = Context.Instance;
            
            if (!context.Has<T>())
            {
                Load(context);
                // The cast yields null unless the subclass is T, which would register null.
                context.Add(this as T);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        protected void Start()
        {
            var context = Context.Instance;
            Init(context);

            IsInit = true;
        }

        protected void OnDestroy()
        {
            var context = Context.Instance;
            if (context != null)
            {
                context.Remove(this as T);
            }

            // Destruct runs only if Init ran, so a duplicate destroyed in Awake never tears
            // anything down.
            if (IsInit)
            {
                Destruct();
            }
        }

        protected virtual void Load(Context context)
        {
        }

        protected virtual void Init(Context context)
        {
        }

        protected virtual void Destruct()
        {
        }
    }
}
