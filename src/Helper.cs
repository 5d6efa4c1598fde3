/*
 * Serves a ball through a three-state step. ServeBall sets step 1, and FixedUpdate walks forward
 * until x passes -2.8, where it spawns a normal ball, schedules Shoot for 0.3 s later and starts
 * walking back. step returns to 0 once x is back at the start.
 */
using UnityEngine;

public class Helper : MonoBehaviour {

    [HideInInspector]
    public float shootSpeed;

    GameManager manager;

    Vector3 center;
    

    int step = 0;
    float stride;

    Ball ball;
	void Start () {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();

        center = transform.position;
        stride = 0.1f;
        step = 0;


    }
    //开启启动帮助器
    public void Configure() {

        
    }
    public void ServeBall() {

        step = 1;
    }
    public bool IsWorking() {

        return step!=0;
    }

    void FixedUpdate ()
    {
        switch (step)
        {
            case 0:
                break;

            case 1:
                transform.position += transform.forward * stride;
                if (transform.position.x > -2.8f) {
                    ball = manager.CreateBall(transform.position, BallType.Normal);
                    Invoke("Shoot", 0.3f);
                    step = 2;
                }

                break;
            case 2:
                transform.position -= transform.forward * stride;
                if (transform.position.x <= center.x) {
                    step = 0;
                }
                break;
        }

	}
    void Shoot() {

        if (ball) {
            // CreateBall can return null when the ball cap is reached, and the ball may be
            // destroyed before Invoke fires; Unity's bool check fails in both cases. Otherwise the
            // ball is aimed at the player's position.
            ball.SetVelocity(manager.player.transform.position-ball.transform.position, 15, 3, 0);

        }
    }
}
