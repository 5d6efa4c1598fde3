using UnityEngine;

/// <summary>
/// The collider is fetched but not otherwise used here.
/// </summary>
public class Border : MonoBehaviour
{
    BoxCollider co;

    // Start is called before the first frame update
    void Start()
    {
        co = GetComponent<BoxCollider>();
    }
}
