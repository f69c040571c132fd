/*
 * Edits the mouse player, background colour and clear key in a modal dialog that starts from a
 * Settings copy; the main window reads Settings only after OK. Capturing a key disables the other
 * controls until the next key-up. The key is then checked with KeyManager under the caller's GUID,
 * so the caller's own current key is accepted.
 */
namespace BuzzInBuddy;

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>Interaction logic for MainSettings.xaml.</summary>
public partial class MainSettings
{
    /// <summary>
    /// Fallback used when the colour picker has no selection (SelectedColor is null).
    /// </summary>
    private readonly Color _color;
    private Key _clearKey;
    private readonly Guid _guid;

    /// <summary>Initializes a new instance of the <see cref="MainSettings"/> class.</summary>
    /// <param name="settings">The current settings.</param>
    /// <param name="callerGuid">A GUID of the caller.</param>
    public MainSettings(Settings settings, Guid callerGuid)
    {
        InitializeComponent();

        MousePlayer.SelectedIndex = settings.MousePlayer;
        _color = settings.BackColor;
        BackColor.SelectedColor = _color;
        _clearKey = settings.ClearKey;
        ClearKey.Content = _clearKey.KeyString();
        _guid = callerGuid;
    }

    /// <summary>Gets the settings from the dialog.</summary>
    public Settings Settings => new()
    {
        MousePlayer = MousePlayer.SelectedIndex,
        BackColor = BackColor.SelectedColor ?? _color,
        ClearKey = _clearKey,
    };

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void ClearKey_Click(object sender, RoutedEventArgs e)
    {
        ClearKey.IsEnabled = false;
        BackColor.IsEnabled = false;
        MousePlayer.IsEnabled = false;
        // Captures one key: the handler unsubscribes itself on its first key-up, so later keys
        // don't change the choice.
        KeyUp += OnKeyUp;
        ClearKey.Content = "Press key...";
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        KeyUp -= OnKeyUp;
        if (KeyManager.KeyUsed(_guid, e.Key))
        {
            // A taken key leaves _clearKey unchanged, so the button below shows the previous key
            // again.
            KeyError.Text = e.Key.KeyString() + " already used.";
        }
        else
        {
            KeyError.Text = "";
            _clearKey = e.Key;
        }
        
        ClearKey.Content = _clearKey.KeyString();
        ClearKey.IsEnabled = true;
        BackColor.IsEnabled = true;
        MousePlayer.IsEnabled = true;
    }
}
