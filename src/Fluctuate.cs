/*
 * Pulses the scale by dir each physics step, reversing direction once the x scale leaves the min
 * to max range.
 */
using UnityEngine;

public class Fluctuate : MonoBehaviour
{
    public float dir = 0.003f;
    public float max = 1.1f;
    public float min = 1.0f;
    void FixedUpdate()
    {
        transform.localScale += new Vector3(dir, dir, dir);
        if (transform.localScale.x > max || transform.localScale.x < min)
        {
            dir = -dir;
        }
    }
}
