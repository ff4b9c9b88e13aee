/*
 * Turns an emotion value into an eyebrow pose. Each emotion picks one of five Vector4 presets and
 * a strength. Their product goes through SetBrow to both brows. Update applies TargetEmotion
 * whenever it differs from the last applied emotion, so setting that field is enough. Emotion can
 * also be called directly, and its name matches the message EmotionResponder sends.
 */
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;

namespace Selnetor
{
    public class EyeBrowManager : MonoBehaviour
    {

        public DynamicCharacterEyeBrow Left;
        public DynamicCharacterEyeBrow Right;

        /// <summary>
        /// Full-strength presets, which GetEmotionOutput scales by a factor between 0.25 and 1
        /// before use.
        /// </summary>
        public Vector4 mad = new Vector4(0, -16, -10, -20);
        public Vector4 sad = new Vector4(-0.01F, 20, -15, 7.7F);
        public Vector4 scared = new Vector4(0, 30, 12.4F, 0);
        public Vector4 happy = new Vector4(0.02F, 9.6F, -15, 15);
        public Vector4 enamoured = new Vector4(-0.01f, 0, -25, 0);

        /// <summary>
        /// Starts at the enum's default value while TargetEmotion starts at happy1, so the first
        /// Update applies happy1 unless that is also the default.
        /// </summary>
        private CharacterEmotions currentEmotion;

        public CharacterEmotions TargetEmotion = CharacterEmotions.happy1;

        private Vector4 LastOutput = new Vector4();
        /// <summary>
        /// The scaled pose most recently sent to the brows.
        /// </summary>
        private Vector4 CurrentOutput = new Vector4();
        private Vector4 _from;

        public void Update()
        {
            if (TargetEmotion != currentEmotion)
            {
                Emotion(TargetEmotion);
            }
        }

        public void Emotion(CharacterEmotions emotion)
        {
            // Repeating the current emotion does nothing, so brows changed elsewhere are not
            // reset.
            if (currentEmotion == emotion) { return; }
            // Syncing the target keeps Update from switching back to an older TargetEmotion after
            // a direct call.
            TargetEmotion = emotion;
            currentEmotion = emotion;

            EmotionResult result = GetEmotionOutput(emotion);
            // For example, mad2 gives (0, -16, -10, -20) × 0.5 = (0, -8, -5, -10).
            CurrentOutput = result.Transforms * result.Amount;

            // Either brow may be unassigned, and it is then skipped.
            if (Left != null)
            {
                Left.SetBrow(CurrentOutput.x, CurrentOutput.y, CurrentOutput.z, CurrentOutput.w);
            }
            if (Right != null)
            {
                Right.SetBrow(CurrentOutput.x, CurrentOutput.y, CurrentOutput.z, CurrentOutput.w);
            }
        }

        /// <summary>
        /// happy0 and any unlisted value keep the defaults, a zero vector and amount 0, so the pose
        /// is all zeros.
        /// </summary>
        private EmotionResult GetEmotionOutput(CharacterEmotions emotion)
        {
            EmotionResult result = new EmotionResult();
            switch (emotion)
            {
                case CharacterEmotions.happy0:
                    break;

                case CharacterEmotions.happy1:
                    result.Transforms = happy;
                    result.Amount = 0.25F;
                    break;
                case CharacterEmotions.happy2:
                    result.Transforms = happy;
                    result.Amount = 0.5F;
                    break;
                case CharacterEmotions.happy3:
                    result.Transforms = happy;
                    result.Amount = 0.75F;
                    break;
                case CharacterEmotions.happy4:
                    result.Transforms = happy;
                    result.Amount = 1;
                    break;
                case CharacterEmotions.mad1:
                    result.Transforms = mad;
                    result.Amount = 0.25F;
                    break;
                case CharacterEmotions.mad2:
                    result.Transforms = mad;
                    result.Amount = 0.5F;
                    break;
                case CharacterEmotions.mad3:
                    result.Transforms = mad;
                    result.Amount = 0.75F;
                    break;
                case CharacterEmotions.mad4:
                    result.Transforms = mad;
                    result.Amount = 1;
                    break;
                case CharacterEmotions.scared1:
                    result.Transforms = scared;
                    result.Amount = 0.25F;
                    break;
                case CharacterEmotions.scared2:
                    result.Transforms = scared;
                    result.Amount = 0.5F;
                    break;
                case CharacterEmotions.scared3:
                    result.Transforms = scared;
                    result.Amount = 0.75F;
                    break;
                case CharacterEmotions.scared4:
                    result.Transforms = scared;
                    result.Amount = 1;
                    break;
                case CharacterEmotions.sad1:
                    result.Transforms = sad;
                    result.Amount = 0.25F;
                    break;
                case CharacterEmotions.sad2:
                    result.Transforms = sad;
                    // sad2 scales by 0.55, where the other second steps use 0.5.
                    result.Amount = 0.55F;
                    break;
                case CharacterEmotions.sad3:
                    result.Transforms = sad;
                    result.Amount = 0.75F;
                    break;
                case CharacterEmotions.sad4:
                    result.Transforms = sad;
                    result.Amount = 1;
                    break;
                // Enamoured has three steps in thirds. For example, enamoured2 gives (-0.0066, 0,
                // -16.5, 0).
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
                default:
                    break;
            }

            return result;
        }         

       
    }

    /// <summary>
    /// Pairs a preset with its scale. A fresh instance holds a zero vector and 0.
    /// </summary>
    public class EmotionResult
    {
        public Vector4 Transforms
        {
            get;
            set;
        }

        public float Amount
        {
            get;
            set;
        }
    }
}
