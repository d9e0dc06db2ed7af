/*
 * Base component for a scene's root screen object. ConfigureAsModal deactivates the scene's own
 * camera and event system, so an additively loaded modal does not add a second of either.
 * ConfigureWithParameters is an empty hook that subclasses override to read the arguments passed
 * when the modal is presented.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class ViewController : MonoBehaviour
    {
        public GameObject MainCamera;
        public GameObject EventSystem;
        public NavigationBar NavigationBar;

        public virtual void ConfigureAsModal()
        {
            if (MainCamera != null)
            {
                MainCamera.SetActive(false);
            }
            if (EventSystem != null)
            {
                EventSystem.SetActive(false);
            }
        }

        public virtual void ConfigureWithParameters(params object[] args)
        {
        }
    }
}
