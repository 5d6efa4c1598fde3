/*
 * Shows a match announcement with both team names, flags, a goal number and a description, then
 * fades out on Close. Init lazily caches the children and the pulse step, and Show, FixedUpdate
 * and Close all call it, so whichever runs first sets it up. While the panel is active,
 * FixedUpdate pulses the board's scale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class VsPanel : MonoBehaviour
{
    private GameManager manager;
    private Text text1;
    private Text text2;
    private Text text3;
    private Text text4;
    private Image flag1;
    private Image flag2;
    private float dir;
    private Transform board;

    // Use this for initialization
    void Start()
    {
    }

    void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            text1 = transform.Find("Text1").GetComponent<Text>();
            text2 = transform.Find("Text2").GetComponent<Text>();
            text3 = transform.Find("Text3").GetComponent<Text>();
            text4 = transform.Find("Image").Find("Text4").Find("Text4").GetComponent<Text>();
            flag1 = transform.Find("flag1").GetComponent<Image>();
            flag2 = transform.Find("flag2").GetComponent<Image>();
            board = transform.Find("Image");
            // Scale step per physics tick for the pulse.
            dir = 0.003f;
        }
    }

    public void Show(string name1, string name2, int goal, string des)
    {
        Init();
        // A fade from an earlier Close would otherwise go on to hide this announcement.
        StopAllCoroutines();
        gameObject.SetActive(true);
        // Alpha is reset to 0.7 because DelayClose multiplies it down to 0 and the same Image is
        // reused.
        transform.GetComponent<Image>().color = new Color(transform.GetComponent<Image>().color.r, transform.GetComponent<Image>().color.g, transform.GetComponent<Image>().color.b, 0.7f);
        text1.text = name1;
        text2.text = name2;
        text3.text = des;
        text4.text = goal.ToString();
        for (int i = 0; i < manager.allTeamNames.Length; ++i)
        {
            if (manager.allTeamNames[i] == name1)
            {
                flag1.sprite = manager.allTeamFlags[i];
            }
            if (manager.allTeamNames[i] == name2)
            {
                flag2.sprite = manager.allTeamFlags[i];
            }
        }
        // Scene 11 shows Image1 in place of the pulsing board Image.
        if (manager.gameStatus.SceneID == 11)
        {
            transform.Find("Image").gameObject.SetActive(false);
            transform.Find("Image1").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Image").gameObject.SetActive(true);
            transform.Find("Image1").gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        Init();
        board.localScale += new Vector3(dir, dir, dir);
        // Reverses at the bounds, so the scale bounces between about 1.0 and 1.1 when it starts
        // inside that range.
        if (board.localScale.x > 1.1f || board.localScale.x < 1.0f)
        {
            dir = -dir;
        }
    }

    public void Close()
    {
        Init();
        StartCoroutine(DelayClose());
    }

    private IEnumerator DelayClose()
    {
        for (int i = 0; i < 10; ++i)
        {
            // Alpha is multiplied by 0.9, then 0.8, and so on down to 0; e.g. 0.7 becomes 0.63
            // then 0.504, reaching 0 on the tenth step about 0.4 s later.
            transform.GetComponent<Image>().color = transform.GetComponent<Image>().color * new Color(1, 1, 1, (0.9f - 0.1f * i));
            yield return new WaitForSeconds(0.04f);
        }
        yield return null;
        // Deactivating also stops FixedUpdate's pulse until the next Show.
        gameObject.SetActive(false);
    }

}
