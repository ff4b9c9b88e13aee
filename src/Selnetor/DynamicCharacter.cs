using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;
using Evlanix.StoryBuilder.Data.StoryParts;

namespace Selnetor {

	/// <summary>
	/// Person-like character where the is built from different body parts
	/// </summary>
	public class DynamicCharacter : MonoBehaviour {
		/// <summary>
		/// Starts at the enum's default value, so a target equal to that default sends nothing to
		/// the responders.
		/// </summary>
		private CharacterEmotions currentEmotion;

		public EmotionResponder[] responders { get; set; }

		public string CharacterName = string.Empty;
		public string CharacterID = string.Empty;
		public CharacterEmotions TargetEmotion = CharacterEmotions.Idle;
		public List<DynamicCharacterPart> Parts = new List<DynamicCharacterPart>();

		public void Start()
		{
			// Includes inactive children, so responders on hidden parts still receive emotions.
			responders = this.transform.GetComponentsInChildren<EmotionResponder>(true);
		}

		public void Update() {
			// Responders are told only when the emotion changes, and only after Start has
			// collected them.
			if (TargetEmotion != currentEmotion &&
				this.responders != null) {
				currentEmotion = TargetEmotion;
				foreach (var respond in this.responders) {
					if (respond == null)
						continue;
					respond.SetEmotion(this.currentEmotion);
				}
			}
		}

		public void SetEmotion(CharacterEmotions emotion)
		{
			this.TargetEmotion = emotion;
			// Applies at once rather than on the next Update, with the same change check; before
			// Start it only stores the target.
			if (TargetEmotion != currentEmotion &&
				this.responders != null)
			{
				currentEmotion = TargetEmotion;
				foreach (var respond in this.responders)
				{
					if (respond == null)
						continue;
					respond.SetEmotion(this.currentEmotion);
				}
			}
		}


		/// <summary>
		/// Returns the part based on the bodypart type
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public DynamicCharacterPart GetPart(BodyParts t) {
			// Parts is filled from child objects on first use when it is empty.
			EnsureParts();
			return this.Parts.Where(x => x.PartType == t).FirstOrDefault();
		}

		/// <summary>
		/// Gets bottom-most part of this character
		/// </summary>
		/// <returns></returns>
		public Vector3 GetBottomPosition() {
			// Zero vector when there are no legs or they have no "bottom" connector.
			return this.GetPartConnectorPosition(BodyParts.Legs, "bottom");
		}

		/// <summary>
		/// Returns Head part
		/// </summary>
		/// <returns></returns>
		public DynamicCharacterPart GetHead() {
			return this.GetPart(BodyParts.Head);
		}

		/// <summary>
		/// Gets the connection point (custom dots) for a certain part
		/// </summary>
		/// <param name="t"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public Vector3 GetPartConnectorPosition(BodyParts t, string name) {
			var p = this.GetPart(t);
			if (p == null) {
				return Vector3.zero;
			}
			return p.GetConnectionPosition(name);
		}

		/// <summary>
		/// Ensure that this model has parts
		/// </summary>
		private void EnsureParts() {
			// Fills only an empty list, so parts assigned elsewhere are kept.
			if (this.Parts.Count < 1) {
				this.Parts = this.GetComponentsInChildren<DynamicCharacterPart>(true).ToList();
			}
		}

		/// <summary>
		/// Places the character's origin down to feet
		/// </summary>
		public void PositionToFeet() {
			// Origin (0,0,0) with feet at (0,-1,0) gives dif (0,-1,0); the character moves to
			// (0,1,0), putting the feet where the origin was.
			var b = this.GetBottomPosition();
			var dif = b - this.transform.position;
			this.transform.position -= dif;
		}
	}

}
