/*
 * Runs a four-player buzzer. The first buzz flashes that player's panel and locks out the rest
 * until the clear key resets all panels; a buzz can come from a player's key, a middle click for
 * the mouse player, or a controller press. A static LockState cycles Ready → Flashing → Locked →
 * Ready. Key and mouse handlers change it on the UI thread, while a background thread polls the
 * controllers and claims Ready through the dispatcher. Settings are loaded from an app-data file
 * when the window loads, with defaults as the fallback, and are written back on quit.
 */
namespace BuzzInBuddy;

using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Controllers;

/// <summary>Interaction logic for MainWindow.xaml.</summary>
public partial class MainWindow
{
    /// <summary>
    /// Static and shared with the controller thread; only Ready accepts a buzz.
    /// </summary>
    private static LockState _lockState = LockState.Ready;
    /// <summary>
    /// Checked after each pass over the players; Quit clears it, so the polling loop ends after its
    /// current pass.
    /// </summary>
    private static bool _runController;

    /// <summary>
    /// Filled with P1–P4 in Window_Loaded; the array index sets each panel's controller number and
    /// mouse-player index.
    /// </summary>
    private readonly Player[] _players = new Player[4];
    private readonly Thread _contThread;
    private int _mousePlayer;
    /// <summary>
    /// Owner id for the clear key in KeyManager, also passed to MainSettings.
    /// </summary>
    private Guid _guid = Guid.NewGuid();
    private Key _clearKey;
    private readonly string _saveFile;

    /// <summary>Initializes a new instance of the <see cref="MainWindow"/> class.</summary>
    public MainWindow()
    {
        var splash = new Splash();
        splash.ShowDialog();

        // Creates the settings folder up front so that loading and saving can open the file path
        // directly.
        _saveFile = SaveStructure();
        // A background thread so the polling doesn't keep the process alive; it starts only in
        // Window_Loaded, once the panels exist.
        _contThread = new Thread(ControllerLoop) { IsBackground = true };
        InitializeComponent();
    }

