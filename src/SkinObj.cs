using UnityEngine;

public class SkinObj : MonoBehaviour
{
    public GameObject point;
    // Update is called once per frame
    void Update()
    {

        // Orbits point around the world up axis at 40 degrees per second, independent of frame
        // rate.
        this.transform.RotateAround(point.transform.position, Vector3.up, 40.0f * Time.deltaTime);
    }
}
