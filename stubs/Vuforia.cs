// Stand-in for Vuforia's tracker, a camera that recognises image targets: the host sets each target's
// status, and the target tells its handlers only when that status changes.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia {

	public interface ITrackableEventHandler {
		void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour {
		/// <summary>UNKNOWN before the camera starts; NOT_FOUND when out of view.</summary>
		public enum Status { UNKNOWN, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		public string TrackableName;
		private Status status = Status.UNKNOWN;
		private List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler> ();

		public void RegisterTrackableEventHandler (ITrackableEventHandler handler) {
			handlers.Add (handler);
		}

		public void SetStatus (Status newStatus) {
			Status previous = status;
			if (newStatus != previous) {
				status = newStatus;
				foreach (ITrackableEventHandler h in handlers) {
					Engine.Guard (() => h.OnTrackableStateChanged (previous, newStatus));
				}
			}
		}
	}
}
