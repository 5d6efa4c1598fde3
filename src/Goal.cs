/*
 * Scores goals. A Ball entering the trigger is scheduled for removal, counted through
 * GameManager.Goal, and adds an entry that OnGUI draws as an image rising and growing above the
 * goal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Goal : MonoBehaviour {
    [SerializeField]
    public Texture2D img;
    GameManager manager;
    List<float> imgPos;
    private void Start() {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        imgPos = new List<float>();
    }
    private void OnTriggerEnter(Collider other) {
        if(other.GetComponent<Ball>()) {
            other.GetComponent<Ball>().DelayDestroy();
            manager.Goal();
            imgPos.Add(0);
            // Caps the list at 8 by dropping the entry at index 5 once a ninth one is added.
            if(imgPos.Count > 8) {
                imgPos.RemoveAt(5);
            }
        }
    }
    //球进后显示
    private void OnGUI() {
        for(int i = 0; i < imgPos.Count; i++) {
            Vector2 pos = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, imgPos[i] + 2, -5));
            pos = new Vector2(pos.x, Screen.height - pos.y);
            // Each entry grows by 0.008 per OnGUI call, which can run more than once a frame; the
            // image is full size at 1 and is dropped past 1.5, after about 188 calls.
            float scale = Mathf.Min(imgPos[i], 1.0f);
            GUI.DrawTexture(new Rect(pos.x - Screen.width * 0.15f*scale, pos.y - Screen.width * 0.05f*scale, Screen.width * 0.3f*scale, Screen.width * 0.1f*scale), img);
            imgPos[i] += 0.008f;
        }
        for(int i = 0; i < imgPos.Count; i++) {
            if(imgPos[i] > 1.5f) {
                imgPos.RemoveAt(i);
            }
        }
    }
}
