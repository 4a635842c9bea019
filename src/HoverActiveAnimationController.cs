/*
 * Sets the Animator's Hover flag while the mouse is held on this object.
 */
using UnityEngine;

public class HoverActiveAnimationController : MonoBehaviour
{
	private Animator animator;

	void Awake ()
	{
		animator = GetComponent<Animator>();
	}

	void OnMouseDown() 
	{
		animator.SetBool("Hover",true);
	}

	void OnMouseUp() 
	{
		animator.SetBool("Hover",false);
	}
}
