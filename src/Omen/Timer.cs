using UnityEngine;

namespace Omen
{
    /// <summary>
    /// Game time: the frame time scaled by timeScale, so a scale of 0 stops the game.
    /// </summary>
    public static class Timer
    {
        public static float timeScale = 1.0f;

        public static float deltaTime
        {
            get { return Time.deltaTime * timeScale; }
        }
    }
}
