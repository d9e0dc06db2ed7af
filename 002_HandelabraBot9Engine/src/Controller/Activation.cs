/*
 * Base for pending player choices: a subclass stores what it needs, Proceed hands the activation
 * to GameController.UseActivation, and DoActivation then applies the choice. Each instance gets an
 * identifier from a shared static counter, and OnActivation, OnDeactivation and AfterAction are
 * empty hooks that subclasses may override.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class Activation
    {
        public GameController GameController { get; private set; }
        public AbilityController AbilitySource { get; private set; }
        public bool WaitUntilUsed { get; private set; }
        public Team Team { get; private set; }
        public int InstanceIdentifier { get; private set; }

        /// <summary>
        /// Shared by every Activation type, so identifiers start at 1 and go up by one with each
        /// activation created, in creation order.
        /// </summary>
        private static int InstanceIdentifierIndex = 1;

        public Activation(GameController gameController, Team team, bool waitUntilUsed, AbilityController abilitySource)
        {
            this.GameController = gameController;
            this.AbilitySource = abilitySource;
            this.WaitUntilUsed = waitUntilUsed;
            this.Team = team;

            this.InstanceIdentifier = InstanceIdentifierIndex++;
        }

        public abstract void DoActivation();
        public virtual void OnActivation() { }
        public virtual void OnDeactivation() { }

        public void Proceed()
        {
            GameController.UseActivation(this);
        }

        /// <summary>
        /// By default an activation is its own single part; subclasses may split themselves into
        /// several activations.
        /// </summary>
        public virtual IEnumerable<Activation> GetSubdividedActivations()
        {
            return new Activation[] { this };
        }

        /// <summary>
        /// Returns an empty string when the activation has no ability source.
        /// </summary>
        public string GetSourceString()
        {
            if (AbilitySource != null)
                return AbilitySource.ToString();
            return "";
        }
        public override string ToString()
        {
            return string.Format("[{0}: InstanceIdentifier: {1} Team: {2}]", this.GetType().Name, InstanceIdentifier, Team.TeamType);
        }

        public virtual string ToFriendlyString()
        {
            return ToString() + " Instance: " + InstanceIdentifier;
        }

        public virtual void AfterAction(GameAction gameAction)
        { }
    }
}
