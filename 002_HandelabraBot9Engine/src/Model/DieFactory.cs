/*
 * Builds the game's six-sided dice from fixed side maps, giving each die the supplied Random so
 * that its rolls draw from the caller's generator.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;

    public class DieFactory
	{
        /// <summary>
        /// Creates the pitch die.
        /// </summary>
        /// <param name="rng">Random number generator.</param>
        /// <returns>The pitch die.</returns>
        public static Die<PitchType?> CreatePitchDie(Random rng)
        {
            // With each index equally likely, a roll gives Ball three times in six, Strike twice
            // and Corner once.
            PitchType?[] pitchDieMap = new PitchType?[6]{PitchType.Corner, PitchType.Strike, PitchType.Ball, PitchType.Strike, PitchType.Ball, PitchType.Ball};
            
            return new Die<PitchType?>(rng, DieType.Pitch, pitchDieMap);
        }

        public static NumericalDie CreateRegularDie(Random rng, DieType type)
        {
            int?[] numericDieMap = new int?[6] { 1, 2, 3, 4, 5, 6 };

            return new NumericalDie(rng, type, numericDieMap);
        }
    }
}
