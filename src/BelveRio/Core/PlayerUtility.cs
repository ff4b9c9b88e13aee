using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// The player of the running scene: the Hero, looked up on first use and again after its scene
    /// was unloaded, so any Start may read it.
    /// </summary>
    public static class PlayerUtility
    {
        private static Hero hero;

        public static Hero Hero
        {
            get
            {
                if (hero == null)
                {
                    hero = UnityEngine.Object.FindObjectOfType<Hero>();
                }
                return hero;
            }
        }

        /// <summary>
        /// The player's root object, which receives the player messages (SetGun, ShootFromPoint).
        /// </summary>
        public static Transform Current
        {
            get { return Hero.transform; }
        }
    }
}
