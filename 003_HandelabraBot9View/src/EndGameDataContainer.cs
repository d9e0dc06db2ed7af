/*
 * A singleton component that carries a GameController, an EndingResult and a SocialRecorded flag
 * on its own GameObject. CreateInstance destroys any existing instance, builds a new object and
 * can mark it to survive scene loads. Awake and OnDestroy keep the static Instance pointing at the
 * live component.
 */
using System;
using UnityEngine;

using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class EndGameDataContainer : MonoBehaviour
    {
        /// <summary>
        /// NonSerialized keeps Unity from serializing this controller reference with the component.
        /// </summary>
        [NonSerialized]
        public GameController GameController;

        public EndingResult EndingResult;

        public bool SocialRecorded;

        public static EndGameDataContainer Instance { get; private set; }

        public static EndGameDataContainer CreateInstance(bool dontDestroy = false)
        {
            if (Instance != null)
            {
                Destroy(Instance.gameObject);
                // Unity defers Destroy to the end of the frame, so Instance is cleared here at
                // once; AddComponent below runs the new component's Awake, which sets it again.
                Instance = null;
            }

            var obj = new GameObject("EndGameDataContainer");
            Instance = obj.AddComponent<EndGameDataContainer>();

            if (dontDestroy)
            {
                DontDestroyOnLoad(obj);
            }

            return Instance;
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            // The old instance destroyed by CreateInstance runs OnDestroy after the new one is
            // registered, and this check stops it from clearing the new Instance.
            if (this == Instance)
            {
                Instance = null;
            }
        }
    }
}
