// Interface for story parts, that all require the same type of functionality

using UnityEngine;

using System;

using Evlanix.StoryBuilder.Data.StoryParts;

/// <summary>
/// Story parts start from a story export, report completion through a callback, and reset for
/// reuse.
/// </summary>
public interface IGameStoryPart
{
    void ActivateStoryPart(StoryExport story);
    Action<IGameStoryPart> OnStoryPartComplete { get; set; }

    /// <summary>
    /// The story part has been de-activated, and can reset itself for another run
    /// </summary>
    void Reset();
}
