/*
 * Wires an on-screen button so a tap makes the player shoot toward the tap's screen position.
 */
using BelveRio.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScreenTapShooter : MonoBehaviour
{

	public Button ScreenButton;

	private MobileController controller;

	private void Start()
	{
		controller = GameObject.FindObjectOfType<MobileController>();

		ScreenButton.onClick.AddListener(() => {
			// SendMessage with its default options logs an error if nothing on the player handles
			// ShootFromPoint.
			PlayerUtility.Current.SendMessage("ShootFromPoint", Input.mousePosition);
			Debug.Log("shoot");
		});
	}

	private void Update()
	{
	}
}
