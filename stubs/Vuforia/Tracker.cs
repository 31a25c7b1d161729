// Stand-in for Vuforia's tracker (TrackableBehaviour, ITrackableEventHandler, the target
// behaviours' bases, DatabaseLoadBehaviour). Vuforia can't be had; the AR card issue completes the
// tracker's work.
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
        public Status CurrentStatus { get { return mStatus; } }

        [SerializeField] protected string mTrackableName;
        Status mStatus = Status.NOT_FOUND;
        readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { mHandlers.Add(handler); }
    }

    public class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
    public class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public class DeviceTrackerAbstractBehaviour : MonoBehaviour { }
    public class DigitalEyewearAbstractBehaviour : MonoBehaviour { }
    public class HideExcessAreaAbstractBehaviour : MonoBehaviour { }

    public class DatabaseLoadBehaviour : MonoBehaviour
    {
        public List<string> mDataSetsToLoad = new List<string>();
        public List<string> mDataSetsToActivate = new List<string>();

        public void AddExternalDatasetSearchDir(string searchDir) { }
    }
}
