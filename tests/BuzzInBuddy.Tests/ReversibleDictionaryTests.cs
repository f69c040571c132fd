/*
 * Checks ReversibleDictionary, which also maps values back to keys: a value may sit under only one
 * key, the int indexer looks up or reassigns by value, and TryGetKey and Remove work by value.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace BuzzInBuddy.Tests;

public class ReversibleDictionaryTests
{
    [Fact]
    public void BothAddFormsRefuseAValueHeldUnderAnotherKey()
    {
        var dictionary = new ReversibleDictionary<string, int> { { "a", 1 } };

        // Value 1 is already held under "a", so adding it under "b" throws from either Add
        // overload, while a new value 2 is accepted.
        Assert.Throws<ArgumentException>(() => dictionary.Add("b", 1));
        Assert.Throws<ArgumentException>(() => dictionary.Add(new KeyValuePair<string, int>("b", 1)));
        dictionary.Add(new KeyValuePair<string, int>("b", 2));
        Assert.Equal(2, dictionary["b"]);
    }

    [Fact]
    public void ValueIndexerFindsAndMovesTheKey()
    {
        var dictionary = new ReversibleDictionary<string, int> { { "a", 1 }, { "b", 2 } };

        Assert.Equal("b", dictionary[2]);
        dictionary[2] = "c";
        // Keys now read "a", "c": setting value 2 to "c" removed "b" rather than adding a third
        // key.
        Assert.Equal(new[] { "a", "c" }, dictionary.Keys);
        Assert.Equal(2, dictionary["c"]);
        // Value 3 is absent, so assigning through the value indexer throws instead of adding it.
        Assert.Throws<ArgumentException>(() => dictionary[3] = "d");
    }

    [Fact]
    public void TryGetKeyAndRemoveByValue()
    {
        var dictionary = new ReversibleDictionary<string, int> { { "a", 1 } };

        Assert.True(dictionary.TryGetKey(1, out var key));
        Assert.Equal("a", key);
        Assert.False(dictionary.TryGetKey(2, out _));
        Assert.True(dictionary.Remove(1));
        Assert.Empty(dictionary);
    }
}
