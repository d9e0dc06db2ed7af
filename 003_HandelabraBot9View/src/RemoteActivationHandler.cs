/*
 * Keeps activation choices matched between networked players. SendActivationInfo packs one
 * activation's chosen values into a Photon Hashtable, tagged with a key built from the pitch
 * number and the activation and ability types, and raises it as an event. Incoming events reach
 * MultiplayerActivationInfoReceived once subscribed and are stored by key; a newer message for the
 * same key replaces the older one. ApplyReceivedActivationInfo later matches pending activations
 * against the stored keys, gives them the decoded values through GiveInfo and returns the first
 * one it could fill. Reset throws away anything not yet applied.
 */
using ExitGames.Client.Photon;
using Handelabra.Bot9.Engine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class RemoteActivationHandler
    {
        [NonSerialized]
        private Dictionary<string, Hashtable> _receivedActivationInfos = new Dictionary<string, Hashtable>();

        public RemoteActivationHandler()
        {
        }

        /// <summary>
        /// Drops all pending messages without applying them.
        /// </summary>
        public void Reset()
        {
            this._receivedActivationInfos.Clear();
        }

        /// <summary>
        /// Each branch writes the fields that ApplyReceivedActivationInfo reads back under the same
        /// keys, so the two must be changed together. Enum values are sent as their names through
        /// ToString, and fatigue and relief amounts as ints. The `is` checks run in order, so a
        /// type matching an earlier branch never reaches a later one.
        /// </summary>
        public void SendActivationInfo(Activation activation)
        {
            Hashtable content = new Hashtable();
            string key = this.GetKey(activation);
            content["k"] = key;
            if (activation is AbilityActivation)
            {
                AbilityController abilityController = (activation as AbilityActivation).AbilityController;
                if (abilityController is AdjustDieAbilityController)
                {
                    content["a"] = (abilityController as AdjustDieAbilityController).AdjustmentToMake.Value;
                }
                else if (abilityController is GoodEyeAbilityController)
                {
                    content["s"] = (abilityController as GoodEyeAbilityController).SelectedDieValue.Value;
                }
                else if (abilityController is RerollDiceAbilityController)
                {
                    content["d"] = (abilityController as RerollDiceAbilityController).DieToReroll.DieType.ToString();
                }
            }
            else if (activation is CardsActivation)
            {
                content["s"] = (activation as CardsActivation).SelectedCardIdentifier;
            }
            else if (activation is HandednessActivation)
            {
                content["h"] = (activation as HandednessActivation).Handedness.ToString();
            }
            else if (activation is PitchTokensActivation)
            {
                content["d"] = (activation as PitchTokensActivation).SelectedDirection.ToString();
                content["l"] = (activation as PitchTokensActivation).SelectedLocation.ToString();
            }
            else if (activation is PitcherFatigueActivation)
            {
                content["d"] = (activation as PitcherFatigueActivation).DirectionFatigue;
                content["l"] = (activation as PitcherFatigueActivation).LocationFatigue;
            }
            else if (activation is PitcherReliefActivation)
            {
                PitcherReliefActivation reliefActivation = activation as PitcherReliefActivation;

                content["d"] = reliefActivation.DirectionRelief;
                content["l"] = reliefActivation.LocationRelief;

                // "p" is added only when a relief pitcher was chosen; on the receiving side its
                // presence selects the pitcher path over the location and direction amounts.
                if (reliefActivation.ReliefPitcherToUse != null)
                {
                    content["p"] = reliefActivation.ReliefPitcherToUse.Card.Identifier;
                }
            }
            else if (activation is RunRollsActivation)
            {
                content["w"] = (activation as RunRollsActivation).WinningTeam.TeamRole.ToString();
            }

            // Sent with the reliable flag set.
            MultiplayerManager.Instance.Client.OpRaiseEvent(Bot9Client.ActivationInfoEventCode, content, true, null);
        }

        /// <summary>
        /// Walks the candidates in order and skips any that have no stored message. A message with
        /// bad values is logged, and the loop moves on to the next candidate. With valid values,
        /// Proceed is called unless the branch turned it off, and the activation is returned; null
        /// means nothing matched. Example: for candidates [X, Y] with a message only under Y's key,
        /// X is skipped and Y gets its values, proceeds and is returned.
        /// </summary>
        public Activation ApplyReceivedActivationInfo(IEnumerable<Activation> possibleActivations)
        {
            foreach (Activation activation in possibleActivations)
            {
                bool shouldProceed = true;
                bool validInfo = true;
                string key = this.GetKey(activation);
                if (this._receivedActivationInfos.ContainsKey(key))
                {
                    Hashtable data = this._receivedActivationInfos[key];
                    this._receivedActivationInfos.Remove(key);
                    if (activation is AbilityActivation)
                    {
                        AbilityController abilityController = (activation as AbilityActivation).AbilityController;
                        if (abilityController is AdjustDieAbilityController)
                        {
                            int adjustment;
                            if (TryGetInt(data, "a", out adjustment))
                            {
                                (abilityController as AdjustDieAbilityController).GiveInfo(adjustment);
                            }
                            else
                            {
                                validInfo = false;
                            }
                        }
                        else if (abilityController is GoodEyeAbilityController)
                        {
                            int selectedValue;
                            if (TryGetInt(data, "s", out selectedValue))
                            {
                                (abilityController as GoodEyeAbilityController).GiveInfo(selectedValue);
                            }
                            else
                            {
                                validInfo = false;
                            }
                        }
                        else if (abilityController is RerollDiceAbilityController)
                        {
                            string dieColor = data["d"] as string;
                            // A missing, empty or non-string value, or one FindDie does not
                            // resolve, marks the info invalid instead of calling GiveInfo.
                            IDie dieToReroll = String.IsNullOrEmpty(dieColor) ? null : abilityController.GameController.FindDie(dieColor);
                            if (dieToReroll != null)
                            {
                                (abilityController as RerollDiceAbilityController).GiveInfo(dieToReroll);
                            }
                            else
                            {
                                validInfo = false;
                            }
                        }
                    }
                    else if (activation is CardsActivation)
                    {
                        (activation as CardsActivation).GiveInfo(data["s"] as string);
                    }
                    else if (activation is HandednessActivation)
                    {
                        Handedness handedness;
                        if (TryParseEnum(data, "h", out handedness))
                        {
                            (activation as HandednessActivation).GiveInfo(handedness);
                        }
                        else
                        {
                            validInfo = false;
                        }
                    }
                    else if (activation is PitchTokensActivation)
                    {
                        Direction direction;
                        Location location;
                        // Both names must parse; the sender stores SelectedDirection under "d" and
                        // SelectedLocation under "l", while GiveInfo takes location first.
                        if (TryParseEnum(data, "d", out direction) && TryParseEnum(data, "l", out location))
                        {
                            (activation as PitchTokensActivation).GiveInfo(location, direction);
                        }
                        else
                        {
                            validInfo = false;
                        }
                    }
                    else if (activation is PitcherFatigueActivation)
                    {
                        int locationFatigue, directionFatigue;
                        // The sender stores LocationFatigue under "l" and DirectionFatigue under
                        // "d", matching GiveInfo's order of location first.
                        if (TryGetInt(data, "l", out locationFatigue) && TryGetInt(data, "d", out directionFatigue))
                        {
                            (activation as PitcherFatigueActivation).GiveInfo(locationFatigue, directionFatigue);
                        }
                        else
                        {
                            validInfo = false;
                        }
                    }
                    else if (activation is PitcherReliefActivation)
                    {
                        PitcherReliefActivation reliefActivation = activation as PitcherReliefActivation;
                        string reliefIdentifier = data["p"] as string;
                        // A non-empty identifier must match a card in AvailableReliefPitchers, or
                        // the message counts as malformed; without one, the two relief ints are
                        // used instead.
                        if (!String.IsNullOrEmpty(reliefIdentifier))
                        {
                            PitcherCardController reliefPitcher = activation.GameController.AvailableReliefPitchers.Where(c => c.Card.Identifier == reliefIdentifier).FirstOrDefault();
                            if (reliefPitcher != null)
                            {
                                reliefActivation.GiveInfo(reliefPitcher);
                            }
                            else
                            {
                                validInfo = false;
                            }
                        }
                        else
                        {
                            int locationRelief, directionRelief;
                            if (TryGetInt(data, "l", out locationRelief) && TryGetInt(data, "d", out directionRelief))
                            {
                                reliefActivation.GiveInfo(locationRelief, directionRelief);
                            }
                            else
                            {
                                validInfo = false;
                            }
                        }
                    }
                    else if (activation is RunRollsActivation)
                    {
                        RunRollsActivation runActivation = activation as RunRollsActivation;
                        // When the winner is already set locally, the message is used up and the
                        // activation is returned without GiveInfo or Proceed.
                        if (runActivation.WinningTeam == null)
                        {
                            TeamRole teamRoleActivation;
                            if (TryParseEnum(data, "w", out teamRoleActivation))
                            {
                                runActivation.GiveInfo(teamRoleActivation);
                            }
                            else
                            {
                                validInfo = false;
                            }
                        }
                        else
                        {
                            shouldProceed = false;
                        }
                    }

                    // The entry was already removed above, so the same bad message is never tried
                    // again on a later call.
                    if (!validInfo)
                    {
                        Debug.LogWarning("Ignoring malformed activation info for " + key);
                        continue;
                    }

                    if (shouldProceed)
                    {
                        activation.Proceed();
                    }

                    return activation;
                }
            }
            return null;
        }

        public void SubscribeToMultiplayerEvents()
        {
            Debug.Log("RemoteActivationHandler SubscribeToMultiplayerEvents");
            // Does nothing before MultiplayerManager is initialised or when it has no client;
            // messages raised before subscribing never reach the store.
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnActivationInfoReceived += this.MultiplayerActivationInfoReceived;
            }
        }

        public void UnsubscribeFromMultiplayerEvents()
        {
            Debug.Log("RemoteActivationHandler UnsubscribeFromMultiplayerEvents");
            // Removing the handler needs the same instance that subscribed, so the subscribe and
            // unsubscribe calls must be made on one handler object.
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnActivationInfoReceived -= this.MultiplayerActivationInfoReceived;
            }
        }

        /// <summary>
        /// Messages without a string "k" are dropped; one with a known key overwrites any unapplied
        /// message stored under it.
        /// </summary>
        private void MultiplayerActivationInfoReceived(Hashtable data)
        {
            if (data == null)
            {
                return;
            }
            string key = data["k"] as string;
            if (key == null)
            {
                Debug.LogWarning("Ignoring activation info without a key");
                return;
            }
            this._receivedActivationInfos[key] = data;
        }

        /// <summary>
        /// Only a boxed int succeeds; any other value, including null or a boxed long or byte,
        /// fails and yields 0.
        /// </summary>
        private static bool TryGetInt(Hashtable data, string field, out int value)
        {
            object raw = data[field];
            if (raw is int)
            {
                value = (int)raw;
                return true;
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Enum.IsDefined with a string checks member names exactly and case-sensitively, so it
        /// accepts the names the sender produced with ToString and rejects numeric text such as
        /// "1".
        /// </summary>
        private static bool TryParseEnum<T>(Hashtable data, string field, out T value) where T : struct
        {
            value = default(T);
            string raw = data[field] as string;
            if (String.IsNullOrEmpty(raw) || !Enum.IsDefined(typeof(T), raw))
            {
                return false;
            }
            value = (T)Enum.Parse(typeof(T), raw);
            return true;
        }

        /// <summary>
        /// Null parts format as empty. Example: pitch 12 for a CardsActivation gives
        /// "12_CardsActivation__"; an ability activation fills in the controller's class name and
        /// its AbilityType name.
        /// </summary>
        private string GetKey(int pitchNumber, string className, string abilityClassName, AbilityType? abilityType)
        {
            return string.Format("{0}_{1}_{2}_{3}", pitchNumber, className, abilityClassName, abilityType);
        }

        /// <summary>
        /// Both peers must compute the same key for the same decision, so their pitch numbers,
        /// concrete type names and ability types must agree; a message stored during one pitch
        /// never matches activations of a later pitch.
        /// </summary>
        private string GetKey(Activation activation)
        {
            int pitchNumber = activation.GameController.Game.PitchNumber;
            string className = activation.GetType().Name;
            string abilityClassName = null;
            AbilityType? abilityType = null;
            if (activation is AbilityActivation)
            {
                AbilityActivation abilityActivation = activation as AbilityActivation;
                abilityClassName = abilityActivation.AbilityController.GetType().Name;
                abilityType = abilityActivation.AbilityController.AbilityType;
            }
            return this.GetKey(pitchNumber, className, abilityClassName, abilityType);
        }
    }
}
