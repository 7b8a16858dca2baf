/*
 * The project's input actions, written by hand as Unity generates them: one Global map with the
 * touch point, the mouse button and the mouse position.
 */
using UnityEngine.InputSystem;

public class InputActions
{
    public GlobalActions Global { get; } = new GlobalActions();

    public class GlobalActions
    {
        public InputAction TouchPoint { get; } = new InputAction("TouchPoint", binding: "<Touchscreen>/primaryTouch");
        public InputAction MouseDown { get; } = new InputAction("MouseDown", binding: "<Mouse>/leftButton");
        public InputAction MousePosition { get; } = new InputAction("MousePosition", binding: "<Mouse>/position");

        public void Enable()
        {
            TouchPoint.Enable();
            MouseDown.Enable();
            MousePosition.Enable();
        }

        public void Disable()
        {
            TouchPoint.Disable();
            MouseDown.Disable();
            MousePosition.Disable();
        }
    }
}
