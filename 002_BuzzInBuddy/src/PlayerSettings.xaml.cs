/*
 * Dialog that edits one player's name, background color and buzz key, starting from a PlayerSet
 * passed in and handing the edits back through Settings. Choosing a key is modal within the
 * dialog: clicking the key button locks the other inputs and waits for one key release, which is
 * accepted only if KeyManager reports it free for the caller's Guid.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BuzzInBuddy
{
    /// <summary>
    ///     Interaction logic for PlayerSettings.xaml
    /// </summary>
    public partial class PlayerSettings
    {
        private readonly Color _color;
        private readonly Guid _guid;

        private Key _buzzKey;

        public PlayerSettings(PlayerSet settings, Guid callerGuid)
        {
            InitializeComponent();
            PlayerName.Text = settings.Name;
            _color = settings.Color;
            BackColor.SelectedColor = _color;
            _buzzKey = settings.Key;
            BuzzKey.Content = _buzzKey.KeyString();
            _guid = callerGuid;
        }

        /// <summary>
        /// Builds a new PlayerSet on each read; if the picker has no selection, the color from the
        /// constructor is kept.
        /// </summary>
        public PlayerSet Settings => new()
        {
            Name = PlayerName.Text,
            Color = BackColor.SelectedColor ?? _color,
            Key = _buzzKey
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

        private void BuzzKey_Click(object sender, RoutedEventArgs e)
        {
            BuzzKey.IsEnabled = false;
            BackColor.IsEnabled = false;
            PlayerName.IsEnabled = false;
            // The inputs stay disabled until OnKeyUp runs, so nothing else can change while a key
            // is being captured.
            KeyUp += OnKeyUp;
            BuzzKey.Content = "Press key...";
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Unsubscribing first means only the first release after the click is captured.
            KeyUp -= OnKeyUp;
            if (KeyManager.KeyUsed(_guid, e.Key))
            {
                // A taken key leaves _buzzKey at its earlier value.
                KeyError.Text = e.Key.KeyString() + " already used.";
            }
            else
            {
                KeyError.Text = "";
                _buzzKey = e.Key;
            }

            BuzzKey.Content = _buzzKey.KeyString();
            BuzzKey.IsEnabled = true;
            BackColor.IsEnabled = true;
            PlayerName.IsEnabled = true;
        }
    }
}
