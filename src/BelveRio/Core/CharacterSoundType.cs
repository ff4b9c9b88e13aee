/*
 * Lists the kinds of sound a character can play, with None as zero.
 */
namespace BelveRio.Core
{
    public enum CharacterSoundType
    {
        None = 0,
        Alive,
        Hurt,
        OnFire,
        Die,
        PrimaryAttack,
        SecondaryAttack,
        TertiaryAttack,
    }
}
