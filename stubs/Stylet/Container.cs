// Stand-in for StyletIoC: hands back the instance registered for a type, else builds the type
// through its public constructor, getting each parameter from the container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StyletIoC;

public interface IContainer
{
    T Get<T>();
}

public class Container : IContainer
{
    private readonly Dictionary<Type, object> _instances = new();

    public Container()
    {
        Register<IContainer>(this);
    }

    public void Register<T>(T instance) where T : notnull
    {
        lock (_instances) _instances[typeof(T)] = instance;
    }

    public T Get<T>() => (T)Get(typeof(T));

    private object Get(Type type)
    {
        lock (_instances)
        {
            if (_instances.TryGetValue(type, out var instance)) return instance;
        }
        var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                   ?? throw new InvalidOperationException($"Cannot build {type}: nothing is registered for it");
        return ctor.Invoke(ctor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
    }
}
