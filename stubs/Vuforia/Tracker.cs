// Stand-in for Vuforia's tracker (TrackableBehaviour, ITrackableEventHandler, the target
// behaviours' bases, DatabaseLoadBehaviour). Vuforia, the AR device's SDK, can't be had: the start
// tells a target it is found or lost, and a found target is placed in front of the AR camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        public string TrackableName { get { return mTrackableName; } }

        [SerializeField] protected string mTrackableName;
        Status mStatus = Status.NOT_FOUND;
        readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { mHandlers.Add(handler); }

        /// <summary>
        /// What the device's tracker reports: a found target (TRACKED) is first placed in front of
        /// the AR camera, facing it, near enough that its page (1 by 1 in its X-Z plane, times its
        /// scale) fills nine tenths of the screen; then every handler hears the old and new status.
        /// </summary>
        public void ChangeStatus(Status status)
        {
            var cam = Camera.main;
            if (status == Status.TRACKED && cam != null)
            {
                var view = cam.transform;
                Vector3 page = transform.lossyScale;
                float tan = (float)Math.Tan(cam.fieldOfView * Math.PI / 360.0);
                float d = Math.Max(page.x * Screen.height / Screen.width, page.z) / (1.8f * tan);
                transform.position = view.position + view.forward * d;
                transform.rotation = view.rotation * Quaternion.Euler(-90, 0, 0);
            }
            var old = mStatus;
            mStatus = status;
            foreach (var handler in mHandlers.ToArray()) handler.OnTrackableStateChanged(old, status);
        }
    }

    public class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
    public class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public class DeviceTrackerAbstractBehaviour : MonoBehaviour { }
    public class DigitalEyewearAbstractBehaviour : MonoBehaviour { }
    public class HideExcessAreaAbstractBehaviour : MonoBehaviour { }

    /// <summary>The targets come with the packages' prefabs; this says which datasets it would load, and where from.</summary>
    public class DatabaseLoadBehaviour : MonoBehaviour
    {
        public List<string> mDataSetsToLoad = new List<string>();
        public List<string> mDataSetsToActivate = new List<string>();
        readonly List<string> mSearchDirs = new List<string>();

        public void AddExternalDatasetSearchDir(string searchDir) { mSearchDirs.Add(searchDir); }

        void Start()
        {
            foreach (var name in mDataSetsToLoad)
                Console.WriteLine("[Vuforia] dataset " + name + (mDataSetsToActivate.Contains(name) ? " (active)" : "") + " from " + string.Join(", ", mSearchDirs));
        }
    }
}
