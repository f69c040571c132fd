namespace BuzzInBuddy;

using System.Windows.Input;

/// <summary>Extension methods for the Key enumeration.</summary>
public static class KeyExtensions
{
    /// <summary>Convert a key to a pretty string.</summary>
    /// <param name="key">The key to convert.</param>
    /// <returns>The key to a pretty string.</returns>
    public static string KeyString(this Key key)
    {
        // Keys whose enum names read poorly get explicit labels; every other key falls back to its
        // upper-cased enum name.
        return key switch
        {
            Key.Add => "Numpad +",
            Key.Divide => "Numpad /",
            Key.Multiply => "Numpad *",
            Key.OemMinus => "-",
            Key.OemPlus => "+",
            Key.OemTilde => "~",
            Key.Subtract => "Numpad -",
            _ => key.ToString().ToUpperInvariant()
        };
    }
}
