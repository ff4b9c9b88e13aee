/*
 * Names the causes an Npc can be hurt by, with None zero and Unknown last.
 */
namespace BelveRio.Core
{
    public enum NpcHurtType
    {
        None = 0,
        GunShot,
        Freeze,
        Fire,
        Explode,
        Unknown,
    }
}
