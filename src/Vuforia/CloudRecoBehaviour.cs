using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This Behaviour enables Cloud Recognition
    /// </summary>
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}
