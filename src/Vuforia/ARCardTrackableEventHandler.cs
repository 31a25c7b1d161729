/*
 * Reacts to Vuforia tracking changes for one image target. On first detection it creates a Model
 * Root child and loads the model from ResPool, then shows or hides that root as the target is
 * found or lost. Each change is also broadcast through the static OnTracked and OnLosted events
 * with the package and trackable names.
 */
using UnityEngine;


namespace Vuforia {
	public class ARCardTrackableEventHandler  : MonoBehaviour, ITrackableEventHandler {
        public static System.Action<string, string> OnTracked;
        public static System.Action<string, string> OnLosted;

		private TrackableBehaviour mTrackableBehaviour;
        private string mPackageName;
        private GameObject mModelGo;
        private string mTrackableName;


        void Start () {
			mTrackableBehaviour = GetComponent<TrackableBehaviour> ();
			if (mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler (this);
			}
            // The package name is read from the parent's name, which SetActiveTarget sets to the
            // package name on objects it instantiates.
            mPackageName = transform.parent.name;
        }

		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus) {
			// Detected, tracked and extended-tracked all count as found; any other status is
			// treated as lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
				OnTrackingFound ();
                if(null != OnTracked) {
                    OnTracked(mPackageName, mTrackableName);
                }
			} else {
				OnTrackingLost ();
                if(null != OnLosted) {
                    // The trackable name here is the one recorded at the last detection, or null
                    // if no detection has happened yet.
                    OnLosted(mPackageName, mTrackableName);
                }
            }
        }

        private void OnTrackingFound() {
            Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " found");
            mTrackableName = mTrackableBehaviour.TrackableName;
            // The model is loaded only once; later detections just reactivate the existing root.
            if(null == mModelGo) {
                mModelGo = new GameObject ("Model Root");
                mModelGo.transform.SetParent (transform, false);
                LoadModel ();
            }
            mModelGo.SetActive (true);
        }

        private void OnTrackingLost () {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            if(null != mModelGo) {
                mModelGo.SetActive (false);
            }
        }

        private void LoadModel () {
            ResPool.Instance.Load<GameObject> (mPackageName, ResType.Package, (GameObject pGo) => {
                if(null == pGo) {
                    Debug.LogError ("can not load model " + mTrackableName);
                    return;
                }
                GameObject go = GameObject.Instantiate(pGo);
                go.transform.SetParent (mModelGo.transform, false);
                ModelBhvr mb = go.GetComponent<ModelBhvr> ();
                if (mb != null) mb.PlayPeiYinOnAwake = true;
                // Halves the prefab's own scale, e.g. a local scale of 2 becomes 1.
                go.transform.localScale = go.transform.localScale * 0.5f;
            }, mTrackableName);
        }
    }
}
