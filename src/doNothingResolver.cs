/*
 * Stores the NPC passed to InjectActions and returns null from ResolveNextAction every time.
 */
using BelveRio.Core;

public class doNothingResolver : NpcDecisionResolver
{
    private NpcCore _npc;

	public doNothingResolver() {}

    public override void InjectActions(NpcCore npc)
    {
        _npc = npc;
    }

    public override ActionBase ResolveNextAction()
    {
        return null;
    }
}
