/*
 * Shows a short Android toast through Unity's Java bridge: it takes the current activity from
 * UnityPlayer, has Toast build one for the message and shows it.
 */
using UnityEngine;

namespace NORDETRO.Utils
{
    public class AndroidToast
    {
        /// <summary>
        /// Shows a short Android toast on the current activity.
        /// </summary>
        public static void ShowToastNotification(string message)
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            // The duration is read from Toast's own LENGTH_SHORT constant rather than written as a
            // number.
            AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", currentActivity, message, toastClass.GetStatic<int>("LENGTH_SHORT"));
            toast.Call("show");
        }
    }
}
