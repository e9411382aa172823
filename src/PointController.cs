/*
 * Handles mouse input on one grid point and reports it to the GameController found by tag in
 * Start. A press starts SelectPoint. While dragging with the button held, entering another point
 * makes it SelectedPoint and leaving clears it.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider2D))]
public class PointController : MonoBehaviour
{
    GameController gc;

    void Start()
    {
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnMouseDown()
    {
        // The x check accepts input only left of the camera's left edge plus twice
        // orthographicSize, a strip as wide as the view is tall. Example: size 5, aspect 1.6 and
        // camera x 0 give a limit of -8 + 10 = 2.
        if (gc.PressedPoint == null && gc.CanControl)
            if (gc.MainCamera.ScreenToWorldPoint(Input.mousePosition).x < (gc.MainCamera.orthographicSize * -gc.MainCamera.aspect) + gc.MainCamera.orthographicSize * 2 + gc.MainCamera.transform.position.x && !gc.ac.OnMenu)
            {
                gc.StartCoroutine(gc.SelectPoint(this));
            }
    }

    void OnMouseEnter()
    {
        if (Input.GetMouseButton(0) && gc.PressedPoint != null && gc.PressedPoint != this && gc.SelectedPoint == null)
        {
            if (gc.MainCamera.ScreenToWorldPoint(Input.mousePosition).x < (gc.MainCamera.orthographicSize * -gc.MainCamera.aspect) + gc.MainCamera.orthographicSize * 2 + gc.MainCamera.transform.position.x)
            {
                gc.SelectedPoint = this;
            }
        }
    }

    void OnMouseExit()
    {
        if (Input.GetMouseButton(0) && gc.PressedPoint != null && gc.PressedPoint != this && gc.SelectedPoint == this)
        {
            gc.SelectedPoint = null;
        }
    }
}
