namespace EduUtils.GameUtil.RandomizerRules
{
    /// <summary>
    /// How a Randomizer draws its whole numbers from min..max (both included).
    /// </summary>
    public abstract class RandomizerRule
    {
        protected int min;
        protected int max;
        protected int lastBlock = -1;
        protected bool hasLast;

        internal void Init(int minValue, int maxValue)
        {
            min = minValue;
            max = maxValue;
            Reset();
        }

        /// <summary>False once the current round has given every value.</summary>
        public abstract bool hasNumbersLeft();

        /// <summary>Starts a new round.</summary>
        public abstract void Reset();

        /// <summary>The value drawn last (-1 before the first draw).</summary>
        public int getLastBlock()
        {
            return lastBlock;
        }

        /// <summary>
        /// Draws the next value. With noRepeatAcrossRounds the first draw of a round is never the
        /// value drawn just before.
        /// </summary>
        internal abstract int Next(bool noRepeatAcrossRounds);

        protected int Remember(int value)
        {
            lastBlock = value;
            hasLast = true;
            return value;
        }
    }
}
