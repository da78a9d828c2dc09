/*
 * Spins the object about the z axis at 0.25 radians per 30 fps frame, about 430 degrees per
 * second.
 */
using UnityEngine;

public class Energy : Entity
{
    void Update()
    {
        float deltaRot = 0.25f * Time.deltaTime * 30 * Mathf.Rad2Deg;
        transform.Rotate(Vector3.back, deltaRot);
    }
}
