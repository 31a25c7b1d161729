using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class defines an image target in the scene. Its main purpose is to expose the
    /// target size property from the editor.
    /// </summary>
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
    }
}
