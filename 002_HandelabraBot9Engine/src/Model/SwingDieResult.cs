namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Provides information about the resolution of the swing dice.
    /// </summary>
    public class SwingDieResult
    {
        /// <summary>
        /// Keeps both the swing value the batter uses and the natural value of the swing.
        /// </summary>
        public SwingDieResult(int swingValue, int naturalResult)
        {
            SwingValue = swingValue;
            NaturalSwingValue = naturalResult;
        }

        /// <summary>
        /// Gets the swing value the batter is going to swing with.
        /// </summary>
        /// <value>The swing value.</value>
        public int SwingValue { get; private set; }

        /// <summary>
        /// Gets the natural value of the swing.
        /// </summary>
        /// <value>The natural swing value.</value>
        public int NaturalSwingValue { get; private set; }
    }
}
