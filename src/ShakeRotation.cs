using UnityEngine;

public class ShakeRotation : MonoBehaviour
{
    public Animator animator;
    public float rotationSpeed = 1f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //rotate the transform of the game object
        transform.Rotate(Vector3.up, -rotationSpeed * Time.deltaTime, Space.World);
    }

    public void onBite()
    {
        // animator must be assigned in the Inspector.
        animator.SetTrigger("SharkBite");
    }
}
