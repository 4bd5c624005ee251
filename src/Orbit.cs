/*
 * Moves the object each frame along a circle of radius offset around center. It starts straight
 * above center and turns speed degrees per second about the Z axis.
 */
using UnityEngine;

public class Orbit : MonoBehaviour
{

    public Vector3 center;

    public float offset;
    private float rotation;

    public float speed = 5f;

    public void Update()
    {
        rotation += Time.deltaTime * speed;
        Vector3 offset = new Vector3(0f, this.offset, 0);
        Quaternion rotQuat = Quaternion.Euler(0f, 0f, rotation);

        Vector3 pos = rotQuat * offset;
        transform.position = pos + center;
    }
}
