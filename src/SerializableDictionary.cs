using System.Collections.Generic;
using UnityEngine;

public abstract class SerializableDictionary<K, V> : ISerializationCallbackReceiver
{
    // save the keys and values for serialization
    [SerializeField] private K[] keys;
    [SerializeField] private V[] values;

    // the actual dictionary, not serialized, will be generated upon deserialization
    public Dictionary<K, V> dictionary;

    protected SerializableDictionary()
    {
    }

    // Generic static member function to create an instance
    public static T New<T>() where T : SerializableDictionary<K, V>, new()
    {
        T t = new T();
        t.dictionary = new Dictionary<K, V>();
        return t;
    }

    // logic for deserialization
    public void OnAfterDeserialize()
    {
        // Keys and values are matched by index; a duplicate key keeps the last value instead of
        // throwing.
        int count = keys.Length;
        dictionary = new Dictionary<K, V>(count);
        for (int i = 0; i < count; i++)
        {
            dictionary[keys[i]] = values[i];
        }
        // The arrays are released after rebuilding, and OnBeforeSerialize recreates them from the
        // dictionary.
        keys = null;
        values = null;
    }

    // logic for serialization
    public void OnBeforeSerialize()
    {
        // Throws if dictionary is null; instances built with New<T> or deserialized always have
        // one.
        int count = dictionary.Count;
        keys = new K[count];
        values = new V[count];

        int i = 0;
        foreach (KeyValuePair<K, V> kvp in dictionary)
        {
            keys[i] = kvp.Key;
            values[i] = kvp.Value;
            i++;
        }
    }
}
