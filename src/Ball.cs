using UnityEngine;

/// <summary>
/// A served or kicked ball; it removes itself once it leaves the field or comes to rest, so that
/// the helper serves the next one.
/// </summary>
public class Ball : MonoBehaviour
{
    [HideInInspector]
    public BallType type;

    /// <summary>
    /// The direction is flattened and turned by a random angle within plus or minus bias degrees,
    /// times speed, plus lift upward.
    /// </summary>
    public void SetVelocity(Vector3 direction, float speed, float lift, float bias)
    {
        direction.y = 0;
        direction = Quaternion.Euler(0, Random.Range(-bias, bias), 0) * direction.normalized;
        GetComponent<Rigidbody>().velocity = direction * speed + Vector3.up * lift;
    }

    //进球后延时移除
    public void DelayDestroy()
    {
        Destroy(gameObject, 0.5f);
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.position;
        if (Mathf.Abs(pos.x) > 15 || pos.z < -8 || pos.z > 28 || GetComponent<Rigidbody>().velocity.magnitude < 0.1f)
        {
            Destroy(gameObject);
        }
    }
}
