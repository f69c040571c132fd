namespace Controllers;

/**
 * Interface to hand Xbox controllers
 */
public interface IXbox
{
    /**
     * True if trigger or any button is pressed
     */
    bool IsPressed { get; }
    /**
     * True if the controller is connected, false otherwise
     */
    bool IsConnected { get; }
    /**
     * Update the state, gets new event based on controller
     */
    void UpdateState();
    /**
     * Makes the controller vibrate if it is connected
     */
    void Vibrate();
}
