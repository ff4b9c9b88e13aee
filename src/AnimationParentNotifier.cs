/*
 * Relays an animation event up the hierarchy to parent handlers.
 */
using UnityEngine;

public class AnimationParentNotifier : MonoBehaviour 
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void AnimationAttack()
	{
		// Calls AnimationAttackHandler on this object and on every ancestor that defines it.
		base.SendMessageUpwards("AnimationAttackHandler");
	}
}
