/*
 * Tracking handler for one ARGraffiti image target. When the target is detected or tracked, it
 * cleans the target name, loads the matching model once from the package named after the parent
 * object, shows it, and raises OnTracked. Any other status hides the model and raises OnLosted.
 * Both events pass the package name and the cleaned target name.
 */
using UnityEngine;

namespace Vuforia
{
    public class ARGraffitiTrackableEventHandler : MonoBehaviour,
                                            ITrackableEventHandler
    {
        public static System.Action<string, string> OnTracked;
        public static System.Action<string, string> OnLosted;

        private TrackableBehaviour mTrackableBehaviour;

        private string mPackageName;
        private GameObject mModelGo;

        private string mTrackableName;
        private bool mLoading;

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // The target must sit under an object named after its package.
            mPackageName = transform.parent.name;
        }

        #region ITrackableEventHandler implementation

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Detected, tracked and extended tracking all count as found; every other status
            // counts as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                // The name is cleaned in OnTrackingFound before the event fires, so listeners get
                // it without the suffix.
                OnTrackingFound();

                if (OnTracked != null)
                    OnTracked(mPackageName, mTrackableName);
            }
            else
            {
                // Before any find, mTrackableName is still null when OnLosted fires below.
                OnTrackingLost();

                if (OnLosted != null)
                    OnLosted(mPackageName, mTrackableName);
            }
        }

        #endregion // ITrackableEventHandler implementation

        #region Void

        private void OnTrackingFound()
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName +
                      " found");
            // For example a target named cat_gray or cat_black becomes cat, which is also the
            // asset looked up in the package.
            mTrackableName = mTrackableBehaviour.TrackableName
                  .Replace("_gray", string.Empty)
                  .Replace("_black", string.Empty);

            if (mModelGo == null)
            {
                // Created once and kept; models load under it, so hiding it hides them.
                mModelGo = new GameObject("Model Root");
                mModelGo.transform.SetParent(transform, false);
            }

            // Loads only once per target, not again while a load is under way; later finds only
            // show the model again.
            if (mModelGo.transform.childCount == 0 && !mLoading)
            {
                // load
                LoadModel();
            }
            mModelGo.SetActive(true);
        }


        private void OnTrackingLost()
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName +
                      " lost");

            if (mModelGo != null)
            {
                mModelGo.SetActive(false);
            }
        }

        #endregion

        #region Manager

        private void LoadModel()
        {
            mLoading = true;
            ResPool.Instance.Load<GameObject>(mPackageName, ResType.Package, pGo => {
                // Cleared before the null check, so a failed load is tried again on the next find.
                mLoading = false;
                if (pGo == null)
                {
                    Debug.LogError("can not load model " + mTrackableName);
                    return;
                }

                GameObject go = GameObject.Instantiate(pGo);
                go.name = mTrackableName;
                go.transform.SetParent(mModelGo.transform, false);
            }, mTrackableName);
        }

        #endregion

    }
}
