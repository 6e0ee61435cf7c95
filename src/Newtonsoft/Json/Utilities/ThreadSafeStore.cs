/*
 * Caches values that a creator function produces per key, for use from several threads. Get reads
 * the dictionary without locking. A miss goes to AddValue, which under the lock either returns a
 * value stored earlier or publishes a new copied dictionary holding the added entry, so readers
 * never see a dictionary while it is being changed.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal class ThreadSafeStore<TKey, TValue>
  {
    private Dictionary<TKey, TValue> _store;
    private readonly object _lock = new object();
    private readonly Func<TKey, TValue> _creator;

    public ThreadSafeStore(Func<TKey, TValue> creator)
    {
      if (creator == null)
        throw new ArgumentNullException("creator");

      _creator = creator;
    }

    public TValue Get(TKey key)
    {
      if (_store == null)
        return AddValue(key);

      TValue value;
      if (!_store.TryGetValue(key, out value))
        return AddValue(key);

      return value;
    }

    private TValue AddValue(TKey key)
    {
      // Runs outside the lock, so racing threads may each create a value, and only the first one
      // stored is kept and returned.
      TValue value = _creator(key);
      lock (_lock)
      {
        if (_store == null)
        {
          _store = new Dictionary<TKey, TValue> { { key, value } };
        }
        else
        {
          // double check locking
          TValue v;
          if (_store.TryGetValue(key, out v))
            return v;

          Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
          newStore[key] = value;
          _store = newStore;
        }

        return value;
      }
    }
  }
}
