namespace Selnetor
{
    using Evlanix.StoryBuilder.StoryParts;
    using UnityEngine;
    /// <summary>
    /// Shows one emotion at a time on MouthTransform. Each emotion blends default_state toward a
    /// full-strength target vector; the mouth is set once per change, not every frame.
    /// </summary>
    public class MouthManager : MonoBehaviour
    {
        /// <summary>
        /// Current emotion of the mouth
        /// </summary>
        private CharacterEmotions currentEmotion;
        /// <summary>
        /// Mouth Transform to change
        /// </summary>
        public Transform MouthTransform;
        /// <summary>
        /// Default State of the Mouth
        /// </summary>
        public Vector4 default_state = new Vector4(0, 0.2f, 0.05f, 0.4f);
        /// <summary>
        /// Full-strength targets in the same x/y/z/w layout as CurrentOutput. Weaker levels of an
        /// emotion sit part way between default_state and these.
        /// </summary>
        public Vector4 happy = new Vector4(0.11f, 0.28f, 0.11f, 0.4f);
        public Vector4 mad = new Vector4(0f, 0.4f, 0.042f, 0.405f);
        public Vector4 sad = new Vector4(-0.04f, 0.23f, 0.052f, 0.405f);
        public Vector4 scared = new Vector4(0f, 0.13f, 0.145f, 0.405f);
        public Vector4 enamoured = new Vector4(0f, 0.21f, 0.0545f, 0.405f);
        /// <summary>
        /// Current mouth configuration.
        /// x - position.y, height of the mouth
        /// y - scale.x, width of the mouth
        /// z - scale.y, opening of the mouth 
        /// w - scale.z
        /// </summary>
        private Vector4 CurrentOutput = default(Vector4);
        /// <summary>
        /// Used to set the Target of the Emotion.
        /// you programmatically update this value to change the emotion!
        /// </summary>
        public CharacterEmotions TargetEmotion = CharacterEmotions.happy1;
        /// <summary>
        /// Update function of unity
        /// </summary>
        public void Update()
        {
            // Setting TargetEmotion from outside is enough to change the mouth; the change is
            // applied on the next frame.
            if (this.TargetEmotion != this.currentEmotion)
            {
                this.Emotion(this.TargetEmotion);
            }
        }
        /// <summary>
        /// Main entry point to control the mouth emotions. Pass in the emotion argument and it'll adjust it's self accordingly.
        /// </summary>
        public void Emotion(CharacterEmotions emotion)
        {
            // Asking for the emotion already shown does nothing. Inspector edits to the vectors
            // only show after the emotion changes.
            if (this.currentEmotion == emotion)
            {
                return;
            }
            // Keeps TargetEmotion in step so Update does not call this again for the same emotion.
            this.TargetEmotion = emotion;
            this.currentEmotion = emotion;
            // Get the emotion output
            var emotionResult = GetEmotionOutput(emotion);
            // Set the current output
            CurrentOutput = Vector4.Lerp(default_state, emotionResult.Transforms, emotionResult.Amount);
            // Transform the mouth
            this.MouthTransform.localScale = new Vector3(CurrentOutput.y, CurrentOutput.z, CurrentOutput.w);
            // Move the mouth position
            this.MouthTransform.localPosition = new Vector3(this.MouthTransform.localPosition.x, CurrentOutput.x, this.MouthTransform.localPosition.z);
        }
        /// <summary>
        /// Helper method to transform our emotions into mouth configurations
        /// </summary>
        private EmotionResult GetEmotionOutput(CharacterEmotions emotion)
        {
            var result = new EmotionResult();
            // Amount is the blend toward the target. For example, happy2 at 0.5 gives (0.055,
            // 0.24, 0.08, 0.4): mouth height 0.055, with a scale of 0.24 x 0.08 x 0.4.
            switch (emotion)
            {
                case CharacterEmotions.happy1:
                    result.Transforms = happy;
                    result.Amount = 0.25f;
                    break;
                case CharacterEmotions.happy2:
                    result.Transforms = happy;
                    result.Amount = 0.5f;
                    break;
                case CharacterEmotions.happy3:
                    result.Transforms = happy;
                    result.Amount = 0.75f;
                    break;
                case CharacterEmotions.happy4:
                    result.Transforms = happy;
                    result.Amount = 1f;
                    break;
                case CharacterEmotions.mad1:
                    result.Transforms = mad;
                    result.Amount = 0.25f;
                    break;
                case CharacterEmotions.mad2:
                    result.Transforms = mad;
                    result.Amount = 0.5f;
                    break;
                case CharacterEmotions.mad3:
                    result.Transforms = mad;
                    result.Amount = 0.75f;
                    break;
                case CharacterEmotions.mad4:
                    result.Transforms = mad;
                    result.Amount = 1f;

                    break;
                case CharacterEmotions.scared1:
                    result.Transforms = scared;
                    result.Amount = 0.25f;

                    break;
                case CharacterEmotions.scared2:
                    result.Transforms = scared;
                    result.Amount = 0.5f;
                    break;
                case CharacterEmotions.scared3:
                    result.Transforms = scared;
                    result.Amount = 0.75f;
                    break;
                case CharacterEmotions.scared4:
                    result.Transforms = scared;
                    result.Amount = 1f;
                    break;
                case CharacterEmotions.sad1:
                    result.Transforms = sad;
                    result.Amount = 0.25f;
                    break;
                case CharacterEmotions.sad2:
                    result.Transforms = sad;
                    result.Amount = 0.55f;
                    break;
                case CharacterEmotions.sad3:
                    result.Transforms = sad;
                    result.Amount = 0.75f;
                    break;
                case CharacterEmotions.sad4:
                    result.Transforms = sad;
                    result.Amount = 1f;
                    break;
                // Enamoured goes up in thirds.
                case CharacterEmotions.enamoured1:
                    result.Transforms = enamoured;
                    result.Amount = 0.33f;
                    break;
                case CharacterEmotions.enamoured2:
                    result.Transforms = enamoured;
                    result.Amount = 0.66f;
                    break;
                case CharacterEmotions.enamoured3:
                    result.Transforms = enamoured;
                    result.Amount = 1f;
                    break;
                // Emotions not listed here return the result as it was constructed, with no target
                // set.
                default:
                    break;
            }
            return result;
        }
    }
}
