/*
 * A two-level dictionary keyed by T1 then T2. Reading the new indexer creates and stores an empty
 * inner map for an unknown outer key. The two-key ContainsKey checks both levels without adding
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                this.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> retVal;
            this.TryGetValue(key, out retVal);
            return retVal;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> retVal;
        this.TryGetValue(key1, out retVal);
        if (retVal == null)
            return false;
        return retVal.ContainsKey(key2);
    }
}
