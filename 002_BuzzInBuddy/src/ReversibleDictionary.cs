/*
 * Dictionary that also keeps its values unique, so each value maps back to one key and can be
 * looked up, removed or given a new key by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BuzzInBuddy
{
  internal class ReversibleDictionary<T1, T2> : Dictionary<T1, T2>
  {
    public void Add(KeyValuePair<T1, T2> item)
    {
      if (ContainsValue(item.Value)) throw new ArgumentException("Value already exists.");
      base.Add(item.Key, item.Value);
    }

    public new void Add(T1 key, T2 value)
    {
      if (ContainsValue(value)) throw new ArgumentException("Value already exists.");
      base.Add(key, value);
    }

    public bool Remove(T2 value) => Remove(this[value]);

    public bool TryGetKey(T2 value, out T1 key)
    {
      if (!ContainsValue(value))
      {
        key = default(T1)!;
        return false;
      }

      key = this[value];
      return true;
    }

    public T1 this[T2 val]
    {
      // Linear scan; a value that is not present yields the default key rather than an exception.
      get => this.FirstOrDefault(x => x.Value != null && x.Value.Equals(val)).Key;
      set => SetKey(val, value);
    }

    private void SetKey(T2 value, T1 newKey)
    {
      if (!ContainsValue(value)) throw new ArgumentException("Value doesn't exist.");
      // Removing before adding lets the same value be stored under newKey without tripping the
      // uniqueness check.
      Remove(value);
      Add(newKey, value);
    }
  }
}
