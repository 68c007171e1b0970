using UnityEngine;

namespace Omen
{
    /// <summary>
    /// Holds the components that live for the whole app on one "Main" object.
    /// </summary>
    public static class MainComponentManger
    {
        private static GameObject _main;

        public static T AddMainComponent<T>() where T : Component
        {
            if (_main == null)
            {
                _main = new GameObject("Main");
                Object.DontDestroyOnLoad(_main);
            }
            return _main.AddComponent<T>();
        }
    }
}
