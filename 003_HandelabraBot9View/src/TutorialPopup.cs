/*
 * Reads one tutorial popup from JSON: its text, optional conditions on game state, action,
 * activation, variant, pitch, abilities and pitcher tokens, and a goal identifier. Absent keys
 * leave the nullable conditions null and RequireAbilities false. GetPopup then matches such a
 * popup only when the call leaves that filter unset. HasBeenShown is runtime state that GetPopup
 * uses to skip popups already seen.
 */
using System;
using Boomlagoon.JSON;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class TutorialPopup
    {
        public TutorialPopup(JSONObject jsonObject)
        {
            Text = jsonObject.GetString("text");

            if (jsonObject.ContainsKey("goal"))
            {
                // Each optional enum field is parsed by name. An unknown name throws, which aborts
                // loading of the whole tutorial data.
                GoalIdentifier = (TutorialDataModel.Goal)Enum.Parse(typeof(TutorialDataModel.Goal), jsonObject.GetString("goal"));
            }

            if(jsonObject.ContainsKey("state"))
            {
                State = (StateType)Enum.Parse(typeof(StateType), jsonObject.GetString("state"));
            }

            if(jsonObject.ContainsKey("pitchType"))
            {
                PitchType = (PitchType)Enum.Parse(typeof(PitchType), jsonObject.GetString("pitchType"));
            }

            if (jsonObject.ContainsKey("pitchResult"))
            {
                PitchResult = (PitchResult)Enum.Parse(typeof(PitchResult), jsonObject.GetString("pitchResult"));
            }

            if (jsonObject.ContainsKey("action"))
            {
                Action = jsonObject.GetString("action");
            }

            if (jsonObject.ContainsKey("variant"))
            {
                Variant = jsonObject.GetString("variant");
            }

            if (jsonObject.ContainsKey("requireAbilities"))
            {
                RequireAbilities = jsonObject.GetBoolean("requireAbilities");
            }

            if (jsonObject.ContainsKey("activation"))
            {
                Activation = jsonObject.GetString("activation");
            }

            if (jsonObject.ContainsKey("pitcherDirection"))
            {
                PitcherDirection = (Direction)Enum.Parse(typeof(Direction), jsonObject.GetString("pitcherDirection"));
            }

            if (jsonObject.ContainsKey("pitcherLocation"))
            {
                PitcherLocation = (Location)Enum.Parse(typeof(Location), jsonObject.GetString("pitcherLocation"));
            }
        }

        public string Text { get; private set; }
        public StateType? State { get; private set; }
        public PitchType? PitchType { get; private set; }
        public PitchResult? PitchResult { get; private set; }
        /// <summary>
        /// A plain bool, so a missing key reads as false rather than as "no condition".
        /// </summary>
        public bool RequireAbilities { get; private set; }
        public Direction? PitcherDirection { get; private set; }
        public Location? PitcherLocation { get; private set; }
        public TutorialDataModel.Goal? GoalIdentifier { get; private set; }
        public string Action { get; private set; }
        public string Variant { get; private set; }
        public string Activation { get; private set; }
        /// <summary>
        /// Set outside this class. GetPopup filters out popups where this is true, so once it is
        /// set the popup is no longer returned.
        /// </summary>
        public bool HasBeenShown { get; set; }
    }
}
