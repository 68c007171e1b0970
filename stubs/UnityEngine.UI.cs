// Stand-in for Unity's UI module (UnityEngine.UI) and scene module (UnityEngine.SceneManagement):
// the Image fill that the continue ring drains, and a type so that the scripts' using lines resolve.
using System;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        private float _fillAmount = 1f;

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Math.Clamp(value, 0f, 1f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
