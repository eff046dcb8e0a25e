/*
 * Draws a straight two-point line between two transforms and refreshes it each frame. The line is
 * hidden whenever the ends are more than 5 units apart.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Rope : MonoBehaviour 
{
    public Transform startPosition;
    public Transform endPosition;

    [HideInInspector]
    public LineRenderer lr;
    public float width = 0.05f;
    Vector3[] positions;

    void Start()
    {
        positions = new Vector3[2] { startPosition.position, endPosition.position };
        lr = GetComponent<LineRenderer>();
        lr.SetPositions(positions);
        lr.SetWidth(width, width);
    }

    void Update()
    {
        // A new two-element array is built each frame. Ends 6 units apart disable the renderer,
        // and ends 4 units apart show it.
        positions = new Vector3[2] { startPosition.position, endPosition.position };

        lr.SetPositions(positions);

        if (Vector3.Distance(startPosition.position, endPosition.position) > 5f)
        {
            lr.enabled = false;
        }
        else
        {
            lr.enabled = true;
        }
    }
}
