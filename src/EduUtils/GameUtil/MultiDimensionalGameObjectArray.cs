using System;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// One row of a serialized array of arrays: a group of GameObjects (a level's objects, a set of
    /// shapes).
    /// </summary>
    [Serializable]
    public class MultiDimensionalGameObjectArray
    {
        public GameObject[] elements;
    }
}
