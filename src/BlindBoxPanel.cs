/*
 * Runs a shirt blind-box screen with three escalating stages. A draw starts either by paying 1000
 * gold at stage 1 or from a reward ad, through the Advertising callback flag picked up in Update
 * or through the OnAdRes event listeners. Each path calls RandShirt with two thresholds that split
 * a 0–99 roll into three quality bands. RandShirt records the shirt in gameStatus, pays gold for a
 * duplicate, previews the shirt on a model and shows the result panel after 2.5 s. Closing or
 * wearing the result then moves stage up by one or back to 1 through Show. Init must run before
 * any UI field is used, so Start, Show and Close all call it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlindBoxPanel : MonoBehaviour
{
    /// <summary>
    /// panel[0] is shown at stage 1, panel[1] at stages 2 and 3, and panel[2] holds the result of a
    /// draw.
    /// </summary>
    [SerializeField]
    public GameObject[] panel;
    /// <summary>
    /// Three pairs lit by quality: 0–1 for quality 0, 2–3 for quality 1, 4–5 for quality 2.
    /// </summary>
    [SerializeField]
    public GameObject[] imgShine;
    [SerializeField]
    public Role role;
    /// <summary>
    /// Holder of the preview model; hidden in Init, shown after each draw and hidden again when the
    /// result is dismissed.
    /// </summary>
    [SerializeField]
    public GameObject mote;
    
    GameManager manager;
    FreeGoldPanel freeGoldPanel;
    Text jinbi;
    Text gold;
    Text shirtName;
    Text up;
    GameObject imgNew;
    /// <summary>
    /// Result buttons: 0 wears the shirt, while 1 and 2 both dismiss. A new shirt shows 0 and 1,
    /// and a duplicate shows only 2.
    /// </summary>
    GameObject[] btn;
    /// <summary>
    /// Shirt from the latest draw; Close1 and PutOn read its Quality, so they rely on a draw having
    /// happened first.
    /// </summary>
    ShirtInfo shirt;
    /// <summary>
    /// Current stage, 1, 2 or 3; it selects the draw odds and which view Show opens.
    /// </summary>
    int stage;

    /// <summary>
    /// Set by the reward-ad callback and consumed by Update, which clears it and runs the draw.
    /// </summary>
    bool _canRefresh;

    void Init()
    {
        // manager doubles as the done-once flag, so the lookups and listeners are attached only on
        // the first call.
        if(manager == null)
        {
            btn = new GameObject[3];
            mote.SetActive(false);

            freeGoldPanel = GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>();

            manager = GameObject.Find("GameManager").GetComponent<GameManager>();

            transform.Find("Panel1").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            transform.Find("Panel1").Find("Button1").GetComponent<Button>().onClick.AddListener(Open1000);
            transform.Find("Panel1").Find("Button2").GetComponent<Button>().onClick.AddListener(Advertising);

            transform.Find("Panel2").Find("Button1").GetComponent<Button>().onClick.AddListener(Advertising);
            transform.Find("Panel2").Find("Button2").GetComponent<Button>().onClick.AddListener(Close2);

            transform.Find("Panel3").Find("Button2").GetComponent<Button>().onClick.AddListener(Close1);
            transform.Find("Panel3").Find("Button3").GetComponent<Button>().onClick.AddListener(Close1);
            transform.Find("Panel3").Find("Button1").GetComponent<Button>().onClick.AddListener(PutOn);
            btn[0] = transform.Find("Panel3").Find("Button1").gameObject;
            btn[1] = transform.Find("Panel3").Find("Button2").gameObject;
            btn[2] = transform.Find("Panel3").Find("Button3").gameObject;
            jinbi = transform.Find("Panel1").Find("jinbi").Find("Text").GetComponent<Text>();
            gold = transform.Find("Panel3").Find("Gold").GetComponent<Text>();
            shirtName = transform.Find("Panel3").Find("Text").GetComponent<Text>();
            up = transform.Find("Panel2").Find("Image").Find("up").GetComponent<Text>();
            imgNew = transform.Find("Panel3").Find("new").gameObject;

            // All three numbered ad keys share one handler, and the draw odds come from stage
            // rather than from the key.
            EventManager.Instance.AddEventListener<bool>(CmdConst.AD_Dakaimanghe_1, OnAdRes);
            EventManager.Instance.AddEventListener<bool>(CmdConst.AD_Dakaimanghe_2, OnAdRes);
            EventManager.Instance.AddEventListener<bool>(CmdConst.AD_Dakaimanghe_3, OnAdRes);
        }
    }

    void Close2()
    {
        // Leaves the upgrade offer and returns to the stage-1 view.
        stage = 1;
        Show(stage);
    }

    void Close1()
    {
        panel[2].SetActive(false);
        mote.SetActive(false);
        // A quality-2 shirt or a finished stage 3 restarts at stage 1; otherwise the next stage
        // offers better odds, e.g. a quality-0 shirt at stage 1 leads to stage 2.
        if(stage < 3 && shirt.Quality != 2)
        {
            stage++;
            Show(stage);
        }
        else
        {
            stage = 1;
            Show(stage);
        }
    }

    void PutOn()
    {
        // A value of 3 marks the worn shirt, so any previous one is demoted to 2 and only the
        // chosen shirt stays at 3.
        for(int i = 0; i < manager.gameStatus.Shirts.Count; ++i)
        {
            if(manager.gameStatus.Shirts[i] == 3)
            {
                manager.gameStatus.Shirts[i] = 2;
            }
        }
        manager.gameStatus.Shirts[shirt.ID] = 3;
        manager.player.ChangePlayerShirt(shirt.ID);
        
        panel[2].SetActive(false);
        mote.SetActive(false);
        // Same stage progression as Close1.
        if(stage < 3 && shirt.Quality != 2)
        {
            stage++;
            Show(stage);
        }
        else
        {
            stage = 1;
            Show(stage);
        }
        // Saves after the model change and the stage step so the newly worn shirt persists.
        manager.SaveGame();
    }

     
    void Open1000()
    {
        // Too little gold opens the free-gold panel and leaves gold and stage unchanged.
        if(manager.gameStatus.Gold < 1000)
        {
            freeGoldPanel.Show();
            return;
        }
        
        manager.gameStatus.Gold -= 1000;
        panel[0].SetActive(false);
        // Paid draws always use the stage-1 odds: 85% quality 0, 10% quality 1 and 5% quality 2.
        RandShirt(85, 95);
    }

    void Advertising()
    {
        // The ad result arrives in OnAdvertising, which only sets a flag; the draw itself runs in
        // the next Update.
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Jindu, OnAdvertising);
    }

    void OnAdvertising(bool r)
    {
        _canRefresh = r;
    }

    /// <summary>
    /// a1 and a2 are cumulative cut points on a roll of 0–99: below a1 gives quality 0, below a2
    /// quality 1, and the rest quality 2. With (60, 75) the odds are 60%, 15% and 25%; with (0, 45)
    /// quality 0 cannot occur and quality 2 has 55%.
    /// </summary>
    void RandShirt(int a1, int a2)
    {
        // Random.value lies in 0..1, so the product is 0..1000 and the remainder 0..99; a value of
        // exactly 1 gives 0.
        int n = (int)(Random.value * 1000) % 100;
        if(n < a1)
        {
            // Picks the n-th shirt of quality 0 in list order: k counts only matching shirts, so n
            // = 2 stops at the third quality-0 entry, whatever its position i.
            n = (int)(Random.value * 1000) % manager.shirtCount[0];
            int k = 0;
            for(int i = 0; i < manager.shirtList.shirts.Length; ++i)
            {
                if(manager.shirtList.shirts[i].Quality == 0)
                {
                    if(k == n)
                    {
                        shirt = manager.shirtList.shirts[i];
                        shirtName.text = manager.shirtList.shirts[i].Name;

                        // A value above 1 counts as already obtained, so a duplicate pays 100 gold
                        // and offers only the dismiss button; otherwise the shirt is marked 2 and
                        // flagged as new.
                        if(manager.gameStatus.Shirts[i] > 1)
                        {
                            imgNew.SetActive(false);
                            manager.gameStatus.Gold += 100;
                            gold.text = "100";
                            gold.gameObject.SetActive(true);
                            btn[0].SetActive(false);
                            btn[1].SetActive(false);
                            btn[2].SetActive(true);
                        }
                        else
                        {

                            manager.gameStatus.Shirts[i] = 2;
                            imgNew.SetActive(true);
                            gold.gameObject.SetActive(false);
                            btn[0].SetActive(true);
                            btn[1].SetActive(true);
                            btn[2].SetActive(false);
                        }

                        imgShine[0].SetActive(true);
                        imgShine[1].SetActive(true);

                        imgShine[2].SetActive(false);
                        imgShine[3].SetActive(false);

                        imgShine[4].SetActive(false);
                        imgShine[5].SetActive(false);

                        break;
                    }
                    k++;
                }
            }
        }
        else if(n < a2)
        {
            
            // Same selection as the quality-0 branch, with 300 gold for a duplicate.
            n = (int)(Random.value * 1000) % manager.shirtCount[1];
            int k = 0;
            for(int i = 0; i < manager.shirtList.shirts.Length; ++i)
            {
                if(manager.shirtList.shirts[i].Quality == 1)
                {
                    if(k == n)
                    {
                        shirt = manager.shirtList.shirts[i];
                        shirtName.text = manager.shirtList.shirts[i].Name;

                        if(manager.gameStatus.Shirts[i] > 1)
                        {
                            imgNew.SetActive(false);
                            manager.gameStatus.Gold += 300;
                            gold.text = "300";
                            gold.gameObject.SetActive(true);
                            btn[0].SetActive(false);
                            btn[1].SetActive(false);
                            btn[2].SetActive(true);
                        }
                        else
                        {

                            manager.gameStatus.Shirts[i] = 2;
                            imgNew.SetActive(true);
                            gold.gameObject.SetActive(false);
                            btn[0].SetActive(true);
                            btn[1].SetActive(true);
                            btn[2].SetActive(false);
                        }

                        imgShine[0].SetActive(false);
                        imgShine[1].SetActive(false);

                        imgShine[2].SetActive(true);
                        imgShine[3].SetActive(true);

                        imgShine[4].SetActive(false);
                        imgShine[5].SetActive(false);

                        break;
                    }
                    k++;
                }
            }
        }
        else
        {
            
            // Same selection for quality 2, with 500 gold for a duplicate.
            n = (int)(Random.value * 1000) % manager.shirtCount[2];
            int k = 0;
            for(int i = 0; i < manager.shirtList.shirts.Length; ++i)
            {
                if(manager.shirtList.shirts[i].Quality == 2)
                {
                    if(k == n)
                    {
                        shirt = manager.shirtList.shirts[i];
                        shirtName.text = shirt.Name;

                        if(manager.gameStatus.Shirts[i] > 1)
                        {
                            imgNew.SetActive(false);
                            manager.gameStatus.Gold += 500;
                            gold.text = "500";
                            gold.gameObject.SetActive(true);
                            btn[0].SetActive(false);
                            btn[1].SetActive(false);
                            btn[2].SetActive(true);
                        }
                        else
                        {

                            manager.gameStatus.Shirts[i] = 2;
                            imgNew.SetActive(true);
                            gold.gameObject.SetActive(false);
                            btn[0].SetActive(true);
                            btn[1].SetActive(true);
                            btn[2].SetActive(false);
                        }

                        imgShine[0].SetActive(false);
                        imgShine[1].SetActive(false);

                        imgShine[2].SetActive(false);
                        imgShine[3].SetActive(false);

                        imgShine[4].SetActive(true);
                        imgShine[5].SetActive(true);

                        break;
                    }
                    k++;
                }
            }
        }
        // Counts every draw, paid or ad, new or duplicate.
        manager.gameStatus.OpenBoxPerDay++;
        var info = new RoleInfo();
        info.Shirt = shirt.ID;
        // Shows the drawn shirt on the model before the result panel appears.
        role.Init(info, RoleType.Model);
        mote.SetActive(true);
        manager.SaveGame();
        // The result panel waits 2.5 s so the model preview is seen first.
        StartCoroutine(DelayShow());
    }

    IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(2.5f);
        panel[2].SetActive(true);
        yield return null;
    }
    
    /// <summary>
    /// Stage 1 also activates the whole panel; stages 2 and 3 only show the upgrade view, labelled
    /// with the quality-2 chance (25% or 55%) that RandShirt uses at that stage.
    /// </summary>
    public void Show(int s)
    {
        Init();
        if(s == 1)
        {
            stage = 1;
            panel[0].SetActive(true);
            panel[1].SetActive(false);
            gameObject.SetActive(true);
        }
        else if(s == 2)
        {
            stage = 2;
            up.text = "25%";
            panel[1].SetActive(true);
        }
        else
        {
            stage = 3;
            up.text = "55%";
            panel[1].SetActive(true);
        }
    }

    public void Close()
    {
        // Init first so the call works even if Start has not run yet.
        Init();
        panel[0].SetActive(false);
        panel[1].SetActive(false);
        panel[2].SetActive(false);
        this.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    void FixedUpdate()
    {
        // Keeps the gold label in step with gold changes from purchases and duplicates; it needs
        // Init to have set manager and jinbi.
        jinbi.text = manager.gameStatus.Gold.ToString();
    }

    /// <summary>
    /// key names which of the three ad events fired but is not read; a failed ad shows the
    /// manager's tip instead of drawing.
    /// </summary>
    void OnAdRes(string key, bool bRes)
    {
        if(bRes)
        {
            if(stage == 1)
            {
                RandShirt(85, 95);
            }
            else if(stage == 2)
            {
                RandShirt(60, 75);
            }
            else
            {
                RandShirt(0, 45);
            }
            // Hides both offer views so only the model and, after the delay, the result remain.
            panel[0].SetActive(false);
            panel[1].SetActive(false);
        }
        else
        {
            manager.SetTip(true);
        }
    }

    private void Update()
    {
        if(_canRefresh)
        {
             // Clearing the flag first lets one ad result trigger only one draw.
             _canRefresh = false;
            if(stage == 1)
            {
                RandShirt(85, 95);
            }
            else if(stage == 2)
            {
                RandShirt(60, 75);
            }
            else
            {
                RandShirt(0, 45);
            }
            panel[0].SetActive(false);
            panel[1].SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Unregisters the handlers added in Init so the event manager stops calling this destroyed
        // panel.
        EventManager.Instance.RemoveListener<bool>(CmdConst.AD_Dakaimanghe_1, OnAdRes);
        EventManager.Instance.RemoveListener<bool>(CmdConst.AD_Dakaimanghe_2, OnAdRes);
        EventManager.Instance.RemoveListener<bool>(CmdConst.AD_Dakaimanghe_3, OnAdRes);
    }
}
