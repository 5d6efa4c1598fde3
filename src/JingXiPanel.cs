/*
 * Offers one ball or hair item in a popup and records its unlock state in manager.gameStatus,
 * where 0 means unseen, 1 means seen and 2 means unlocked. Show marks the item as 1, fills the
 * EquipBox and texts, then scales the panel in. Close keeps the item at 1 or higher, while a
 * successful reward ad through Advertising raises it to 2. Each path ends with SaveGame, and Show
 * depends on manager and root, which Start assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JingXiPanel : MonoBehaviour
{
    [SerializeField]
    public EquipBox box;

    private GameManager manager;

    [SerializeField]
    public GameObject[] ballModels;

    private Transform root;

    // Start is called before the first frame update
    void Start()
    {
        root = transform.Find("Image");
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.Find("Image").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
        transform.Find("Image").Find("Button1").GetComponent<Button>().onClick.AddListener(Advertising);
    }

    void Advertising()
    {
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_JingXi, Unlock);
    }

    /// <summary>
    /// Callback for the reward ad, where b is its result. Only a state below 2 is raised. The game
    /// is saved and the panel hidden even when the ad fails.
    /// </summary>
    void Unlock(bool b)
    {
        if (b)
        {
            if(id != -1)
            {
                if(id >= 2000)
                {
                    if (manager.gameStatus.Balls[id - 2000] < 2)
                    {
                        manager.gameStatus.Balls[id - 2000] = 2;
                        manager.SetTip("恭喜获得【 " + manager.ballList.balls[id - 2000].Name + "】");
                    }
                }
                else if(id >= 1000)
                {
                    if (manager.gameStatus.Hairs[id - 1000] < 2)
                    {
                        manager.gameStatus.Hairs[id - 1000] = 2;
                        manager.SetTip("恭喜获得【 " + manager.hairList.hairs[id - 1000].Name + "】");
                    }
                }
            }
        }
        manager.SaveGame();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises a state of 0 to 1 and leaves states 1 and 2 unchanged.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        if (id != -1)
        {
            if (id >= 2000)
            {
                if(manager.gameStatus.Balls[id - 2000] == 0)
                {
                    manager.gameStatus.Balls[id - 2000] = 1;
                }
                
            }
            else if (id >= 1000)
            {
                if (manager.gameStatus.Hairs[id - 1000] == 0)
                {
                    manager.gameStatus.Hairs[id - 1000] = 1;
                }
            }
        }
        manager.SaveGame();
    }

    public void Show(int n)
    {
        id = n;
        // Ids from 2000 select balls and ids from 1000 to 1999 select hairs, so 2003 maps to
        // Balls[3] and 1005 to Hairs[5]. Any nonzero state returns early, so the panel appears
        // only for an unseen item, though id still changes to n.
        if(id >= 2000)
        {
            if (manager.gameStatus.Balls[id - 2000] != 0)
                return;
            manager.gameStatus.Balls[id - 2000] = 1;
            box.SetBox(manager.ballList.balls[id - 2000], null, null, ballModels);
            transform.Find("Image").Find("Text1").GetComponent<Text>().text = manager.ballList.balls[id - 2000].Name;
            transform.Find("Image").Find("Text2").GetComponent<Text>().text = manager.ballList.balls[id - 2000].Desc;
        }
        else if(id >= 1000)
        {
            if (manager.gameStatus.Hairs[id - 1000] != 0)
                return;
            manager.gameStatus.Hairs[id - 1000] = 1;
            box.SetBox(manager.hairList.hairs[id - 1000], null, null, new Hair());
            transform.Find("Image").Find("Text1").GetComponent<Text>().text = manager.hairList.hairs[id - 1000].Name;
            transform.Find("Image").Find("Text2").GetComponent<Text>().text = manager.hairList.hairs[id - 1000].Desc;
        }
            
        manager.SaveGame();
        gameObject.SetActive(true);
        StartCoroutine(Popup());
    }

    /// <summary>
    /// Grows root's scale from 0 to 0.9 in ten steps 0.02 s apart, then sets it to full size.
    /// </summary>
    IEnumerator Popup()
    {
        for (int i = 0; i < 10; i++)
        {
            root.localScale = new Vector3(1, 1, 1) * i / 10;
            yield return new WaitForSeconds(0.02f);
        }
        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }


    /// <summary>
    /// -1 means no item, and Unlock and Close then change no state.
    /// </summary>
    private int id = -1;
}
