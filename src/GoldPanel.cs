/*
 * Shows a number or text popup that starts just below the parent's centre, rises on each physics
 * step and then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldPanel : MonoBehaviour {

    Vector3 center;

    void Start () {
		
	}
	
	void FixedUpdate () {
        // Units are hundredths of screen height: the popup starts at -10, moves 0.5 per step and
        // hides above 20, after 61 steps.
        float sp = Screen.height /100.0f;
        transform.localPosition += new Vector3(0, sp * 0.5f, 0);
        if(transform.localPosition.y > center.y + 30 * sp) {
            gameObject.SetActive(false);
        }
	}

    public void Show(int v) {
        transform.Find("Text").GetComponent<Text>().text = "" + v;
        float sp = Screen.height / 100.0f;
        gameObject.SetActive(true);
        center = new Vector3(0, -sp*10, 0);
        transform.localPosition = center ;
        center.z = 0;

    }

    public void Show(string v) {
        transform.Find("1").GetComponent<Text>().text = v;
        float sp = Screen.height / 100.0f;
        gameObject.SetActive(true);
        center = new Vector3(0, -sp * 10, 0);
        transform.localPosition = center;
        center.z = 0;

    }
}
