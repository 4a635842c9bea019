/*
 * Lets the player drag this object with the mouse while isActive is set. Pressing stores the
 * cursor offset, plays a sound and shrinks the object to 85% of the scale cached in Awake.
 * Dragging moves it, clamped to bounds unless isCargo is set. Releasing restores the scale, plays
 * a drop sound and sets canStored from whether its box collider touches the Container-tagged
 * collider.
 */
using UnityEngine;

public class DraggableController : MonoBehaviour
{
	public bool isDown = true;
	public bool isActive = true;
	public bool isCargo = true; 

	// Audio
	[SerializeField] private AudioSource dragStartClip;
	[SerializeField] private AudioSource dropClip;

	private Vector3 screenPoint;
	private Vector3 offset;
	private Vector3 stageDimensions;
	public int xBoundary;
	public int yBoundary;
	public bool canStored;
	private Vector3 scale;

	void Awake ()
	{
		scale = gameObject.transform.localScale;
	}
	
	void Start ()
	{
		stageDimensions = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
	}

	void OnMouseDown() 
	{
		if(isActive)
		{
			isDown = false;
			screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
			// The offset keeps the grab point under the cursor instead of snapping the centre to
			// it, and every drag frame reuses the press-time depth in screenPoint.z.
			offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
			dragStartClip.Play();
			gameObject.transform.localScale = new Vector3(scale.x * 0.85f,scale.y * 0.85f,scale.z * 0.85f);
		}
	}

	void OnMouseUp()
	{
		if(isActive)
		{
			isDown = true;
			canStored = gameObject.GetComponent<BoxCollider2D>().IsTouching (GameObject.FindGameObjectWithTag("Container").GetComponent<Collider2D>());
			dropClip.Play();
			gameObject.transform.localScale = scale;
		}
	}
	void OnMouseDrag()
	{
		if(isActive)
		{
			Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			Vector3 curPos;
			if (isCargo)
			{
				curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;
			}
			else 
			{
				curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;
				
				// Clamps x between xBoundary and the screen's right edge in world units, inset by
				// half the rendered width; e.g. width 2 and right edge 8 cap x at 7.
				if(curPos.x > stageDimensions.x - gameObject.GetComponent<Renderer>().bounds.size.x/2)
				{
					curPos.x = stageDimensions.x - gameObject.GetComponent<Renderer>().bounds.size.x/2;
				}
				else if(curPos.x < xBoundary + gameObject.GetComponent<Renderer>().bounds.size.x/2)
				{
					curPos.x = xBoundary + gameObject.GetComponent<Renderer>().bounds.size.x/2;
				}

				// y stays within plus or minus yBoundary, inset by half the rendered height.
				if(curPos.y > yBoundary - gameObject.GetComponent<Renderer>().bounds.size.y/2)
				{
					curPos.y = yBoundary - gameObject.GetComponent<Renderer>().bounds.size.y/2;
				}
				else if(curPos.y < -yBoundary + gameObject.GetComponent<Renderer>().bounds.size.y/2)
				{
					curPos.y = -yBoundary + gameObject.GetComponent<Renderer>().bounds.size.y/2;
				}
			}
			transform.position = curPos;
		}
	}
}
