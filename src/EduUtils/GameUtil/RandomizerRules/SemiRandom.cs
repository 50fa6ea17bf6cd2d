namespace EduUtils.GameUtil.RandomizerRules
{
    /// <summary>
    /// A rule that never runs out: any value of min..max may come again, only never twice in a row.
    /// </summary>
    public class SemiRandom : RandomizerRule
    {
        public override bool hasNumbersLeft()
        {
            return true;
        }

        /// <summary>Forgets the last value, so the next draw may be any value.</summary>
        public override void Reset()
        {
            hasLast = false;
        }

        internal override int Next(bool noRepeatAcrossRounds)
        {
            bool avoidLast = hasLast && lastBlock >= min && lastBlock <= max && max > min;
            if (!avoidLast)
            {
                return Remember(UnityEngine.Random.Range(min, max + 1));
            }

            // One value fewer to choose from; values from the last one up shift by one.
            int value = UnityEngine.Random.Range(min, max);
            if (value >= lastBlock)
            {
                value++;
            }

            return Remember(value);
        }
    }
}
