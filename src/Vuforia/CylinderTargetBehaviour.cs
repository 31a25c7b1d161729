using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A CylinderTargetBehaviour represents a target of cylindrical shape 
    /// with pictures on the side in the scene
    /// </summary>
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}
