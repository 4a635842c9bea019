/*
 * Steps two Animator integers, IdleState and DropState, up by one per call.
 */
using UnityEngine;

public class DropStateAnimationController : MonoBehaviour
{
	private Animator animator;

	void Awake ()
	{
		animator = GetComponent<Animator>();
	}

	public void IncreaseDropAnimation()
	{
		// Idle is first raised to Drop's current value; e.g. Idle 1, Drop 3 becomes Idle 3, Drop
		// 4.
		if(animator.GetInteger("IdleState") < animator.GetInteger("DropState"))
		{
			animator.SetInteger("IdleState", animator.GetInteger("DropState"));
		}
		animator.SetInteger("DropState",animator.GetInteger("DropState") + 1);       
	}
	
	public void IncreaseIdleAnimation()
	{
		animator.SetInteger("IdleState",animator.GetInteger("IdleState") + 1);       
	}
}
