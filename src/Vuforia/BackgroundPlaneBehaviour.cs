using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// The BackgroundPlaneBehaviour renders video on a mesh according to the actual camera feed.
    /// </summary>
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
