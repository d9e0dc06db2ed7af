/*
 * Deactivates its GameObject in Awake whenever ShouldHide reports true.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
    //use this script during development to hide and show objects before being completed
    public class HideObjectHelper : MonoBehaviour
    {
        public bool HideInDistribution;
        public bool HideInBeta;
        public bool HideInDemo;
        public bool HideOn_iOS;
        public bool HideOn_Android;

        private void Awake()
        {
            if (ShouldHide())
            {
                gameObject.SetActive(false);
            }
        }

        private bool ShouldHide()
        {
            // Only HideInDistribution and HideOn_Android are consulted here; either one being set
            // hides the object.
            bool hide = false;
            if (HideInDistribution)
            {
                hide = true;
            }
            if (HideOn_Android)
            {
                hide = true;
            }
            return hide;
        }
    }
}
