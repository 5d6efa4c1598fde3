/*
 * Shows only the hair model whose index matches n, after taking 1000 off values of 1000 or more.
 */
using UnityEngine;


public class Hair : MonoBehaviour {
    public GameObject[] hairs;
    //设置发型
    public void SetHair(int n)
    {
        if(n>=1000)
        {
            // So 1002 shows hairs[2], and an index with no model hides all of them.
            n -= 1000;
        }
        for (int i = 0; i < hairs.Length; i++)
        {
            if (n == i)
            {
                hairs[i].SetActive(true);
            }
            else
            {
                hairs[i].SetActive(false);
            }
        }
    }
}
