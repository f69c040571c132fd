/*
 * Checks RealXbox against the Controller class, which keeps attached pads and recorded vibrations
 * in static dictionaries keyed by UserIndex. Each test attaches a State at an index with
 * Controller.Attach, drives a RealXbox built from a player number, and asserts on IsConnected,
 * IsPressed or the vibrations read back through Controller.VibrationsSet.
 */
using System.Collections.Generic;
using Controllers;
using SharpDX.XInput;
using Xunit;

namespace BuzzInBuddy.Tests;

public class RealXboxTests
{
    private static readonly State Released = new();

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test; Controller's
    /// dictionaries are static, and without these detaches a pad or vibrations left by one test
    /// would leak into the next.
    /// </summary>
    public RealXboxTests()
    {
        foreach (var index in new[] { UserIndex.One, UserIndex.Two, UserIndex.Three, UserIndex.Four, UserIndex.Any })
        {
            Controller.Detach(index);
        }
    }

    [Fact]
    public void WithNoPadNothingIsPressedOrVibrated()
    {
        var xbox = new RealXbox(1);

        xbox.UpdateState();
        xbox.Vibrate();

        Assert.False(xbox.IsConnected);
        Assert.False(xbox.IsPressed);
        Assert.Empty(Controller.VibrationsSet(UserIndex.One));
    }

    /// <summary>
    /// Each State sets one input to a nonzero value, so the theory requires either trigger alone or
    /// a single button bit to count as a press.
    /// </summary>
    public static IEnumerable<object[]> Presses()
    {
        yield return new object[] { new State { Gamepad = new Gamepad { LeftTrigger = 1 } } };
        yield return new object[] { new State { Gamepad = new Gamepad { RightTrigger = 1 } } };
        yield return new object[] { new State { Gamepad = new Gamepad { Buttons = 1 } } };
    }

    [Theory]
    [MemberData(nameof(Presses))]
    public void APressCountsOnlyAfterUpdateState(State pressed)
    {
        var xbox = new RealXbox(2);
        Controller.Attach(UserIndex.Two, Released);
        xbox.UpdateState();

        // Attaching a pressed State changes only Controller's dictionary; IsPressed must stay
        // false until the next UpdateState reads it.
        Controller.Attach(UserIndex.Two, pressed);
        Assert.False(xbox.IsPressed);
        xbox.UpdateState();
        Assert.True(xbox.IsPressed);
    }

    [Fact]
    public void AnUnpluggedPadReadsAsNotPressed()
    {
        var xbox = new RealXbox(3);
        Controller.Attach(UserIndex.Three, new State { Gamepad = new Gamepad { Buttons = 1 } });
        xbox.UpdateState();

        Controller.Detach(UserIndex.Three);
        xbox.UpdateState();

        Assert.False(xbox.IsPressed);
    }

    /// <summary>
    /// Player numbers 1 to 4 pick UserIndex One to Four, and 0 picks Any.
    /// </summary>
    [Theory]
    [InlineData(1, UserIndex.One)]
    [InlineData(2, UserIndex.Two)]
    [InlineData(3, UserIndex.Three)]
    [InlineData(4, UserIndex.Four)]
    [InlineData(0, UserIndex.Any)]
    public void PlayerNumberPicksThePad(int number, UserIndex index)
    {
        Controller.Attach(index, Released);

        Assert.True(new RealXbox(number).IsConnected);
    }

    [Fact]
    public void VibrateGivesThreePulsesOnTheRightMotor()
    {
        Controller.Attach(UserIndex.Four, Released);

        new RealXbox(4).Vibrate();

        // Three pulses mean the right motor at 60000 alternating with an all-zero Vibration, six
        // calls in all.
        var on = new Vibration { RightMotorSpeed = 60000 };
        var off = new Vibration();
        Assert.Equal(new[] { on, off, on, off, on, off }, Controller.VibrationsSet(UserIndex.Four));
    }
}
