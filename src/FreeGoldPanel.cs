/*
 * Shows a free-gold offer whose amount depends on a swinging image. Each physics step the angle
 * oscillates around zero, and its size picks 800, 500 or 300, shown on the button text. Show opens
 * the panel with a short grow animation. Advertising plays a reward ad, and a completed ad adds
 * the amount shown at that moment, then closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeGoldPanel : MonoBehaviour
{
    GameManager manager;
    float angle;
    float dir;
    Image image;
    Text text;
    int value;
    Transform root;
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        angle = 0;
        dir = 7;
        root = transform.Find("Panel");
        image = root.Find("Image").GetComponent<Image>();
        root.Find("close").GetComponent<Button>().onClick.AddListener(Close);
        text = root.Find("Button").Find("Text").GetComponent<Text>();
    }
    public void Advertising()
    {
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Mianfeijinbi, OnAdRes);

    }
    IEnumerator Popup()
    {
        for (int i = 0; i < 10; i++)
        {
            // Grows from 0 to 0.9 in tenths every 0.02 seconds, then snaps to full size.
            root.localScale = new Vector3(1, 1, 1) * i / 10;
            yield return new WaitForSeconds(0.02f);
        }
        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }
    void FixedUpdate()
    {
        // dir is pulled back against angle, so the image swings like a spring; from angle 0 and
        // dir 7 the first step gives 7 degrees, inside the 800 band below 36.
        dir -= angle * 0.007f;
        if (Mathf.Abs(angle) < 36)
        {
            value = 800;
        }else if (Mathf.Abs(angle) < 65)
        {
            value = 500;
        }
        else
        {
            value = 300;
        }
        text.text = value.ToString();
        angle += dir;
        image.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }
    public void Show()
    {

        // Show can come before Start on a panel that starts hidden, so Popup's root is found here.
        root = transform.Find("Panel");
        gameObject.SetActive(true);
        StartCoroutine(Popup());
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    void OnAdRes(bool bRes)
    {
        if (bRes)
        {
            manager.AddGold(value);
            Close();
        }
        else
        {
            manager.SetTip(true);
        }
    }
}
