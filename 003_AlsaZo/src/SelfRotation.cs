/*
 * Each frame adds rotation times rotationRate degrees to the local Euler angles, per frame rather
 * than per second.
 */
using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public Vector3 rotation;

    public float rotationRate;

    void Update()
    {
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + rotation * rotationRate);
    }
}
