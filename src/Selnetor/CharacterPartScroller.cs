/*
 * Only stores a body-part type and has no behavior of its own.
 */
using UnityEngine;

namespace Selnetor
{
    public class CharacterPartScroller : MonoBehaviour
    {
        public BodyParts PartType;
    }
}
