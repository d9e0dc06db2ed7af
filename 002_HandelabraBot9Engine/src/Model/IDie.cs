namespace Handelabra.Bot9.Engine.Model
{
    using System;

    /// <summary>
    /// Defines an interface for a die, either a swing or pitch die, that is on the field.
    /// </summary>
    public interface IDie : ICloneable
	{
        /// <summary>
        /// Which kind of die this is: pitch, control or swing.
        /// </summary>
        DieType DieType { get; }

        /// <summary>
        /// Gets the number of times the die has been rolled.
        /// </summary>
        /// <remarks>
        /// This is used for abilities that require checking if the die has been rolled at all.
        /// </remarks>
        int RollCount { get; }

        /// <summary>
        /// Gets the current value of the die as a string.
        /// </summary>
        string CurrentValueString { get; }

        /// <summary>
        /// Gets a value indicating whether this die has been set to a value which is non-random.
        /// </summary>
        bool IsSet { get; }

        /// <summary>
        /// Gets a value indicating whether this die has a numerical value.
        /// </summary>
        /// <value>
        /// If <see langword="true"/>, this die has a numerical value; otherwise <see langword="false"/>.
        /// </value>
        bool IsNumerical { get; }

        /// <summary>
        /// Gets a value indicating whether this is a pitcher die.
        /// </summary>
        bool IsPitchDie { get; }

        /// <summary>
        /// Index of the face the die currently shows.
        /// </summary>
        int SideIndex { get; }

        /// <summary>
        /// Rolls the die at random; the reason records which step of play asked for the roll.
        /// </summary>
        void RollDie(RollDiceReason reason);

        /// <summary>
        /// Turns the die to another face without rolling it.
        /// </summary>
        void FlipDie();

        /// <summary>
        /// Returns the die to its starting state, ready for a new roll.
        /// </summary>
        void Reset();
    }
}
