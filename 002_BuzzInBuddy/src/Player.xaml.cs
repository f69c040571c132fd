namespace BuzzInBuddy;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Controllers;

/// <summary>Interaction logic for Player.xaml.</summary>
public partial class Player
{
    /// <summary>
    /// Milliseconds for each on and off phase: 3 cycles of 80 + 80 ms, about 480 ms, before the
    /// colour stays on.
    /// </summary>
    private const int FlashDelay = 80;
    private IXbox _xbox;
    private Color _color;

    /// <summary> Main menu event.</summary>
    public event EventHandler<EventArgs> MainMenuClicked = (_, _) => { };

    /// <summary> Quit menu event.</summary>
    public event EventHandler<EventArgs> QuitMenuClicked = (_, _) => { };

    /// <summary> Gets the player's key.</summary>
    public Key Key { get; private set; }

    /// <summary>
    /// Identifies this panel to KeyManager, so changing its own key never counts as a clash.
    /// </summary>
    private Guid _guid = Guid.NewGuid();

    /// <summary>Initializes a new instance of the <see cref="Player"/> class.</summary>
    public Player()
    {
        // Placeholder controller until SetXbox assigns a real one.
        _xbox = new NoXbox();
        InitializeComponent();
    }

    /// <summary>Set the controller.</summary>
    /// <param name="xbox">The XBox controller to set.</param>
    public void SetXbox(IXbox xbox)
    {
        _xbox = xbox;
    }

    /// <summary>Set the player's settings.</summary>
    /// <param name="ps">The player settings to be set.</param>
    public void SetSettings(PlayerSet ps)
    {
        SetSettings(ps.Name, ps.Color, ps.Key);
    }

    /// <summary>Set the player's settings.</summary>
    /// <param name="name">The player name to set.</param>
    /// <param name="color">The color to set.</param>
    /// <param name="key">The main key to set.</param>
    public void SetSettings(string name, Color color, Key key)
    {
        PlayerName.Content = name;
        PlayerMenu.Header = name + " Settings";
        _color = color;
        Key = key;

        // Throws when another owner already holds the key.
        KeyManager.Register(_guid, Key);
    }

    /// <summary>Get the player's settings.</summary>
    /// <returns>The player's settings.</returns>
    public PlayerSet GetSettings() => new()
    {
        Name = PlayerName.Content.ToString() ?? "",
        Color = _color,
        Key = Key,
    };

    private void MenuItem_Main_Click(object sender, RoutedEventArgs e)
    {
        MainMenuClicked(this, EventArgs.Empty);
    }

    private void MenuItem_Player_Click(object sender, RoutedEventArgs e)
    {
        var ps = GetSettings();
        var pwDialog = new PlayerSettings(ps, _guid);
        var pwResult = pwDialog.ShowDialog();
        if (pwResult != true)
        {
            return;
        }
        
        // Applying the settings re-registers the key under this panel's identity.
        ps = pwDialog.Settings;

        SetSettings(ps);
    }

    private void MenuItem_Help_Click(object sender, RoutedEventArgs e)
    {
        var help = new Help();
        help.ShowDialog();
    }

    private void MenuItem_Quit_Click(object sender, RoutedEventArgs e)
    {
        QuitMenuClicked(this, EventArgs.Empty);
    }

    /// <summary> Is xbox pressed.</summary>
    public bool IsPressed => _xbox.IsPressed;

    /// <summary> Update the state.</summary>
    public void UpdateState()
    {
        _xbox.UpdateState();

        // The icon is shown only while the controller is connected.
        var visibility = _xbox.IsConnected ? Visibility.Visible : Visibility.Hidden;

        try
        {
            // Called from the controller thread, so the UI change is marshalled to the dispatcher.
            Dispatcher.Invoke(() => XboxImage.Visibility = visibility);
        }
        catch
        {
            // Not sure why, but I get an intermittant exception
        }
    }

    /// <summary> Vibrate controller.</summary>
    public void Vibrate()
    {
        _xbox.Vibrate();
    }

    /// <summary> flash the buzzer.</summary>
    /// <returns>A task.</returns>
    public async Task Flash()
    {
        for (var i = 0; i < 3; i++)
        {
            Background = new SolidColorBrush(_color);
            await Task.Delay(FlashDelay);
            // A null background lets the parent window's colour show through during the off phase.
            Background = null;
            await Task.Delay(FlashDelay);
        }

        // The flash ends with the colour on, and it stays until Clear is called.
        Background = new SolidColorBrush(_color);
    }

    /// <summary> Clear the flash.</summary>
    public void Clear()
    {
        Background = null;
    }

    private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        Vibrate();
    }
}
