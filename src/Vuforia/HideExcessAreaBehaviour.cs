using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This behaviour is used for stereo configurations to hide the excess area for a
    /// virtual reality device that is not physically see-through.
    /// </summary>
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
    }
}
