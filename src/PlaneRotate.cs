/*
 * Spins the object about its own up axis, five degrees per second.
 */
using UnityEngine;

public class PlaneRotate : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * 5, Space.Self);
    }
}
