/*
 * Holds an active players panel but overrides nothing, so the action finishes at once.
 */
namespace Handelabra.Bot9.View
{
    using Engine.Controller;
    using UnityEngine;

    public class AdjustChooseAnyCountActionView : GameActionView
    {
        public ActivePlayersPanel ActivePlayersPanel;
    }
}
