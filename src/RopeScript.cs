/*
 * Redraws a LineRenderer on this object each frame between two assigned transforms, so the rope's
 * ends follow them as they move.
 */
using UnityEngine;

public class RopeScript : MonoBehaviour
{
    LineRenderer lineRenderer;
    [SerializeField] Transform UpperTransform;
    [SerializeField] Transform DownerTransform;

    private void Start()
    {
        lineRenderer =GetComponent<LineRenderer>();
      
    }

   
    private void Update()
    {
        // Only points 0 and 1 are written, so any further positions on the renderer stay where
        // they were.
        lineRenderer.SetPosition(0,UpperTransform.position);
        lineRenderer.SetPosition(1,DownerTransform.position);
    }
}
