/// <summary>
/// Defines three difficulty levels, a contract that sets difficulty from an integer, and a set of
/// body parts.
/// </summary>
public enum XmasDifficulty
{
    Easy,
    Normal,
    Hard
}

public interface IDifficultySettable
{
	void SetDifficulty(int diff);
}

namespace Selnetor
{
    public enum BodyParts
    {
        Body,
        Head,
        ArmRight,
        ArmLeft,
        Legs,

        Eyes,
        Mouth
    }
}
