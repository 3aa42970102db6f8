using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float heightPerCell = 1.6f;
    public float distancePerCell = 0.6f;

    /// <summary>
    /// Raises and pulls back the camera so that a board maxWidth cells wide fits the view.
    /// </summary>
    public void ConfigureCamera(int maxWidth)
    {
        transform.position = new Vector3(0, heightPerCell * maxWidth, -distancePerCell * maxWidth);
    }
}
