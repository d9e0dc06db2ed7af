/*
 * Hides a target transform when this object's button is clicked or, with SupportBackButton, when
 * MenuController reports a back action while the target is active, then raises OnObjectHidden with
 * that transform. Back-button registration follows OnEnable and OnDisable, so only enabled
 * instances take part.
 */
using UnityEngine;
using Handelabra.Bot9;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class HideOnClick : MonoBehaviour
    {
        public Transform objectToHide;
        public bool SupportBackButton;

        public delegate void ObjectHiddenHandler(Transform objectThatWasHidden);
        public event ObjectHiddenHandler OnObjectHidden;

        private void OnEnable()
        {
            if (SupportBackButton)
            {
                MenuController.RegisterForBackButton(this);
            }
        }

        private void OnDisable()
        {
            if (SupportBackButton)
            {
                MenuController.UnregisterForBackButton(this);
            }
        }

        private void Awake()
        {
            Button b = GetComponent<Button>();
            // Only a Button created here gets HideObject as a listener; an existing Button is left
            // as it is. Transition None gives the added button no visual state change.
            if (b == null)
            {
                b = gameObject.AddComponent<Button>();
                b.onClick.AddListener(HideObject);
                b.transition = Selectable.Transition.None;
            }
        }

        private void Update()
        {
            if (SupportBackButton
                && objectToHide.gameObject.activeSelf
                && MenuController.ShouldGoBack(this))
            {
                HideObject();
            }
        }

        public void HideObject()
        {
            objectToHide.gameObject.SetActive(false);
            if (OnObjectHidden != null)
            {
                OnObjectHidden(objectToHide);
            }
        }
    }
}
