using UnityEngine;

namespace Selnetor {

	/// <summary>
	/// Represents the parts of an eye brow/eyebrow
	/// </summary>
	public class DynamicCharacterEyeBrow : MonoBehaviour {

		/// <summary>
		/// Determines if this is the left eyebrow - used to correctly invert tilts
		/// </summary>
		public bool IsLeft;
		/// <summary>
		/// Point on the eyebrow closes to person's eyes
		/// </summary>
		public Transform Inside;
		/// <summary>
		/// Point on the eyebrow further from person's eyes
		/// </summary>
		public Transform Outside;

		/// <summary>
		/// Adjusts the rotation and elevation of this eyebrow
		/// </summary>
		/// <param name="elevation"></param>
		/// <param name="wholeRot"></param>
		/// <param name="innerRot"></param>
		/// <param name="outerRot"></param>
		public void SetBrow(float elevation, float wholeRot, float innerRot, float outerRot) {

			// Negating every angle mirrors the left brow, so one set of values tilts both brows
			// symmetrically.
			if (this.IsLeft) {
				wholeRot = -wholeRot;
				innerRot = -innerRot;
				outerRot = -outerRot;
			}

			// Angles are degrees about Z. The end points turn relative to the brow, and the whole
			// brow turns on top of that.
			this.Inside.localRotation = Quaternion.Euler(0, 0, innerRot);
			this.Outside.localRotation = Quaternion.Euler(0, 0, outerRot);
			this.transform.localRotation = Quaternion.Euler(0, 0, wholeRot);
			// Elevation replaces local Y rather than adding to it; X and Z stay as they are.
			transform.localPosition = new Vector3(transform.localPosition.x, elevation, transform.localPosition.z);
		}
	}

}
