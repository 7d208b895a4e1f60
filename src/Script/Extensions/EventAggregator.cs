/*
 * Typed publish/subscribe: receivers register for a message type, and Broadcast hands a message to
 * the receivers registered for its runtime type. EventAggregatorShell maps each Type to an
 * EventAggregator<T>, created on the first registration for that type. EventReceiver<T> wraps an
 * action, and each EventSender subclass stamps its own runtime type into MassageType when
 * constructed.
 */
using System;
using System.Collections.Generic;

namespace Script.Extensions
{
    public class EventAggregatorShell
    {
        private Dictionary<Type, object> Aggregators = new Dictionary<Type, object>();

        public void RegisterReceiver<T>(EventReceiver<T> receiver) where T : EventSender
        {
            // The key is typeof(T) taken from the receiver.
            if (!Aggregators.ContainsKey(receiver.Type))
            {
                var aggregator = new EventAggregator<T>();
                Aggregators.Add(receiver.Type, aggregator);
            }
            (Aggregators[receiver.Type] as EventAggregator<T>).Receivers.Add(receiver);
        }

        public void RemoveReceiver<T>(EventReceiver<T> receiver) where T : EventSender
        {
            if (Aggregators.ContainsKey(receiver.Type))
            {
                (Aggregators[receiver.Type] as EventAggregator<T>).Receivers.Remove(receiver);
            }
        }

        public void Broadcast<T>(T massage) where T : EventSender {
            
            // The lookup uses the message's runtime type while the cast uses the static T; if they
            // differ, the as-cast yields null and ?. makes the call do nothing.
            if (Aggregators.ContainsKey(massage.MassageType)) {
                (Aggregators[massage.MassageType] as EventAggregator<T>)?.Broadcast(massage);
            }
        }
    }

    public class EventAggregator<T> where T : EventSender
    {
        public List<EventReceiver<T>> Receivers = new List<EventReceiver<T>>();
        
        public void Broadcast(T massage)
        {
            // A snapshot is iterated, so receivers can be added or removed during dispatch without
            // breaking the loop.
            var receivers = Receivers.ToArray();
            for (int i = 0; i < receivers.Length; i++)
            {
                var receiver = receivers[i];
                // Null entries are removed from the live list as they are reached.
                if (receiver == null)
                {
                    Receivers.Remove(receiver);
                    continue;
                }
                receiver.Receive(massage);
            }
        }
    }
    
    public class EventReceiver<T> where T : EventSender
    {
        public Action<T> RegistratedAction;

        Type _type;
        public Type Type
        {
            get {

                // Computed once and cached; the value is always typeof(T).
                return _type ??= typeof(T);
            }
        }

        public void Receive(T massage)
        {
            RegistratedAction?.Invoke(massage);
        }
    }

    public abstract class EventSender
    {
        public Type MassageType;
        
        public EventSender() 
        {
            // GetType returns the most derived class, so a message of class Foo is routed to
            // EventReceiver<Foo> registrations.
            MassageType = GetType();
        }
    }
}
