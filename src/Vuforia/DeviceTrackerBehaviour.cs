using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This Behaviour enables device pose tracking
    /// </summary>
    public class DeviceTrackerBehaviour : DeviceTrackerAbstractBehaviour
    {
    }
}
