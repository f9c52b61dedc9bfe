// Stand-in for the com.solrevan device plug-in component (SolrevanApp on the main camera): the
// battery level, 0 to 1, of the device this runs on, taken as a full, plugged-in battery.
using UnityEngine;

namespace com.solrevan
{
    public class SolrevanApp : MonoBehaviour
    {
        /// <summary>The device's battery level, 0 to 1; tests may set it.</summary>
        public static float BatteryLevel = 1f;

        public float getBatteryLevel() { return BatteryLevel; }
    }
}
