/*
 * Names the four swipe directions, with Up as zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public enum SwipeDirection
{
	Up,
	Down,
	Left,
	Right
}
