/*
 * After each frame's updates, eases an orthographic camera to center on the pivot circle and zoom
 * to fit the horizontal span of all circles, doing nothing while there is no pivot.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraManager : MonoBehaviour
{
    public float margin = .5f;

    public float zoomSpeed = 3.0f;

    public float moveSpeed = 1.0f;

    public float minSize = 4f;

    public Camera targetCamera;

    void Awake()
    {
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
    }

    private void LateUpdate()
    {
        if (Circle.Pivot == null)
            return;

        var dest = CircleManager.Bounds.width + margin;
        // With margin 0.5, a width of 6 gives size 6.5, while a width of 2 gives 2.5 and is
        // clamped up to 4.
        dest = Mathf.Max(dest, minSize);

        targetCamera.orthographicSize = Mathf.Lerp(targetCamera.orthographicSize, dest, Time.deltaTime*zoomSpeed);
        var destPos = new Vector3(Circle.Pivot.transform.position.x, Circle.Pivot.transform.position.y, targetCamera.transform.position.z);
        targetCamera.transform.position = Vector3.Lerp(targetCamera.transform.position, destPos, Time.deltaTime*moveSpeed);
    }
}
