/*
 * Marks a child button as stepping a BarCharacterCustom bar forward or back; the default is next.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Selnetor {
	public class ButtonCharacterCustom : MonoBehaviour {
		public enum buttontype { previous, next };
		public buttontype Type = buttontype.next;
	}
}
