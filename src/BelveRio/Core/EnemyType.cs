/*
 * Names the enemy kinds, numbered from zero starting at WalkingShooter.
 */
namespace BelveRio.Core
{
    public enum EnemyType
    {
        WalkingShooter,
        StandingThrower,
        WalkingMelee,
        FloatingShooter,
        SnowMobile,
        Boss,
    }
}
