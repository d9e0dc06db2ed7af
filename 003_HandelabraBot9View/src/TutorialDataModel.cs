/*
 * Loads the tutorial script from JSON text into goals, a starting set of active goals, popups and
 * a closing popup, then answers lookups over them. The constructor fills the goal dictionary first
 * because the initial goal names are resolved through it. Callers narrow popups with GetPopup and
 * walk the unlock tree with FindNextGoal. The active goal list is shared mutable state, and
 * RemoveActiveGoal and ReplaceActiveGoal change it as goals are accomplished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class TutorialDataModel
    {
        /// <summary>
        /// Each name must match the identifier strings in the JSON. Goals, unlock lists and popups
        /// all parse them with Enum.Parse, which throws on an unknown name.
        /// </summary>
        public enum Goal
        {
            TakeBall,
            EarnWalk,
            MakeContact,
            CrushPitch,
            MakeContactWithAbilities,
            TakeBallWithAbilities,
            UseMVPAbility,
            MakeContactWithCorner,
            GetFoul,
            ThrowStrikeS,
            ThrowStrikeWithAbilities,
            ThrowStrikeB,
            ThrowStrikeC,
            UseAcePitchAbility,
            StrikeOut,
            GainRelief
        }

        private List<TutorialGoal> _initialGoals = new List<TutorialGoal>();
        /// <summary>
        /// Keyed by each goal's identifier, so a duplicate identifier in the JSON overwrites the
        /// earlier goal.
        /// </summary>
        private Dictionary<Goal, TutorialGoal> _goals = new Dictionary<Goal, TutorialGoal>();
        private List<TutorialPopup> _popups = new List<TutorialPopup>();
        /// <summary>
        /// Holds the goals currently shown to the player. It starts as the initial goals, then
        /// entries are removed or swapped as goals are accomplished.
        /// </summary>
        private List<TutorialGoal> _activeGoals = new List<TutorialGoal>();

        public TutorialDataModel(string jsonText)
        {
            // Any exception from parsing or from a missing key is logged and swallowed. The model
            // then keeps whatever was loaded before the failure, and EndPopup stays null if
            // loading never reached the end popup.
            try
            {
                JSONObject source = JSONObject.Parse(jsonText);
                JSONArray goals = source.GetArray("goals");

                foreach (JSONValue goalValue in goals)
                {
                    JSONObject goalObject = goalValue.Obj;

                    TutorialGoal goal = new TutorialGoal(goalObject);
                    _goals[goal.Identifier] = goal;
                }

                Debug.Log("Loaded " + _goals.Count + " tutorial goals");

                JSONArray initialGoals = source.GetArray("initialGoals");

                foreach (JSONValue goalValue in initialGoals)
                {
                    Goal goalIdentifier = (Goal) Enum.Parse(typeof(Goal), goalValue.Str);
                    // Throws if an initial goal name is not among the loaded goals, which ends
                    // loading here through the catch below.
                    TutorialGoal goal = _goals[goalIdentifier];
                    _initialGoals.Add(goal);
                    _activeGoals.Add(goal);
                }

                JSONArray popups = source.GetArray("popups");

                // Popups keep their JSON order, and that order decides which one GetPopup returns
                // when several match.
                foreach (JSONValue popupValue in popups)
                {
                    JSONObject popupObject = popupValue.Obj;

                    TutorialPopup popup = new TutorialPopup(popupObject);
                    _popups.Add(popup);
                }

                Debug.Log("Loaded " + _popups.Count + " tutorial popups");

                JSONObject endPopup = source.GetObject("endPopup");
                EndPopup = new TutorialPopup(endPopup);
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public Dictionary<Goal, TutorialGoal> Goals
        {
            get { return _goals; }
        }

        public IEnumerable<TutorialGoal> ActiveGoals
        {
            get { return _activeGoals; }
        }

        public TutorialPopup EndPopup { get; private set; }

        public void RemoveActiveGoal(TutorialGoal goal)
        {
            _activeGoals.Remove(goal);
        }

        public void ReplaceActiveGoal(TutorialGoal oldGoal, TutorialGoal newGoal)
        {
            _activeGoals.Replace(oldGoal, newGoal);
        }

        /// <summary>
        /// Each non-null argument adds one equality filter, and a null argument leaves that field
        /// unchecked. A popup whose own field is null therefore only matches calls that leave that
        /// argument null. For example, GetPopup(activation: "X") returns the first unshown popup
        /// whose Activation is "X", whatever its state or variant. The popup is not marked as shown
        /// here.
        /// </summary>
        public TutorialPopup GetPopup(StateType? state = null, string action = null, string variant = null,
            PitchType? pitchType = null, PitchResult? pitchResult = null, bool? hasAbilities = null, string activation = null,
            Direction? pitcherDirection = null, Location? pitcherLocation = null)
        {
            Debug.LogFormat("GetPopup state:{0} action:{1} variant:{2} pitchType:{3} pitchResult:{4} hasAbilities:{5} activation:{6}", state, action, variant, pitchType, pitchResult, hasAbilities, activation);

            // The query is lazy, so the filters only run once FirstOrDefault enumerates it.
            IEnumerable<TutorialPopup> query = _popups.Where(p => !p.HasBeenShown);

            if (state != null)
            {
                query = query.Where(p => p.State == state);
            }

            if (action != null)
            {
                query = query.Where(p => p.Action == action);
            }

            if (variant != null)
            {
                query = query.Where(p => p.Variant == variant);
            }

            if (pitchType != null)
            {
                query = query.Where(p => p.PitchType == pitchType);
            }

            if (pitchResult != null)
            {
                query = query.Where(p => p.PitchResult == pitchResult);
            }

            if (hasAbilities != null)
            {
                // Popups without a requireAbilities key hold false here, so they match a call with
                // hasAbilities false but not one with true.
                query = query.Where(p => p.RequireAbilities == hasAbilities);
            }

            if (activation != null)
            {
                query = query.Where(p => p.Activation == activation);
            }

            if (pitcherDirection != null)
            {
                query = query.Where(p => p.PitcherDirection == pitcherDirection);
            }
            
            if (pitcherLocation != null)
            {
                query = query.Where(p => p.PitcherLocation == pitcherLocation);
            }

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Returns the next goal to show after the given goal. That is the first unaccomplished
        /// goal it unlocks or, if every unlocked goal is done, the result of a depth-first search
        /// below them. Active goals and ignoreGoals are excluded throughout. Example: A unlocks B
        /// and C, both accomplished, and B unlocks D, not yet accomplished; the call for A recurses
        /// into B and returns D.
        /// </summary>
        public TutorialGoal FindNextGoal(TutorialGoal goal, IEnumerable<TutorialGoal> ignoreGoals = null)
        {
            // Throws KeyNotFoundException if an unlock names a goal that was not loaded. Except
            // compares goals by reference.
            IEnumerable<TutorialGoal> childGoals = goal.UnlocksGoals.Select(g => Goals[g]);
            childGoals = childGoals.Except(ActiveGoals);
            if (ignoreGoals != null)
            {
                childGoals = childGoals.Except(ignoreGoals);
            }

            // No goals, we're at the end of the tree
            if (childGoals.Count() == 0)
            {
                return null;
            }

            // Search all the child goals for any that are NOT accomplished
            TutorialGoal next = childGoals.Where(g => !g.Accomplished).FirstOrDefault();

            if (next != null)
            {
                return next;
            }

            // Ok, so all the child goals ARE accomplished, search their child goals too
            // NOTE: Not cool, but with this game, it's such small data that it doesn't matter
            List<TutorialGoal> newIgnoreGoals = new List<TutorialGoal>();
            foreach (TutorialGoal childGoal in childGoals)
            {
                newIgnoreGoals.Clear();
                newIgnoreGoals.Add(goal);
                // The parent, the siblings and everything already ignored are passed down. As a
                // result no ancestor or sibling is searched again below, which also stops loops in
                // the unlocks.
                newIgnoreGoals.AddRange(childGoals.Where(g => g != childGoal));
                if (ignoreGoals != null)
                {
                    newIgnoreGoals.AddRange(ignoreGoals);
                }
                // newIgnoreGoals is reused across iterations, but each recursive call finishes
                // before the list is cleared again.
                TutorialGoal goalResult = FindNextGoal(childGoal, newIgnoreGoals);
                if (goalResult != null)
                {
                    return goalResult;
                }
            }

            // All child goal trees have search and come away empty
            return null;
        }
    }
}
