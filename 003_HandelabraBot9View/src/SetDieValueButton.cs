/*
 * A button that offers one die value and passes it to a callback when pressed, then lowers the
 * inherited NumberOfUses by one. ConfigureWithDieValue sets the value and callback and adds the
 * click listener, and the label shows the value alone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Model;
using TMPro;

namespace Handelabra.Bot9.View
{
    public class SetDieValueButton : AbilityButton
    {
        // Runtime
        Action<int> _callback;
        int _dieValue;

        public void ConfigureWithDieValue(int dieValue, Action<int> callback)
        {
            _dieValue = dieValue;
            UpdateDisplay();
            _callback = callback;
            Button.onClick.AddListener(Clicked);
        }

        public void AddUse(Action<int> callback)
        {
            NumberOfUses++;
            UpdateDisplay();
        }

        public void RemoveUse()
        {
            NumberOfUses--;
            UpdateDisplay();
        }

        private void Clicked()
        {
            // A click before ConfigureWithDieValue has set a callback does nothing and uses
            // nothing up.
            if (_callback != null)
            {
                Debug.LogFormat("Set die value button clicked: {0}", _dieValue);
                _callback(_dieValue);
                RemoveUse();
            }
        }

        void UpdateDisplay()
        {
            Label.text = string.Format("Use {0}", _dieValue);
        }
    }
}
