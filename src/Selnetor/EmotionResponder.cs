/*
 * Passes an emotion to every method named Emotion on this GameObject's components.
 */
using UnityEngine;

namespace Selnetor
{
    public class EmotionResponder : MonoBehaviour
    {
        public void SetEmotion(Evlanix.StoryBuilder.StoryParts.CharacterEmotions e)
        {
            SendMessage("Emotion", e);
        }
    }
}
