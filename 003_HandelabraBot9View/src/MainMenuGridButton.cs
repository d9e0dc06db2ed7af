/*
 * Shows either the main button or its spacer, never both, so a hidden button's slot stays filled
 * in the menu grid.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class MainMenuGridButton : MonoBehaviour
    {
        public GameObject MainButton;
        public GameObject Spacer;
        
        private void Start()
        {
            
        }

        private void Update()
        {
            
        }

        public void SetVisibilityPreservingSpacing(bool visible)
        {
            MainButton.SetActive(visible);
            Spacer.SetActive(!visible);
        }
    }
}
