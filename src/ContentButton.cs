/*
 * Holds a chapter page index on a scene object, defaulting to the first page.
 */
using UnityEngine;

public class ContentButton : MonoBehaviour
{
    [SerializeField] public int chapterPageIndex = 0;
}
