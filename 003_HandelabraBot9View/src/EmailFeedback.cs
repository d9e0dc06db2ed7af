/*
 * Opens the Android mail composer addressed to support, with a fixed subject and a body that
 * leaves two blank lines for the user above a dashed separator followed by
 * GameConstants.SystemInformationText.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class EmailFeedback : MonoBehaviour
    {
        public void OnClick()
        {
            string to = "support@gamestudio.example";
            string subject = "Bottom of the 9th Feedback";
            string body = System.Environment.NewLine + System.Environment.NewLine + "-------------------------" + System.Environment.NewLine;
            body += GameConstants.SystemInformationText;

            SendEmail_Android(to, subject, body);
        }

        /// <summary>
        /// Builds an ACTION_SENDTO intent with a mailto URI from Uri.fromParts, attaches subject
        /// and body as extras, and starts it from Unity's current activity. These calls go through
        /// Unity's AndroidJavaClass bridge, which needs an Android player.
        /// </summary>
        void SendEmail_Android(string to, string subject, string body)
        {
            using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
            {
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "mailto", to, null);

                using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_SENDTO"), uriObject))
                {
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

                    using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            currentActivity.Call("startActivity", intentObject);
                        }
                    }
                }
            }

        }

    }
}
