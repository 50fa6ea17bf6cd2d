namespace EduUtils.Common
{
    /// <summary>
    /// Array helpers.
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// Shuffles the array in place (Fisher-Yates) with UnityEngine.Random, so a seeded engine
        /// gives the same order every time.
        /// </summary>
        public static void randomize<T>(ref T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = array[i];
                array[i] = array[j];
                array[j] = temp;
            }
        }
    }
}
