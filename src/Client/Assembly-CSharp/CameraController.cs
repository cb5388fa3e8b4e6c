/*
 * Toggles the camera between two set viewpoints when Q or E is released, and zooms the main
 * orthographic camera with the scroll wheel.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Transform cameraPos1, cameraPos2;
	private float scrollSteps = 30;
	private float minSize = 5;
	private float maxSize = 50;

	private void UpdatePos()
	{
		// The camera only moves to the second viewpoint from an exact match with the first; any
		// other position, including the starting one, snaps to the first.
		if(transform.position == cameraPos1.position)
		{
			transform.position = cameraPos2.position;
			transform.rotation = cameraPos2.rotation;
		}
		else
		{
			transform.position = cameraPos1.position;
			transform.rotation = cameraPos1.rotation;
		}
	}

	private void LateUpdate()
	{
		if(Input.GetKeyUp("q") || Input.GetKeyUp("e"))
			UpdatePos();
	}

	private void Update()
	{
		ZoomOnScroll();
	}

	private void ZoomOnScroll()
	{
		float cameraZoom = Camera.main.orthographicSize;
		// Scrolling up zooms in: an axis value of 0.1 times 30 takes size 20 to 17, and the result
		// is clamped to 5–50.
		cameraZoom -= Input.GetAxis("Mouse ScrollWheel") * scrollSteps;
		cameraZoom = Mathf.Clamp(cameraZoom, minSize, maxSize);
		Camera.main.orthographicSize = cameraZoom;
	}
}
