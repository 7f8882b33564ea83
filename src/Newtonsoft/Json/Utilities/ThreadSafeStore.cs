/*
 * Caches creator results per key. Get reads the current dictionary without locking, and misses go
 * to AddValue, which calls creator outside the lock and then, under the lock, publishes a new copy
 * of the dictionary with the key added.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private Dictionary<TKey, TValue> _store;
        private readonly Func<TKey, TValue> _creator;
        private readonly object _lock = new object();
        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }

            this._creator = creator;
        }
        
        public TValue Get(TKey key)
        {
            if (_store == null)
            {
                return AddValue(key);
            }
            TValue value;
            if (!_store.TryGetValue(key, out value))
            {
                return AddValue(key);
            }
            return value;
        }

        /// <summary>
        /// Because creator runs unlocked, two threads may build values for one key; the first
        /// stored value wins and both callers get it.
        /// </summary>
        private TValue AddValue(TKey key)
        {
            TValue value = _creator(key);
            lock (_lock)
            {
                if (_store == null)
                {
                    _store = new Dictionary<TKey, TValue>();
                    _store[key] = value;
                }
                else
                {
                    TValue storedValue;
                    if (_store.TryGetValue(key, out storedValue))
                    {
                        return storedValue;
                    }
                    // Copying instead of mutating means a reader in Get never sees the dictionary
                    // mid-update; it sees either the old one or the new one.
                    Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(_store);
                    dictionary[key] = value;
                    _store = dictionary;
                }
                return value;
            }
        }
    }
}
