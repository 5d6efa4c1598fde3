/*
 * Offline earnings popup. Show compares now with the save time in gameStatus and, after more than
 * 10 minutes away, offers gold for each whole minute up to 120 at the stage's per-minute rate.
 * Closing grants that amount, and a rewarded ad grants three times it. Show must run before either
 * button, since it fills value and, through Init, the cached references.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

//离线收益
public class OfflinePrizePanel : MonoBehaviour
{
    GameManager manager;
    float angle;
    float dir;
    Image image, image2;
    Text textSpeed, textTimeSpan, textGold, textGold3;
    int value;
    bool init;
    private void Init()
    {
        if (!init)
        {
            // Runs once; the child paths must match the prefab hierarchy, or Find returns null and
            // GetComponent throws.
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            image = transform.Find("Image").GetComponent<Image>();
            image2 = transform.Find("Image2").GetComponent<Image>();
            transform.Find("close").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            transform.Find("Button").GetComponent<Button>().onClick.AddListener(Advertising);
            textGold3 = transform.Find("Button").Find("Text").GetComponent<Text>();
            textSpeed = transform.Find("Text1").GetComponent<Text>();
            textTimeSpan = transform.Find("Text2").GetComponent<Text>();
            textGold = transform.Find("Image1").Find("Text").GetComponent<Text>();
            init = true;
        }
    }

    private void Advertising()
    {
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Lixianjiangli, OnAdRes);
    }

    private void OnAdRes(bool bRes)
    {
        // A failed or unrewarded ad leaves the panel open, so the player can still close it for
        // the base amount.
        if (bRes)
        {
            manager.AddGold(value * 3);
            this.gameObject.SetActive(false);
        }
    }
    private void Close()
    {
        manager.AddGold(value);
        this.gameObject.SetActive(false);
    }
    public void Show()
    {
        Init();
        DateTime now = DateTime.Now;
        DateTime saved = new DateTime(manager.gameStatus.Year, manager.gameStatus.Month, manager.gameStatus.Day, manager.gameStatus.Hour, manager.gameStatus.Minute, manager.gameStatus.Second);
        TimeSpan ts = now - saved;
        // An absence of 10 minutes or less, or a save time in the future, hides the panel without
        // granting gold.
        if (ts.TotalMinutes > 10)
        {
            if (ts.TotalMinutes > 120)
            {
                textTimeSpan.text = "2 小时";
                image2.enabled = true;
                value = 120 * manager.currentStage.OfflinePrize;
            }
            else
            {
                image2.enabled = false;
                textTimeSpan.text = ((int)ts.TotalMinutes).ToString() + " 分钟";
                // Example: 45.7 minutes away at 5 per minute gives 45 * 5 = 225, shown as 675 on
                // the ad button; beyond 120 minutes the amount stays at 120 * 5 = 600.
                value = (int)(ts.TotalMinutes) * manager.currentStage.OfflinePrize;
            }
            textGold.text = value.ToString();
            textGold3.text = (value * 3).ToString();
            textSpeed.text = "+" + manager.currentStage.OfflinePrize.ToString() + "/分钟";
            gameObject.SetActive(true);
            StartCoroutine(Popup());

        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator Popup()
    {
        for (int i = 0; i < 10; i++)
        {
            // Scales from 0 up to 0.9 in ten 0.02 second steps before snapping to full size.
            transform.localScale = new Vector3(1f, 1f, 1f) * i / 10f;
            yield return new WaitForSeconds(0.02f);
        }
        transform.localScale = new Vector3(1f, 1f, 1f);
        yield return null;
    }


}
