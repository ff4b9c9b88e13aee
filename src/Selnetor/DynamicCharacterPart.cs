using System.Collections.Generic;
using UnityEngine;

namespace Selnetor {

	/// <summary>
	/// Represents a part of a body
	/// Body parts consist of the primary item with connector points
	/// They know what portions are eligible for coloring
	/// </summary>
	public class DynamicCharacterPart : MonoBehaviour {
		public BodyParts PartType;
		public string PartID;
		public MeshRenderer[] ColorChangeableRenderers;
		/// <summary>
		/// Connector names are matched ignoring case, so "dot_Head" answers to "head".
		/// </summary>
		Dictionary<string, Transform> ConnectorLookup = new Dictionary<string, Transform>(System.StringComparer.OrdinalIgnoreCase);
		public bool FullyColorModel;

		/// <summary>
		/// Keeps an existing PartID; only an empty one is filled.
		/// </summary>
		public void AssignGUID(string guid) {
			if (string.IsNullOrEmpty(this.PartID)) {
				this.PartID = guid;
			}
		}

		List<Transform> Dots = new List<Transform>();
		/// <summary>
		/// Only hides the dots; they stay in the lookup, so connector positions still resolve.
		/// </summary>
		public void ClearDots() {
			foreach (var x in Dots) {
				x.gameObject.SetActive(false);
			}
		}

		public void Start() {
			this.FindConnections();

			/// Assign custom color changer material so that each part doesn't change all 
			if (this.ColorChangeableRenderers != null) {
				foreach (var ccr in this.ColorChangeableRenderers) {
					if (ccr != null) {
						if (ccr.materials != null && ccr.materials.Length > 0) {
							// With FullyColorModel every material slot gets its own copy;
							// otherwise only the last slot does, matching what SetColor tints.
							// materials hands back a copy of the array, so the copies go in
							// through its setter.
							var materials = ccr.materials;
							if (this.FullyColorModel) {
								for (int i = 0; i < materials.Length; i++) {
									if (materials[i] != null)
										materials[i] = new Material(materials[i]);
								}
							}
							else {
								var ln = materials.Length - 1;
								materials[ln] = new Material(materials[ln]);
							}
							ccr.materials = materials;
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the connectors to be able to parent other parts
		/// </summary>
		void FindConnections() {
			// Searched only once; later calls reuse the dots found the first time.
			if (Dots.Count == 0) {
				string dot = "dot_";
				foreach (var child in this.GetComponentsInChildren<Transform>(true)) {
					if (child.gameObject.name.StartsWith(dot, System.StringComparison.OrdinalIgnoreCase)) {
						Dots.Add(child);
						// The key is the name after the prefix: "dot_Torso" becomes "Torso".
						string connectName = child.gameObject.name.Substring(dot.Length);
						// Two dots with the same name keep the one found later.
						if (ConnectorLookup.ContainsKey(connectName))
							ConnectorLookup[connectName] = child;
						else
							ConnectorLookup.Add(connectName, child);

					}
				}
			}

		}

		/// <summary>
		/// Returns position of connection point local to the parent of this part
		/// </summary>
		/// <param name="connectorName"></param>
		/// <returns></returns>
		public Vector3 GetLocalOffsetFromParent(string connectorName) {
			this.FindConnections();

			if (!this.ConnectorLookup.ContainsKey(connectorName))
				return Vector3.zero;

			// A world-space offset from this part's origin to its connector; zero if the connector
			// is missing.
			return ConnectorLookup[connectorName].position - this.transform.position;
		}

		/// <summary>
		/// Positions this part based on the provided connector point on another object
		/// </summary>
		/// <param name="otherPart"></param>
		/// <param name="otherPartConnector"></param>
		public void PositionTo(DynamicCharacterPart otherPart, string otherPartConnector, string thisConnector) {
			// Both points are read before anything moves.
			Vector3 tgtPos = otherPart.GetConnectionPosition(otherPartConnector);
			Vector3 myPosOffset = this.GetLocalOffsetFromParent(thisConnector);

			ClearDots();
			otherPart.ClearDots();

			// Puts this part's connector on the other part's connector: target (0,2,0) with offset
			// (0,-0.5,0) puts this part at (0,2.5,0).
			this.transform.position = tgtPos - myPosOffset;
		}


		/// <summary>
		/// Positions this part based on the provided connector point on another object
		/// </summary>
		/// <param name="otherPart"></param>
		/// <param name="otherPartConnector"></param>
		public void PositionTo(DynamicCharacterPart otherPart, string otherPartConnector) {
			var thisCon = DynamicCharacterPartOrganizer.DeterminePartType(otherPart);
			PositionTo(otherPart, otherPartConnector, thisCon);
		}

		/// <summary>
		/// Positions this part to other part based on the current bodypart types
		/// </summary>
		/// <param name="otherPart"></param>
		public void PositionTo(DynamicCharacterPart otherPart) {

			// Connectors are named after the part they join. A head placed on a torso puts the
			// torso's "Head" dot at the head's "Torso" dot.
			PositionTo(otherPart, this.PartType.ToString(), otherPart.PartType.ToString());
		}

		/// <summary>
		/// Returns the globablpos of a particular connector
		/// </summary>
		/// <param name="connectorName"></param>
		/// <returns></returns>
		public Vector3 GetConnectionPosition(string connectorName) {
			this.FindConnections();

			// A missing connector gives zero, which callers cannot tell apart from a real point at
			// the world origin.
			if (ConnectorLookup.Count < 1)
				return Vector3.zero; // we don't know where their connections are

			if (!ConnectorLookup.ContainsKey(connectorName))
				return Vector3.zero;

			return ConnectorLookup[connectorName].position;
		}

		/// <summary>
		/// Sets color for each renderere assigned to this part
		/// </summary>
		/// <param name="colorHexString"></param>
		public void SetColor(string colorHexString) {
			// Empty or shorter than six characters falls back to white.
			if (string.IsNullOrEmpty(colorHexString) || colorHexString.Length < 6 || this.ColorChangeableRenderers == null || this.ColorChangeableRenderers.Length < 1)
				colorHexString = "ffffff";

			var color = ColorHelper.HexToColor(colorHexString);

			/// set color changeable ones on
			if (this.ColorChangeableRenderers != null) {
				foreach (var r in this.ColorChangeableRenderers) {
					if (r != null) {
						if (r.materials != null && r.materials.Length > 0) {
							// Matches the copies made in Start: all slots when FullyColorModel is
							// set, otherwise only the last slot.
							if (this.FullyColorModel) {
								for (int i = 0; i < r.materials.Length; i++) {
									if (r.materials[i] != null)
										r.materials[i].color = color;
								}
							}
							else
								r.materials[r.materials.Length - 1].color = color;
						}
					}
				}
			}

		}

	}

}
