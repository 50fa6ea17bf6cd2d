using System.Collections;
using EduUtils.GameUtil.RandomizerRules;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Draws whole numbers from min..max, both included (or the indexes of a collection), by a rule:
    /// by default no value twice until all have come (see UniqueRandom). With noRepeatAcrossRounds
    /// two draws in a row are never equal, also where one round ends and the next begins.
    /// </summary>
    public class Randomizer
    {
        private readonly bool _noRepeatAcrossRounds;

        public RandomizerRule randomRule { get; private set; }

        public Randomizer(int min, int max, bool noRepeatAcrossRounds = false)
            : this(new UniqueRandom(), min, max, noRepeatAcrossRounds)
        {
        }

        /// <summary>Draws the indexes of the collection, 0..Count - 1.</summary>
        public Randomizer(ICollection items, bool noRepeatAcrossRounds = false)
            : this(0, items.Count - 1, noRepeatAcrossRounds)
        {
        }

        private Randomizer(RandomizerRule rule, int min, int max, bool noRepeatAcrossRounds)
        {
            _noRepeatAcrossRounds = noRepeatAcrossRounds;
            randomRule = rule;
            randomRule.Init(min, max);
        }

        /// <summary>A randomizer over min..max that uses the rule T.</summary>
        public static Randomizer CreateRandomizer<T>(int min, int max) where T : RandomizerRule, new()
        {
            return new Randomizer(new T(), min, max, false);
        }

        /// <summary>The next value, keeping this randomizer's own round setting.</summary>
        public int getRandom()
        {
            return randomRule.Next(_noRepeatAcrossRounds);
        }

        /// <summary>The next value, with the round setting given for this draw.</summary>
        public int getRandom(bool noRepeatAcrossRounds)
        {
            return randomRule.Next(noRepeatAcrossRounds);
        }
    }
}
