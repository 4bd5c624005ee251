using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class Boundary : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
