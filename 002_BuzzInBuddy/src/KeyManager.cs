/*
 * Keeps one shared map from owner GUIDs to keys so that no two owners hold the same key; Register
 * claims a key for an owner or replaces the one it had.
 */
namespace BuzzInBuddy;

using System;
using System.Windows.Input;

internal static class KeyManager
{
    private static readonly ReversibleDictionary<Guid, Key> UsedKeys = new();

    /// <summary>
    /// A key that the same owner already holds counts as free, so registering it again succeeds.
    /// </summary>
    public static bool KeyUsed(Guid id, Key key) => UsedKeys.ContainsValue(key) && UsedKeys[key] != id;

    public static bool Register(Guid id, Key key)
    {
        if (KeyUsed(id, key))
        {
            throw new InvalidOperationException("Key already registered.");
        }

        if (!UsedKeys.ContainsKey(id))
        {
            UsedKeys.Add(id, key);
        }
        else
        {
            UsedKeys[id] = key;
        }

        return true;
    }
}
