using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Shows the lives left: each active child is one life icon.
    /// </summary>
    public class LifeHUD : MonoBehaviour
    {
        /// <summary>
        /// Takes a life: hides the last active life icon and returns how many lives are left
        /// (0 once none are left).
        /// </summary>
        public int decreaseLifes()
        {
            GameObject lastIcon = null;
            int lives = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    lastIcon = child.gameObject;
                    lives++;
                }
            }

            if (lastIcon != null)
            {
                lastIcon.SetActive(false);
                lives--;
            }

            return lives;
        }
    }
}
