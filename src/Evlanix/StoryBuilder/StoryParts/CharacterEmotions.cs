namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// A character's face. The values run 0..N without gaps: the emotion list uses each name's
    /// position as its value.
    /// </summary>
    public enum CharacterEmotions
    {
        Idle,
        happy0,
        happy1,
        happy2,
        happy3,
        happy4,
        mad1,
        mad2,
        mad3,
        mad4,
        scared1,
        scared2,
        scared3,
        scared4,
        sad1,
        sad2,
        sad3,
        sad4,
        enamoured1,
        enamoured2,
        enamoured3
    }
}
