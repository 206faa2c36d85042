// Stand-in for Unity's legacy Input class and the Input System's action callback context: the host sets the mouse and
// builds the contexts; a button press lasts one frame. Written from what src/ calls, not Unity's code.
using System;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] buttonsDown = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => buttonsDown[button];

        // Host side: the button goes down this frame.
        public static void PressMouseButton(int button) => buttonsDown[button] = true;

        internal static void EndFrame() => Array.Clear(buttonsDown);
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            public CallbackContext(InputActionPhase phase) { this.phase = phase; }

            public InputActionPhase phase { get; }
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
        }
    }
}
