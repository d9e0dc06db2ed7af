// Stands in for the DiceMaster dice plug-in: a die that is never thrown, so it never comes to rest or shows a number.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DiceMaster
{
    [Serializable]
    public class DiceShowNumberEvent : UnityEvent<Dice, int> { }

    public class Dice : MonoBehaviour
    {
        public DiceShowNumberEvent onShowNumber = new DiceShowNumberEvent();
        public Rigidbody Rigidbody { get { return GetComponent<Rigidbody>(); } }
        public MeshCollider MeshCollider { get { return GetComponent<MeshCollider>(); } }
        public MeshRenderer MeshRenderer { get { return GetComponent<MeshRenderer>(); } }
        public bool CanCheckNumber() { return false; }
        public int GetShownNumber() { return 0; }
        public int GetLastNumber() { return 0; }
    }
}
