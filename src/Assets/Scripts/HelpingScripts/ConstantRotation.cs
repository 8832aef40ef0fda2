using UnityEngine;

public class ConstantRotation : MonoBehaviour
{
    //reference our rotating speed
    public float rotationSpeed;

    //update rotation
    private void FixedUpdate()
    {
        // In FixedUpdate, deltaTime is the fixed step, so this turns 50 × rotationSpeed degrees
        // per second.
        transform.Rotate(0f, 0f, 50f * Time.deltaTime * rotationSpeed);
    }
}
