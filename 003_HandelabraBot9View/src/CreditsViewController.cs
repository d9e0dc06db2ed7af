/*
 * A Unity component that, on Start, asks MusicHelper to make sure the main menu music is playing,
 * and does nothing per frame.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class CreditsViewController : MonoBehaviour
    {
        public CreditsViewController()
        {
        }
        void Start()
        {
            MusicHelper.EnsureMainMenuMusicIsPlaying(true);
        }

        void Update()
        {

        }
    }
}
