// Stand-in for SharpDX.XInput, which NuGet does not serve here, over the Xbox controller, a device
// these machines lack. It keeps, for each UserIndex, whether a pad is attached, its State and the
// vibrations set on it. No pad is attached unless a test's own call attaches one, so the program
// itself sees no controller.
using System;
using System.Collections.Generic;

namespace SharpDX.XInput;

public enum UserIndex
{
    One,
    Two,
    Three,
    Four,
    Any,
}

public struct Gamepad
{
    public byte LeftTrigger;
    public byte RightTrigger;
    public ushort Buttons;
}

public struct State
{
    public Gamepad Gamepad;
}

public struct Vibration
{
    public ushort LeftMotorSpeed;
    public ushort RightMotorSpeed;
}

public class Controller
{
    private static readonly Dictionary<UserIndex, State> Attached = new();
    private static readonly Dictionary<UserIndex, List<Vibration>> Vibrations = new();
    private readonly UserIndex _userIndex;

    public Controller(UserIndex userIndex) => _userIndex = userIndex;

    public bool IsConnected => Attached.ContainsKey(_userIndex);

    /// <summary>Throws when no pad is attached.</summary>
    public State GetState() => Attached.TryGetValue(_userIndex, out var state)
        ? state
        : throw new InvalidOperationException("No controller attached at " + _userIndex + ".");

    public void SetVibration(Vibration vibration) => VibrationsSet(_userIndex).Add(vibration);

    /// <summary>For tests: attaches a pad at this index, or changes the state of the one there.</summary>
    public static void Attach(UserIndex userIndex, State state) => Attached[userIndex] = state;

    /// <summary>For tests: unplugs the pad at this index and forgets its vibrations.</summary>
    public static void Detach(UserIndex userIndex)
    {
        Attached.Remove(userIndex);
        Vibrations.Remove(userIndex);
    }

    /// <summary>For tests: every vibration set at this index, oldest first.</summary>
    public static List<Vibration> VibrationsSet(UserIndex userIndex)
    {
        if (!Vibrations.TryGetValue(userIndex, out var list))
            Vibrations[userIndex] = list = new List<Vibration>();
        return list;
    }
}
