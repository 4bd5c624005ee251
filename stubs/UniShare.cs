// Stand-in for the UniShare screenshot-and-share plugin: a plain stand-in that only logs the
// request, since there is no device share sheet and nothing drawn to capture.
using UnityEngine;

public class UniShare : MonoBehaviour
{
    public void TakeScreenshotAndShare()
    {
        Debug.Log("UniShare: screenshot and share requested");
    }
}
