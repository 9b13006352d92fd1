// Stand-in for RotaryHeart's Serializable Dictionary: a Dictionary that the engine stand-in's serializer keeps, so Instantiate copies it and an asset bundle fills it.
using System;
using System.Collections.Generic;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
