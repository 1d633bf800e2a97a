// Stand-in for Stylet's event aggregator: delivers each published message to every subscriber
// that handles its type.
using System.Collections.Generic;
using System.Linq;

namespace Stylet;

public interface IHandle<in TMessage>
{
    void Handle(TMessage message);
}

public interface IEventAggregator
{
    void Subscribe(object subscriber);
    void Unsubscribe(object subscriber);
    void Publish(object message);
}

public class EventAggregator : IEventAggregator
{
    private readonly List<object> _subscribers = new();

    public void Subscribe(object subscriber)
    {
        lock (_subscribers) if (!_subscribers.Contains(subscriber)) _subscribers.Add(subscriber);
    }

    public void Unsubscribe(object subscriber)
    {
        lock (_subscribers) _subscribers.Remove(subscriber);
    }

    public void Publish(object message)
    {
        object[] subscribers;
        lock (_subscribers) subscribers = _subscribers.ToArray();
        foreach (var subscriber in subscribers)
        {
            foreach (var handler in subscriber.GetType().GetInterfaces()
                         .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)
                                     && i.GetGenericArguments()[0].IsInstanceOfType(message)))
            {
                handler.GetMethod(nameof(IHandle<object>.Handle))!.Invoke(subscriber, new[] { message });
            }
        }
    }
}
