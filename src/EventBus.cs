/*
 * Publishes events by their static type: subscribers are kept per type in the order they
 * subscribed, and TriggerEvent calls each one registered for that exact type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventBus : MonoBehaviour, IService
{
    private readonly Dictionary<System.Type, List<Delegate>> _subs
        = new Dictionary<System.Type, List<Delegate>>();

    public void Init()
    {
    }

    public void SubscribeToEvent<T>(Action<T> callback)
    {
        if (!_subs.TryGetValue(typeof(T), out var list))
        {
            list = new List<Delegate>();
            _subs[typeof(T)] = list;
        }

        list.Add(callback);
    }

    public void TriggerEvent<T>(T e)
    {
        if (_subs.TryGetValue(typeof(T), out var list))
        {
            // Lookup uses typeof(T) at the call site, so raising an event as a base type does not
            // reach subscribers of the derived type. Subscribing to the same type from inside a
            // callback changes the list during the foreach, which throws.
            foreach (var d in list)
                ((Action<T>)d).Invoke(e);
        }
    }
}
