/*
 * A thread-safe key-value store where each entry has its own lifetime. Expired entries are removed
 * lazily when they are read. A missing or expired key yields the type's default value instead of
 * throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class CacheDictionary<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, CacheItem<TValue>> _cache
            = new ConcurrentDictionary<TKey, CacheItem<TValue>>();

        public TValue this[TKey key] => Get(key);

        public void Store(TKey key, TValue value, TimeSpan expiresAfter)
        {
            // Storing under an existing key replaces the entry and restarts its lifetime, because
            // Created is set when the new CacheItem is built.
            _cache[key] = new CacheItem<TValue>(value, expiresAfter);
        }

        public TValue Get(TKey key)
        {
            if (!ContainsKey(key))
            {
                return default;
            }

            var item = _cache[key];
            // With a two-second lifetime the entry counts as expired at exactly two seconds, since
            // the test uses >=.
            if (DateTimeOffset.Now - item.Created >= item.ExpiresAfter)
            {
                Remove(key);
                return default;
            }

            return item.Value;
        }

        public void Remove(TKey key)
        {
            _cache.Remove(key, out _);
        }

        public bool ContainsKey(TKey key)
        {
            return _cache.ContainsKey(key);
        }
    }

    public class CacheItem<T>
    {
        public CacheItem(T value, TimeSpan expiresAfter)
        {
            Value = value;
            ExpiresAfter = expiresAfter;
        }

        internal DateTimeOffset Created { get; } = DateTimeOffset.Now;

        public T Value { get; }

        internal TimeSpan ExpiresAfter { get; }
    }

}
