using UnityEngine;

/// <summary>
/// The minimap: a camera that follows the player; the zoom buttons change its size.
/// </summary>
public class MinimapController : MonoBehaviour
{
    public float zoomStep = 2f;
    public float minZoom = 4f;
    public float maxZoom = 20f;

    private Camera cam;
    private Transform target;

    void Awake()
    {
        cam = GetComponentInChildren<Camera>();
    }

    void LateUpdate()
    {
        // The player can appear or be replaced after the map, so it is looked up until found.
        if (target == null)
        {
            if (!GameObject.FindGameObjectWithTag("Player"))
                return;
            target = GameObject.FindGameObjectWithTag("Player").transform;
        }
        transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
    }

    public void ButtonZoomIn()
    {
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - zoomStep, minZoom, maxZoom);
    }

    public void ButtonZoomOut()
    {
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize + zoomStep, minZoom, maxZoom);
    }
}
