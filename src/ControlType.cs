// Who drives a car: the AI, a gamepad, the keyboard or touch buttons.
public enum ControlType
{
    AI,
    Touch,
    Keyboard,
    Gamepad
}
