/*
 * Lists up to ten buffs collected in the chapter and lets the player swap one. Show fills the
 * cards from gameStatus.ChapterBuffs and scales the panel in with Popup. A card's reselect button
 * calls ReselectBuff, which remembers the slot in srcBuff, rolls three distinct candidates into
 * buffCard and starts a reward ad. On success OnAdRes opens selectBuff, and clicking a candidate
 * runs SelectedBuff, which writes it into that slot, redraws the card and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuffList : MonoBehaviour
{
    [SerializeField]
    public BuffCard[] cards;
    [SerializeField]
    public Button close;
    [SerializeField]
    public GameObject selectBuff;
    [SerializeField]
    public BuffCard[] buffCard;

    GameObject text;
    Transform root;
    GameManager manager;
    /// <summary>
    /// Slot chosen in ReselectBuff; SelectedBuff writes the picked buff there.
    /// </summary>
    int srcBuff;
    int targetBuff;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    void Init()
    {
        // manager guards this block, so listeners are added only once even though Start and Show
        // both call Init.
        if(!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();

            close.onClick.AddListener(Close);

            root = transform.Find("Panel");

            // Each card's reselect button passes its own slot index, which matches its position in
            // ChapterBuffs.
            cards[0].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(0));
            cards[1].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(1));
            cards[2].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(2));
            cards[3].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(3));
            cards[4].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(4));
            cards[5].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(5));
            cards[6].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(6));
            cards[7].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(7));
            cards[8].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(8));
            cards[9].transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(() => ReselectBuff(9));

            buffCard[0].GetComponent<Button>().onClick.AddListener(() => SelectedBuff(0));
            buffCard[1].GetComponent<Button>().onClick.AddListener(() => SelectedBuff(1));
            buffCard[2].GetComponent<Button>().onClick.AddListener(() => SelectedBuff(2));

            text = root.Find("Text1").gameObject;
        }
    }

    void SelectedBuff(int n)
    {
        manager.gameStatus.ChapterBuffs[srcBuff] = buffCard[n].type;
        cards[srcBuff].SetBuff(buffCard[n].type);
        manager.SaveGame();

        selectBuff.SetActive(false);

        manager.SetTip("获得新能力！");
    }
    
    void ReselectBuff(int num)
    {
        // Reselection does nothing when the current stage's SceneID is 1.
        if(manager.currentStage.SceneID != 1)
        {
            srcBuff = num;
            // Candidates come from the stage numbered slot + 1 in the current chapter; cloning
            // keeps the stage's own array unchanged.
            var buffs = (int[])manager.GetStage(manager.currentStage.ChapterID, num + 1).buffs.Clone();
            // useBuffs starts at each buff's BuffParam2 and loses one for every copy already held,
            // leaving the remaining allowance; e.g. allowance 2 with one held leaves 1.
            int[] useBuffs = new int[manager.buffs.buffList.Length];
            for(int i = 0; i < manager.buffs.buffList.Length; ++i)
            {
                useBuffs[i] = manager.buffs.buffList[i].BuffParam2;
            }
            for(int i = 0; i < manager.gameStatus.ChapterBuffs.Count; ++i)
            {
                useBuffs[(int)manager.gameStatus.ChapterBuffs[i]]--;
            }
            // Each pick starts at a random index and probes forward with wrap-around until it
            // finds a buff the stage offers with allowance left; e.g. length 8 and Random.value
            // 0.37 start at 37 % 8 = 5, then try 6, 7, 0 and on.
            int n = (int)(Random.value * 100) % buffs.Length;
            for(int i = 0; i < buffs.Length; ++i)
            {
                if(buffs[n] > 0 && useBuffs[n] > 0)
                {
                    buffCard[0].SetBuff((BuffType)n);
                    break;
                }
                n = (n + 1) % buffs.Length;
            }
            // Different multipliers give the second and third picks other start points, and later
            // picks also skip types already chosen.
            n = (int)(Random.value * 200) % buffs.Length;
            for(int i = 0; i < buffs.Length; ++i)
            {
                if(buffs[n] > 0 && n != (int)buffCard[0].type && useBuffs[n] > 0)
                {
                    buffCard[1].SetBuff((BuffType)n);
                    break;
                }
                n = (n + 1) % buffs.Length;
            }
            n = (int)(Random.value * 300) % buffs.Length;
            for(int i = 0; i < buffs.Length; ++i)
            {
                if(buffs[n] > 0 && n != (int)buffCard[0].type && n!= (int)buffCard[1].type && useBuffs[n] > 0)
                {
                    buffCard[2].SetBuff((BuffType)n);
                    break;
                }
                n = (n + 1) % buffs.Length;
            }

            // Candidates are rolled before the ad and become visible only if the ad succeeds.
            ADSManager.Instance.ShowRewardAd(CmdConst.AD_BuffReRoll, OnAdRes);
        }
    }    

    void OnAdRes(bool bRes)
    {
        if(bRes)
        {
            selectBuff.SetActive(true);
            manager.SetTip("能力卡更换！");
        }
        else
        {
            manager.SetTip(true);
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        Init();
        this.gameObject.SetActive(true);
        if(!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        text.SetActive(true);
        // The hint text stays only when no chapter buffs are held, and card slots past the held
        // count are hidden.
        for(int i = 0; i < 10; ++i)
        {
            if(i < manager.gameStatus.ChapterBuffs.Count)
            {
                cards[i].gameObject.SetActive(true);
                cards[i].SetBuff(manager.gameStatus.ChapterBuffs[i]);
                text.SetActive(false);
            }
            else
            {
                cards[i].gameObject.SetActive(false);
            }
        }
        StartCoroutine(Popup());
    }

    IEnumerator Popup()
    {
        // Scales from 0 to 0.9 in tenths every 0.02 s, about 0.2 s in all, then snaps to full
        // size.
        for(int i = 0; i < 10; ++i)
        {
            root.localScale = new Vector3(1, 1, 1) * i / 10;
            yield return new WaitForSeconds(0.02f);
        }
        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }
}
