using UnityEngine;

/// <summary>
/// Records its spawn position as center and finds the player and manager by object name.
/// </summary>
public class Enemy : MonoBehaviour
{
    public float speed;
    public float flySpeed;
    public Enemy[] enemies;
    public Vector3 center;

    Role player;
    Rigidbody rb;
    GameManager manager;
    // Start is called before the first frame update
    void Start()
    {
        center = transform.position;
        player = GameObject.Find("Player").GetComponent<Role>();
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
