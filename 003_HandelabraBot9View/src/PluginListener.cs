using System;
using System.Linq;
using UnityEngine;
using Handelabra.Bot9;

namespace Handelabra.Bot9.View
{
    public class PluginListener : MonoBehaviour
    {
        const string iOSLaunchKey = "iOSOpenURL";
        /// OnOpenURL is also called at launch, so we need a small flag to keep track of if we need to skip the first call.
        /// Otherwise, players without the game installed will just launch it twice.
        [NonSerialized]
        private static PluginListener s_instance;
        [NonSerialized]
        private bool m_bInitialized;

        public string LaunchURL { get; private set; }
        public static PluginListener Instance
        {
            // Creates a new listener object if none exists. Its Awake sets s_instance, so later
            // reads reuse it.
            get { return s_instance ?? new GameObject("Bot9PluginListener").AddComponent<PluginListener>(); }
        }

        public static bool Initialized { get { return Instance.m_bInitialized; } }

        // Persist through scene changes. This will activate the SceneDontDestroyOnLoad logic on open scenes, as well.
        void Awake()
        {
            // If we already have a valid instance, destroy self.
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            // Store this as our plugin listener.
            s_instance = this;

            // Persist between scene changes.
            DontDestroyOnLoad(this.gameObject);

            // Check for command line launch.
            string url = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault(arg => Uri.IsWellFormedUriString(arg, UriKind.Absolute));

            if (url != null && Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                Debug.Log("Found command line URL: " + url);
                LaunchURL = url;
            }
        }

        void Update()
        {

        }

        public void OnOpenURL(string url)
        {
            Debug.Log("PluginListener.OnOpenURL: " + url);

            //at app launch, this is called before the MainMenu controller 
			//is alive to act upon the URL
			if (MenuController.Instance == null)
			{
				Debug.Log ("MenuController is null, remembering the URL for later");
				LaunchURL = url;
			}
			else
			{
				Debug.Log ("MenuController is not null, acting on URL immediately");

				CustomURLHelper.ActOnURL (url);
			}
        }

		//instead of being automatically called, MainMenuController will use this method to 
		//respond to delayed openURL call when the MenuController is initialized
		public static bool ActOnURLIfNecessary ()
		{
			if (Instance.LaunchURL != null)
			{
				Debug.Log ("PluginListener Delayed action on URL: " + Instance.LaunchURL);

				string url = Instance.LaunchURL;
				// LaunchURL is cleared before acting, so each URL is handled at most once, even if
				// ActOnURL throws.
				Instance.LaunchURL = null;
				return CustomURLHelper.ActOnURL (url);
			}

			return false;
		}

        public void Log(string logStr)
        {
            Debug.Log("PluginListener.Log: " + logStr);
        }
    }
}
