// Stand-in for CN Controls, the touch joystick (a device): the host sets what a touch would, the
// axes and the joystick's static state that the game's scripts read.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void Reset()
        {
            axes.Clear();
            SimpleJoystick.TargetAim = SimpleJoystick.Fire = false;
            SimpleJoystick.hipDirection = SimpleJoystick.moveSpeedIndex = 0;
        }
    }

    /// <summary>The joystick's state as the game reads it: aiming, firing, facing and pace.</summary>
    public static class SimpleJoystick
    {
        public static bool TargetAim;
        public static bool Fire;
        public static int hipDirection;
        public static int moveSpeedIndex;
    }
}
