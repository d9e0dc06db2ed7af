/*
 * A help index entry that shows a section's title and runs the handler it was configured with when
 * clicked; before configuration a click does nothing.
 */
using System;
using TMPro;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class HelpIndexButton : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;

        private Action _clickHandler;

        public void ConfigureWithSection(HelpSection section, Action clickHandler) {
            TitleLabel.text = section.Title;
            _clickHandler = clickHandler;
        }

        public void Clicked() {
            if(_clickHandler != null) {
                _clickHandler();
            }
        }
    }
}
