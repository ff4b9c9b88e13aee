namespace BelveRio.Core
{
    /// <summary>
    /// One hit taken by an NPC.
    /// </summary>
    public class NpcHurtInfo
    {
        public NpcHurtType HurtType { get; set; }
        public float Damage { get; set; }
    }
}
