using UnityEngine;

namespace Vuforia
{

    /// <summary>
    /// This behaviour is used for see-through configurations, handling the necessary
    /// distortion rendering.
    /// Note on using a singleton pattern for VuforiaBehaviour: 
    /// Singletons are an easy way to access an object from an arbitrary place in your code, 
    /// without needing to get a reference to the object explicitly (e.g., via in inspector variable)                                 
    /// don't abuse this! It can introduce dependencies that are hidden to the developer. 
    /// In general, if you need access to VuforiaBehaviour in one of your own scripts, 
    /// get a reference to it from another component (e.g. by using FindObjectOfType<VuforiaBehaviour>() or via an inspector variable)
    /// and pass it to the other game objects)
    /// Does not use DontDestroyOnLoad(), because DigitalEyewearBehaviour exists only on the scene
    /// We do not support adding XR objects at run-time in Vuforia Unity extension. 
    /// </summary>
    public class DigitalEyewearBehaviour : DigitalEyewearAbstractBehaviour
    {

        /// <summary>
        /// Holds the first instance the lookup finds and reuses it.
        /// </summary>
        private static DigitalEyewearBehaviour mDigitalEyewearBehaviour = null;

        public static DigitalEyewearBehaviour Instance
        {
            get
            {
                // Search for singleton instance if needed (e.g. in Editor scripts)
                // Note this will only find enabled and active components
                if (mDigitalEyewearBehaviour == null)
                    mDigitalEyewearBehaviour = UnityEngine.Object.FindObjectOfType<DigitalEyewearBehaviour>();

                return mDigitalEyewearBehaviour;
            }
        }
    }
}
