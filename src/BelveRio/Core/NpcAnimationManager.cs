namespace BelveRio.Core
{
    /// <summary>
    /// Keeps the animation an NPC is playing; the last one asked for replaces the one before.
    /// </summary>
    public class NpcAnimationManager
    {
        public string CurrentAnimation { get; private set; }

        public void PlayAnimation(string name)
        {
            CurrentAnimation = name;
        }
    }
}
