/*
 * Wraps one XInput controller chosen by player number. IsPressed reads only the state snapshot
 * that UpdateState last stored, so UpdateState must be called each time before IsPressed reflects
 * new input. Vibrate pulses the right motor.
 */
using System.Threading;
using SharpDX.XInput;

namespace Controllers;

public class RealXbox : IXbox
{
    private readonly Controller _controller;

    private State _state;
    private const int VibrateTime = 100;
    private readonly Vibration _vibrationOn = new Vibration{LeftMotorSpeed = 0, RightMotorSpeed = 60000}; 
    private readonly Vibration _vibrationOff = new Vibration{LeftMotorSpeed = 0, RightMotorSpeed = 0};
    
    public RealXbox(int pNum)
    {
        // Player numbers 1 to 4 pick that slot, and any other number, such as 0 or 5, falls back
        // to UserIndex.Any.
        UserIndex ui = pNum switch
        {
            1 => UserIndex.One,
            2 => UserIndex.Two,
            3 => UserIndex.Three,
            4 => UserIndex.Four,
            _ => UserIndex.Any,
        };
        _controller = new Controller(ui);
    }

    /// <summary>
    /// A nonzero Buttons value means at least one button flag is set.
    /// </summary>
    public bool IsPressed => _state.Gamepad.LeftTrigger > 0 || _state.Gamepad.RightTrigger > 0 || _state.Gamepad.Buttons > 0;

    public bool IsConnected => _controller.IsConnected;

    public void UpdateState()
    {
        // When disconnected the snapshot is cleared, so IsPressed can't keep reporting an old press.
        _state = IsConnected ? _controller.GetState() : default;
    }

    public void Vibrate()
    {
        if (!_controller.IsConnected)
            return;

        // Three pulses of 100 ms on and 100 ms off block the calling thread for about 600 ms.
        for (int i = 0; i < 3; i++)
        {
            _controller.SetVibration(_vibrationOn);
            Thread.Sleep(VibrateTime);
            _controller.SetVibration(_vibrationOff);
            Thread.Sleep(VibrateTime);
        }
    }
}
