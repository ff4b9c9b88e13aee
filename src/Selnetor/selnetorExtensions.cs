/*
 * Extension that converts a MeetingLocation's Position X, Y and Z fields into a Unity Vector3.
 */
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;

namespace Selnetor
{
    public static class selnetorExtensions
    {
        public static Vector3 ToVector3(this MeetingLocation loc)
        {
            return new Vector3(loc.Position.X, loc.Position.Y, loc.Position.Z);
        }
    }
}
