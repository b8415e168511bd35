/*
 * Reacts to Vuforia tracking changes for one image target. When the page comes into view it shows
 * its child renderers and colliders, records the album number in PlayerPrefs, and shows the
 * matching model. It also updates the photo button and the scanning UI. Pages given a pairIndex
 * report to the shared TwoTargetsManagement, which decides whether the page is alone or completes
 * a pair; a completed pair hides the button and skips the found-alone event. Losing the page
 * reverses the visibility, updates the same shared objects and fires TargetLost.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Vuforia
{
    public class customTrackableHandler : MonoBehaviour,
                                          ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;
        private GameObject controllerUI;
        /// <summary>
        /// Used as the PlayerPrefs key (its decimal text) and, minus one, as the model index for
        /// showModel, so album 1 selects model 0.
        /// </summary>
        public int albumId;
        private UIcontroller uiController;
        /// <summary>
        /// Invoked only when the page is found without completing a pair.
        /// </summary>
        public UnityEvent TargetFoundAlone;
        public UnityEvent TargetLost;
        private photoShotWitZombie photoScript;
        private TwoTargetsManagement twoTargetsManager;
        //if pair index is 99 it is normal discovery, else it has one index inside two targets handling
        public int pairIndex = 99;

        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNTIY_MONOBEHAVIOUR_METHODS

        /// <summary>
        /// Looks up shared objects by tag, so objects tagged photoOp, controller and twoTargets
        /// must exist when this runs; if one is absent, FindWithTag returns null and the
        /// GetComponent call throws. Tracking events arrive only after the registration below.
        /// </summary>
        void Start()
        {
            photoScript = GameObject.FindWithTag("photoOp").GetComponent<photoShotWitZombie>();
            controllerUI = GameObject.FindGameObjectWithTag("controller");
            uiController = controllerUI.GetComponent<UIcontroller>();
            twoTargetsManager = GameObject.FindWithTag("twoTargets").GetComponent<TwoTargetsManagement>();

            // Events left unassigned are created empty, so the later Invoke calls never act on
            // null.
            if (TargetFoundAlone == null)
                TargetFoundAlone = new UnityEvent();
            if (TargetLost == null)
                TargetLost = new UnityEvent();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }


        }


        #endregion // UNTIY_MONOBEHAVIOUR_METHODS
        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                // A change between found statuses is the same page still in view.
                if (previousStatus != TrackableBehaviour.Status.DETECTED &&
                    previousStatus != TrackableBehaviour.Status.TRACKED &&
                    previousStatus != TrackableBehaviour.Status.EXTENDED_TRACKED)
                    OnTrackingFound();

            }
            else
            {
                
                    // Runs for every status outside the found set, even when the previous status
                    // was already a lost one, so the lost path and its count decrement can repeat.
                    OnTrackingLost();
               


                
            }
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS


        void OnTrackingFound()
        {
            
            
            

            // The true argument includes components on inactive children.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;

            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            // The key is written only once and never overwritten, which marks the album page as
            // seen.
            if (!PlayerPrefs.HasKey(albumId.ToString()))
            {
                PlayerPrefs.SetInt(albumId.ToString(), albumId);
            }

            photoScript.showModel(albumId - 1);

            if (pairIndex != 99)
            {

                // isPair marks this page as in view and returns true when its partner is too, for
                // example index 3 while 2 is visible. The pair then plays shared audio, and the
                // single-page button is hidden.
                if (twoTargetsManager.isPair(pairIndex))
                {
                    uiController.deactivateButton();
                }
                else
                {
                    TargetFoundAlone.Invoke(); 
                    uiController.activateButton();
                }
            }
            else
            {
                TargetFoundAlone.Invoke();

                uiController.activateButton();
            }

            uiController.targetFound();

        }


        void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

            if (pairIndex != 99)
            {


                // Clears this page's pair flag, stops the shared audio if the partner is in view
                // and returns the partner to idle.
                twoTargetsManager.targetLost(pairIndex);
               
            }

            // Runs for every page, paired or not, before the TargetLost listeners run and before
            // the button is hidden.
            uiController.targetLost();

            TargetLost.Invoke();
            uiController.deactivateButton();
        }

        #endregion // PRIVATE_METHODS
    }
}
