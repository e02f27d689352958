using UnityEngine;
using Facebook.Unity;

namespace Pendulum.Utils
{
	/// <summary>
	/// Starts the Facebook SDK, or logs an app activation event if it is already running.
	/// </summary>
	public class FacebookIntegration : MonoBehaviour
	{
		void Awake()
		{
			if (!FB.IsInitialized) {
				// Initialize the Facebook SDK
				FB.Init(InitCallback, OnHideUnity);
			} else {
				// Already initialized, signal an app activation App Event
				FB.ActivateApp();
			}
		}

		private void InitCallback ()
		{
			// Activation is only sent after the SDK reports itself initialized.
			if (FB.IsInitialized) {
				// Signal an app activation App Event
				FB.ActivateApp();
			} else {
				Debug.Log("Failed to Initialize the Facebook SDK");
			}
		}

		private void OnHideUnity (bool isGameShown)
		{
		}
	}
}
