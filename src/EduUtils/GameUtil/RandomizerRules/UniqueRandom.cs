using System.Collections.Generic;

namespace EduUtils.GameUtil.RandomizerRules
{
    /// <summary>
    /// The default rule: no value comes twice until every value has come. Then hasNumbersLeft() is
    /// false, and the next draw starts a new round by itself.
    /// </summary>
    public class UniqueRandom : RandomizerRule
    {
        private readonly List<int> _left = new List<int>();

        public override bool hasNumbersLeft()
        {
            return _left.Count > 0;
        }

        public override void Reset()
        {
            _left.Clear();
            for (int value = min; value <= max; value++)
            {
                _left.Add(value);
            }
        }

        internal override int Next(bool noRepeatAcrossRounds)
        {
            if (_left.Count == 0)
            {
                Reset();
            }

            int count = _left.Count;
            int index;
            bool roundStart = count == max - min + 1;
            int lastIndex = hasLast ? _left.IndexOf(lastBlock) : -1;
            if (noRepeatAcrossRounds && roundStart && lastIndex >= 0 && count > 1)
            {
                // Uniform among the values other than the last one drawn.
                index = UnityEngine.Random.Range(0, count - 1);
                if (index == lastIndex)
                {
                    index = count - 1;
                }
            }
            else
            {
                index = UnityEngine.Random.Range(0, count);
            }

            int value = _left[index];
            _left.RemoveAt(index);
            return Remember(value);
        }
    }
}
