using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary that JsonUtility writes as a JSON object, so it survives the save's round trip.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