    private static string SaveStructure()
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"AlriTix.com", "BuzzInBuddy");
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, "settings.buz");
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        _players[0] = P1;
        _players[1] = P2;
        _players[2] = P3;
        _players[3] = P4;

        // Any failure while reading the file (missing, unreadable, wrong content) falls back to
        // defaults.
        try
        {
            LoadSettings();
        }
        catch (Exception)
        {
            NewSettings();
        }

        // Register throws InvalidOperationException if a player key already holds the loaded clear
        // key.
        if (!KeyManager.Register(_guid, _clearKey))
        {
            NewSettings();
        }

        for (var i = 0; i < 4; i++)
        {
            // Controller numbers are 1-based: panel i gets controller i + 1, so P1 uses controller
            // 1.
            _players[i].SetXbox(new RealXbox(i + 1));
            _players[i].MainMenuClicked += OnMainMenuClicked;
            _players[i].QuitMenuClicked += OnQuitMenuClicked;
            _players[i].MouseImage.Visibility = i == _mousePlayer ? Visibility.Visible : Visibility.Hidden;
        }

        P1.XboxImage.HorizontalAlignment = HorizontalAlignment.Left;
        P1.XboxImage.VerticalAlignment = VerticalAlignment.Top;
        P1.MouseImage.HorizontalAlignment = HorizontalAlignment.Right;
        P1.MouseImage.VerticalAlignment = VerticalAlignment.Bottom;
        P2.XboxImage.HorizontalAlignment = HorizontalAlignment.Right;
        P2.XboxImage.VerticalAlignment = VerticalAlignment.Top;
        P2.MouseImage.HorizontalAlignment = HorizontalAlignment.Left;
        P2.MouseImage.VerticalAlignment = VerticalAlignment.Bottom;
        P3.XboxImage.HorizontalAlignment = HorizontalAlignment.Left;
        P3.XboxImage.VerticalAlignment = VerticalAlignment.Bottom;
        P3.MouseImage.HorizontalAlignment = HorizontalAlignment.Right;
        P3.MouseImage.VerticalAlignment = VerticalAlignment.Top;
        P4.XboxImage.HorizontalAlignment = HorizontalAlignment.Right;
        P4.XboxImage.VerticalAlignment = VerticalAlignment.Bottom;
        P4.MouseImage.HorizontalAlignment = HorizontalAlignment.Left;
        P4.MouseImage.VerticalAlignment = VerticalAlignment.Top;

        // Attach events
        AddInputEvents(this);

        _runController = true;
        _contThread.Start();
    }

    /// <summary>
    /// Walks the visual tree recursively and hooks mouse-down and key-down on every Control, the
    /// window included, so input reaches the buzz logic whichever element has focus. Only elements
    /// already in the tree get handlers.
    /// </summary>
    private void AddInputEvents(DependencyObject control)
    {
        if (control is Control c)
        {
            c.MouseDown += BuzzInBuddy_MouseDown;
            c.KeyDown += BuzzInBuddy_KeyDown;
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(control); i++)
        {
            var child = VisualTreeHelper.GetChild(control, i);
            AddInputEvents(child);
        }
    }

    private async void BuzzInBuddy_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            Quit();
        }

        switch (_lockState)
        {
            // This guarded case must come before the plain Locked case, which ignores every other
            // key while locked.
            case LockState.Locked when e.Key == _clearKey:
                ProcessLocked();
                break;
            case LockState.Ready:
                await ProcessReady(e.Key);
                break;
            case LockState.Locked:
            case LockState.Flashing:
                break;
            default:
                throw new InvalidOperationException("LockedState is invalid.");
        }
    }

    /// <summary>
    /// Resets every panel's colour and reopens buzzing; runs for the clear key in Locked or Ready.
    /// </summary>
    private void ProcessLocked()
    {
        foreach (var player in _players)
        {
            player.Clear();
        }

        _lockState = LockState.Ready;
    }

    private async Task ProcessReady(Key key)
    {
        if (key == _clearKey)
        {
            ProcessLocked();
            return;
        }

        // Takes the first panel whose key matches; keys assigned to no player are ignored.
        var player = _players.FirstOrDefault(x => x.Key == key);
        if (player is null)
        {
            return;
        }

        // Flashing blocks other buzzes during the animation; Locked afterwards holds the winner
        // until the clear key.
        _lockState = LockState.Flashing;
        await player.Flash();
        _lockState = LockState.Locked;
    }

    /// <summary>
    /// A middle click buzzes for whichever player is set as the mouse player, and only while Ready.
    /// </summary>
    private async void BuzzInBuddy_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton != MouseButton.Middle || _lockState != LockState.Ready)
        {
            return;
        }

        _lockState = LockState.Flashing;
        await _players[_mousePlayer].Flash();
        _lockState = LockState.Locked;
    }

    /// <summary>
    /// Polls every controller on a background thread; the switch to Flashing and Flash must run on
    /// the UI thread, hence the dispatcher calls.
    /// </summary>
    private async void ControllerLoop()
    {
        do
        {
            foreach (var player in _players)
            {
                player.UpdateState();
                // Only Ready takes a buzz; otherwise the state is still refreshed, which keeps the
                // connection icons current.
                if (_lockState != LockState.Ready || !player.IsPressed || !Dispatcher.Invoke(StartFlashing))
                {
                    continue;
                }

                // The outer await waits for the dispatcher to start Flash, the inner one for the flash.
                await await Dispatcher.InvokeAsync(player.Flash);
                player.Vibrate();
                // Set from the polling side once the flash ends; while Flashing, key and mouse
                // buzzes are ignored.
                _lockState = LockState.Locked;
            }
        }
        while (_runController);
    }

    /// <summary>
    /// Moves Ready to Flashing on the UI thread, where the key and mouse buzzes make the same move,
    /// so no other buzz can come between the check and the switch.
    /// </summary>
    /// <returns>False when another buzz came first.</returns>
    private static bool StartFlashing()
    {
        if (_lockState != LockState.Ready)
        {
            return false;
        }

        _lockState = LockState.Flashing;
        return true;
    }

    private void OnMainMenuClicked(object sender, EventArgs e)
    {
        // The cast needs Background to be a SolidColorBrush; both NewSettings and LoadSettings set
        // one.
        var settings = new Settings
        {
            MousePlayer = _mousePlayer,
            BackColor = ((SolidColorBrush)Background!).Color,
            ClearKey = _clearKey,
        };

        var msDialog = new MainSettings(settings, _guid);
        var result = msDialog.ShowDialog();
        // Cancel or closing the dialog (false or null) leaves everything unchanged.
        if (result != true)
        {
            return;
        }

        var ms = msDialog.Settings;
        Background = new SolidColorBrush(ms.BackColor);
        // Hides the icon on the old mouse player before the index changes, then shows it on the
        // new one.
        _players[_mousePlayer].MouseImage.Visibility = Visibility.Hidden;
        _mousePlayer = ms.MousePlayer;
        _players[_mousePlayer].MouseImage.Visibility = Visibility.Visible;
        _clearKey = ms.ClearKey;
        // Updates this window's KeyManager entry; MainSettings already rejected keys held by other
        // owners.
        KeyManager.Register(_guid, _clearKey);
    }

    private void OnQuitMenuClicked(object sender, EventArgs e) => Quit();

    /// <summary>
    /// Defaults: all panels blue, player keys ~, +, X and M, mouse player P1, white background,
    /// Space to clear. Each SetSettings call registers that player's key.
    /// </summary>
    private void NewSettings()
    {
        _players[0].SetSettings("P1", Colors.Blue, Key.OemTilde);
        _players[1].SetSettings("P2", Colors.Blue, Key.OemPlus);
        _players[2].SetSettings("P3", Colors.Blue, Key.X);
        _players[3].SetSettings("P4", Colors.Blue, Key.M);
        _mousePlayer = 0;
        Background = new SolidColorBrush(Colors.White);
        _clearKey = Key.Space;
    }

    private void LoadSettings()
    {
        var serializer = new DataContractSerializer(typeof(Settings));
        // The using declaration disposes the stream on exceptions too; a missing file throws here,
        // and Window_Loaded falls back to defaults.
        using var stream = new FileStream(_saveFile, FileMode.Open, FileAccess.Read, FileShare.Read);
        // A file that deserializes to something other than Settings is treated like a missing
        // file.
        if (serializer.ReadObject(stream) is not Settings settings)
        {
            throw new FileNotFoundException(_saveFile);
        }

        stream.Close();

        Background = new SolidColorBrush(settings.BackColor);
        _mousePlayer = settings.MousePlayer;
        _clearKey = settings.ClearKey;
        for (var i = 0; i < 4; i++)
        {
            _players[i].SetSettings(settings.Players[i]);
        }
    }

    private void SaveSettings()
    {
        var settings = new Settings
        {
            MousePlayer = _mousePlayer,
            BackColor = ((SolidColorBrush)Background!).Color,
            ClearKey = _clearKey,
        };

        for (var i = 0; i < 4; i++)
        {
            settings.Players[i] = _players[i].GetSettings();
        }

        var serializer = new DataContractSerializer(typeof(Settings));
        // FileMode.Create truncates any existing file, so each save replaces the whole file.
        var stream = new FileStream(_saveFile, FileMode.Create, FileAccess.Write, FileShare.None);
        serializer.WriteObject(stream, settings);
        stream.Close();
    }

    private void Quit()
    {
        // Stops the polling loop and saves before shutdown while the panels still hold their
        // settings.
        _runController = false;
        SaveSettings();
        Application.Current.Shutdown();
    }

    /// <summary>
    /// Ready → Flashing (a buzz is animating) → Locked (winner shown) → Ready (clear key).
    /// </summary>
    private enum LockState
    {
        Ready,
        Flashing,
        Locked,
    }
}
