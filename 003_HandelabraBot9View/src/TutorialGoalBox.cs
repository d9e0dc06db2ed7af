/*
 * Shows one goal's title on a Unity UI element, with templates replaced through TextHelper, and
 * forwards clicks to the callback given in Configure.
 */
using System;
using Handelabra.Bot9.View;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class TutorialGoalBox : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI TitleLabel;

        private Action _callback;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Clear()
        {
            TitleLabel.text = null;
            _callback = null;
        }

        public void Configure(TutorialGoal goal, Action clickedCallback)
        {
            TitleLabel.text = TextHelper.ReplaceTemplates(goal.Title);
            _callback = clickedCallback;
        }

        /// <summary>
        /// Does nothing before Configure or after Clear, since both leave the callback null.
        /// </summary>
        public void Clicked()
        {
            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
