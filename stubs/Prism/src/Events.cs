// Stand-in for Prism.Core's event aggregator: each event class is made once and hands what is
// published to every subscriber, on the publisher's thread.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase found;
                if (!events.TryGetValue(typeof(TEventType), out found))
                {
                    found = new TEventType();
                    events[typeof(TEventType)] = found;
                }
                return (TEventType)found;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> subscribers = new List<Delegate>();

        protected void Add(Delegate subscriber)
        {
            // Subscribers are held strongly here, so they stay alive; Prism holds them weakly by
            // default.
            lock (subscribers) subscribers.Add(subscriber);
        }

        protected IEnumerable<Delegate> Subscribers()
        {
            lock (subscribers) return subscribers.ToArray();
        }
    }

    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) { Add(action); }

        public void Publish()
        {
            foreach (Action action in Subscribers()) action();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) { Add(action); }

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in Subscribers()) action(payload);
        }
    }
}
