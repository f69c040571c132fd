namespace Controllers;

public class NoXbox : IXbox
{
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    public bool IsPressed { get; }
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    public bool IsConnected { get; }

    public void UpdateState()
    {
    }

    public void Vibrate()
    {
    }
}
