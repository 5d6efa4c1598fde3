/*
 * Drives the end-of-stage panel: Show decides from the goal count and the stage which sub-panel to
 * open, and the button and ad callbacks wired in Start carry the player onward from there. When
 * the goal is met, gold is granted once or five times over, and SelectSkill advances
 * manager.currentStage, saves, and offers three buff cards or, on scene 11, the chapter summary.
 * When it is missed, a countdown coroutine offers an ad for extra time before falling through to
 * the jiesuan summary. The panel shares goldNum, EquipID and time between Show and the later
 * callbacks, so Show must run before them, and Start must have cached the child references first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* --------------------------------------------------------------
	挑战结束后的结算界面
------------------------------------------------------------------*/
public class ResultPanel : MonoBehaviour
{
    /// <summary>
    /// Shown when the stage prize is a hair; Show dresses it through bodyHair with the prize index.
    /// </summary>
    [SerializeField]
    public GameObject mote;

    /// <summary>
    /// Shown instead of mote when the stage prize is a ball, with one entry of ballModels switched
    /// on.
    /// </summary>
    [SerializeField]
    public GameObject moteBall;

    [SerializeField]
    public Hair bodyHair;

    /// <summary>
    /// Indexed by Prize - 2000, so the order must match manager.ballList.balls.
    /// </summary>
    [SerializeField]
    public GameObject[] ballModels;

    /// <summary>
    /// Filled one per ChapterBuffs entry in the scene 11 summary, so it needs at least as many
    /// entries as a chapter can hold buffs.
    /// </summary>
    [SerializeField]
    public BuffImage[] buffImages;

    /// <summary>
    /// Indexed in step with manager.gameStatus.VsList, which needs at least that many entries here.
    /// </summary>
    [SerializeField]
    public VsMiniPanel[] vsList;

    GameManager manager;

    GameObject jiangli;             // 奖励
    GameObject tongji;              // 本关统计
    GameObject jiangli1;            // 小奖励

    GameObject jiesuan;             // 结算
    
    GameObject skill;               // 新技能

    GameObject bushi;               // 补时

    GameObject jinduPrize;          // 进度条奖励弹框

    Text goalText;
    Text jinduText;
    Text goldText;
    Text gold5Text;
    Text bigNum;
    Text timeText;
    Text jiesuanText1;
    Text jiesuanText2;
    Text jiesuan1;
    Text jiesuan2;
    Text jiesuan3;
    Text prizeName;                 // 进度条获得奖励名称
    Image timeImage;
    /// <summary>
    /// Countdown value shared between Show, which sets it, and the Bushi coroutine, which counts it
    /// down.
    /// </summary>
    float time;
    Slider slider;                  // 进度条
    BuffCard buffCard1;
    BuffCard buffCard2;
    BuffCard buffCard3;
    /// <summary>
    /// Prize id saved by Show for the later PrizeButton1/PrizeButton2 handlers: below 1999 it maps
    /// to a hair index (minus 1000), below 2999 to a ball index (minus 2000).
    /// </summary>
    int EquipID;
    /// <summary>
    /// Gold amount fixed in Show and paid out later by Prize1 (once) or OnPrize5 (five times).
    /// </summary>
    int goldNum;
    /// <summary>
    /// The tongji child that Popup scales in.
    /// </summary>
    Transform root;
    // Use this for initialization
    void Start ()
    {
        
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();

        jiangli = transform.Find("jiangli").gameObject;
        tongji = transform.Find("tongji").gameObject;
        root = transform.Find("tongji").Find("Image");
        // The tongji button and the jiesuan Button2 both lead to Restart.
        tongji.transform.Find("Image").Find("Button").GetComponent<Button>().onClick.AddListener(Restart);

        jiangli1 = transform.Find("jiangli1").gameObject;

        /*-------------------------------------------
         * jiangli
         * //======================*/
        jiangli.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(Prize1);
        jiangli.transform.Find("Button").GetComponent<Button>().onClick.AddListener(Prize5);

        // Both reward panels share the same handlers, so goldNum must already hold the right
        // amount for whichever one Show opened.
        jiangli1.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(Prize1);
        jiangli1.transform.Find("Button").GetComponent<Button>().onClick.AddListener(Prize5);

        slider = jiangli.transform.Find("Slider").GetComponent<Slider>();

        jinduPrize = transform.Find("jinduPrize").gameObject;
        prizeName = jinduPrize.transform.Find("Text").GetComponent<Text>();
        jinduPrize.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(PrizeButton1);
        jinduPrize.transform.Find("Button2").GetComponent<Button>().onClick.AddListener(PrizeButton2);

        goalText = jiangli.transform.Find("goal").GetComponent<Text>();
        jinduText = jiangli.transform.Find("Text1").GetComponent<Text>();
        goldText = jiangli.transform.Find("Button1").Find("gold").GetComponent<Text>();
        gold5Text = jiangli.transform.Find("Button").Find("Text").GetComponent<Text>();


        /*	--------------------------------------------
         *  jiesuan
		 * //------------------------*/
        jiesuan = transform.Find("jiesuan").gameObject;
        // The prize models start hidden; Show turns on at most one of them.
        mote.SetActive(false);
        moteBall.SetActive(false);

        /*	--------------------------------------------
         *  skill
		 * //------------------------*/
        skill = transform.Find("skill").gameObject;
        skill.transform.Find("BuffCard1").GetComponent<Button>().onClick.AddListener(Buff1);
        skill.transform.Find("BuffCard2").GetComponent<Button>().onClick.AddListener(Buff2);
        skill.transform.Find("BuffCard3").GetComponent<Button>().onClick.AddListener(Buff3);
        buffCard1 = skill.transform.Find("BuffCard1").GetComponent<BuffCard>();
        buffCard2 = skill.transform.Find("BuffCard2").GetComponent<BuffCard>();
        buffCard3 = skill.transform.Find("BuffCard3").GetComponent<BuffCard>();
        

        /*	--------------------------------------------
         *  bushi
		 * //------------------------*/
        bushi = transform.Find("bushi").gameObject;
        bushi.transform.Find("Button").GetComponent<Button>().onClick.AddListener(BushiButton);
        bigNum = bushi.transform.Find("bigNum").GetComponent<Text>();
        timeText = bushi.transform.Find("Image").Find("Text").GetComponent<Text>();
        timeImage = bushi.transform.Find("Image").GetComponent<Image>();

        jiesuan.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(Play);
        jiesuan.transform.Find("Button2").GetComponent<Button>().onClick.AddListener(Restart);
        jiesuanText1 = jiesuan.transform.Find("Text1").GetComponent<Text>();
        jiesuanText2 = jiesuan.transform.Find("Text2").GetComponent<Text>();

        jiesuan1 = jiesuan.transform.Find("1").GetComponent<Text>();
        jiesuan2 = jiesuan.transform.Find("2").GetComponent<Text>();
        jiesuan3 = jiesuan.transform.Find("3").GetComponent<Text>();

        // The skill panel's extra button re-rolls the three cards through a rewarded ad.
        skill.transform.Find("Button").GetComponent<Button>().onClick.AddListener(ReselectBuff);
    }

    // 补充补时
    void BushiButton()
    {
        // Only a successful ad reaches OnFuhuo's resume logic; a false result leaves the panel as
        // it is.
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Fuhuo, OnFuhuo);
    }

    // buff三选一，观看广告可以重选
    private void ReselectBuff()
    {
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_ReselectBuff, OnReselectBuff);
    }
    /// <summary>
    /// Re-rolls the three cards after a successful ad, using the same scan as SelectSkill. By this
    /// time currentStage has already been moved to the next scene, so SceneID - 1 reads back the
    /// buff pool of the scene that was just cleared.
    /// </summary>
    void OnReselectBuff(bool bRes)
    {
        if (bRes)
        {
            // buff池子
            int[] buffPool = (int[])manager.GetStage(manager.currentStage.ChapterID, manager.currentStage.SceneID - 1).buffs.Clone();

            //construct Buff pool by rarity
            int[] rarityPool = new int[manager.buffs.buffList.Length];

            for (int i = 0; i < manager.buffs.buffList.Length; i++)
            {
                // Each buff starts with its BuffParam2 value as an allowance; an id is only
                // offered while its allowance stays above zero.
                rarityPool[i] = manager.buffs.buffList[i].BuffParam2;
            }

            //construct current buff map
            for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count - 1; i++)
            {
                // Each buff already taken this chapter uses up one of its rarity allowance
                // (BuffParam2). A buff whose count reaches zero or below is no longer offered. The
                // last entry is the placeholder for the cards being re-rolled, so it is not counted.
                // ChapterBuffs values must be valid indexes into buffList.
                rarityPool[(int)manager.gameStatus.ChapterBuffs[i]]--;
            }

            // Same selection as in SelectSkill: start at a random index and walk forward
            // cyclically until an id passes the checks. If no id qualifies, the card keeps the
            // buff it showed before.
            int id = (int)(Random.value * 100) % buffPool.Length;
            for (int i = 0; i < buffPool.Length; i++)
            {
                if (buffPool[id] > 0 && rarityPool[id] > 0)
                {
                    buffCard1.SetBuff((BuffType)id);
                    break;
                }

                id = (id + 1) % buffPool.Length;
            }
            id = (int)(Random.value * 200) % buffPool.Length;
            for (int i = 0; i < buffPool.Length; i++)
            {
                if (buffPool[id] > 0 && id != (int)buffCard1.type && rarityPool[id] > 0)
                {
                    buffCard2.SetBuff((BuffType)id);
                    break;
                }
                id = (id + 1) % buffPool.Length;
            }
            id = (int)(Random.value * 300) % buffPool.Length;
            for (int i = 0; i < buffPool.Length; i++)
            {
                if (buffPool[id] > 0 && id != (int)buffCard1.type && id != (int)buffCard2.type && rarityPool[id] > 0)
                {
                    buffCard3.SetBuff((BuffType)id);
                    break;
                }
                id = (id + 1) % buffPool.Length;
            }

            skill.SetActive(true);
        }
    }
    /// <summary>
    /// Shows or hides the panel. When shown, it takes one of three routes: goal met on a normal
    /// scene (progress bar and gold), goal met on scene 11 (jiangli1 with scaled gold), or goal
    /// missed (bushi countdown). It relies on the references cached in Start.
    /// </summary>
    public void Show(bool b)
    {
        gameObject.SetActive(b);
        // tongji is only reopened by Popup at the end of scene 11.
        tongji.SetActive(false);
        if (b)
        {
            // Reaching the goal exactly counts as success.
            if (manager.goalNumber >= manager.currentStage.Goal)
            {
                if (manager.currentStage.SceneID != 11)
                {
                    // Prize ids of 2000 and up are balls and anything lower is treated as a hair.
                    // For example, Prize 2003 turns on ballModels[3] and takes the name of
                    // balls[3], while Prize 1004 dresses hair 4.
                    if (manager.currentStage.Prize >= 2000)
                    {
                        moteBall.SetActive(true);
                        mote.SetActive(false);
                        for (int i = 0; i < ballModels.Length; i++)
                        {
                            if (i == manager.currentStage.Prize - 2000)
                            {
                                ballModels[i].SetActive(true);
                                prizeName.text = manager.ballList.balls[i].Name;
                            }
                            else
                            {
                                ballModels[i].SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        bodyHair.SetHair(manager.currentStage.Prize - 1000);
                        prizeName.text = manager.hairList.hairs[manager.currentStage.Prize - 1000].Name;
                        mote.SetActive(true);
                        moteBall.SetActive(false);
                    }
                    // The five-times button shows five times the stage reward, but the real payout
                    // comes from goldNum in Prize1/OnPrize5.
                    goldNum = manager.currentStage.RewardAmount;
                    gold5Text.text = (5 * manager.currentStage.RewardAmount).ToString();
                    goldText.text = manager.currentStage.RewardAmount.ToString();

                    goalText.text = manager.goalNumber.ToString();
                    //--------------------- 进度条动画 ---------------------------
                    float min = 0;      // 进度条最小值
                    // The bar starts where the previous scene's PrizeValue left it, so progress
                    // builds up across the chapter; scene 1 starts from 0.
                    if (manager.currentStage.SceneID > 1)
                    {
                        min = manager.GetStage(manager.currentStage.ChapterID, manager.currentStage.SceneID - 1).PrizeValue;
                    }
                    // Records this scene's result at index SceneID - 1, so VsList must have an
                    // entry for every scene; the scene 11 summary adds these up.
                    manager.gameStatus.VsList[manager.currentStage.SceneID - 1].SceneID = manager.currentStage.SceneID;
                    manager.gameStatus.VsList[manager.currentStage.SceneID - 1].Team = manager.currentStage.Team;
                    manager.gameStatus.VsList[manager.currentStage.SceneID - 1].Goal = manager.goalNumber;
                    manager.gameStatus.VsList[manager.currentStage.SceneID - 1].Kill = manager.killNumber;
                    float max = manager.currentStage.PrizeValue;
                    // Saved for PrizeButton1/PrizeButton2, which can fire only after Jindu opens
                    // jinduPrize.
                    EquipID = manager.currentStage.Prize;
                    jiesuan.SetActive(false);
                    jiangli.SetActive(true);
                    jiangli1.SetActive(false);
                    skill.SetActive(false);
                    bushi.SetActive(false);
                    jinduPrize.SetActive(false);
                    // Jindu hides the payout buttons and shows them again once the bar is done.
                    StartCoroutine(Jindu(min, max));
                }
                else
                {
                    // Gold grows with every such clear. For example, with JiangliCount 2 and
                    // goalNumber 10 the result is (2.75 + 1.0) × 10 = 37.5, truncated to 37. The
                    // counter is then raised, so the next clear pays more per goal.
                    goldNum = (int)((2.75 + 0.5 * manager.gameStatus.JiangliCount) * manager.goalNumber);
                    manager.gameStatus.JiangliCount++;
                    // jiangli1 labels are looked up on each call because Start only caches those
                    // of jiangli.
                    jiangli1.transform.Find("Button1").Find("gold").GetComponent<Text>().text = goldNum.ToString();
                    jiangli1.transform.Find("Text1").GetComponent<Text>().text = goldNum.ToString();
                    jiangli1.transform.Find("Button").Find("Text").GetComponent<Text>().text = (5 * goldNum).ToString();
                    goldText.text = manager.currentStage.RewardAmount.ToString();
                    jiangli1.transform.Find("goal").GetComponent<Text>().text = manager.goalNumber.ToString();
                    mote.SetActive(false);
                    moteBall.SetActive(false);
                    jiesuan.SetActive(false);
                    jiangli.SetActive(false);
                    jiangli1.SetActive(true);
                    skill.SetActive(false);
                    bushi.SetActive(false);
                    jinduPrize.SetActive(false);
                }
            }
            else
            {
                // 补时倒计时
                time = 3.999f;
                // Shows how many goals are still missing.
                bigNum.text = (manager.currentStage.Goal - manager.goalNumber).ToString();
                jiesuan.SetActive(false);
                jiangli.SetActive(false);
                skill.SetActive(false);
                bushi.SetActive(true);
                jinduPrize.SetActive(false);
                jiangli.SetActive(false);
                jiangli1.SetActive(false);
                // If the extra-time ad is not taken, the coroutine ends on the jiesuan panel.
                StartCoroutine(Bushi());
            }
        }
            
    }
    // Buff1
    void Buff1()
    {
        // SelectSkill has already moved currentStage to the next scene and added a placeholder
        // entry, so SceneID - 2 is the slot of the scene just cleared. For example, after clearing
        // scene 3 the stage is 4 and the slot is index 2. The same index holds in Buff2 and Buff3.
        manager.gameStatus.ChapterBuffs[manager.currentStage.SceneID - 2] = buffCard1.type;
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
        // Writes the choice into the progress and then restarts into the new currentStage.
        Restart();
    }
    // Buff2
    void Buff2()
    {
        manager.gameStatus.ChapterBuffs[manager.currentStage.SceneID - 2] = buffCard2.type;
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
        Restart();
    }
    // Buff3
    void Buff3()
    {
        manager.gameStatus.ChapterBuffs[manager.currentStage.SceneID - 2] = buffCard3.type;
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
        Restart();
    }
    
	// 奖励1倍
    void Prize1()
    {
        mote.SetActive(false);
        moteBall.SetActive(false);
        jiangli.SetActive(false);
        // Pays goldNum once with no ad, then moves on to the next stage.
        manager.AddGold(goldNum);
        SelectSkill();
    }
	// 奖励5倍
    void Prize5()
    {
        // 看广告
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Jiesuan5, OnPrize5);
    }

    /// <summary>
    /// Called from the ad service with the ad result; nothing is paid unless bRes is true.
    /// </summary>
    public void OnPrize5(bool bRes)
    {
        if (bRes)
        {
            manager.AddGold(goldNum * 5);
            moteBall.SetActive(false);
            mote.SetActive(false);
            jiangli.SetActive(false);
            SelectSkill();
        }
    }

    /// <summary>
    /// Moves past the cleared scene. It unfreezes the player, clears the field, picks the next
    /// stage (next scene, else scene 1 of the next chapter, else chapter 1 scene 1) and resets the
    /// per-scene buffs. On normal scenes it then deals three buff cards; on scene 11 it shows the
    /// chapter summary. Both routes save progress at the end.
    /// </summary>
    void SelectSkill()
    {
        manager.player.playerProperty.freeze = false;
        manager.CleanField();
        // 不是最后一关
        if (manager.currentStage.SceneID != 11)
        {
            StageInfo stageInfo = manager.GetStage(manager.currentStage.ChapterID, manager.currentStage.SceneID + 1);
            if (stageInfo == null)
            {
                // Crossing into a new chapter also clears ChapterBuffs, so the buffs built up in
                // the old chapter are dropped.
                stageInfo = manager.GetStage(manager.currentStage.ChapterID + 1, 1);
                if(stageInfo == null)           // 没有下一个副本退回1
                {
                    stageInfo = manager.GetStage(1, 1);
                }
                manager.carriedBuffs = new int[manager.buffs.buffList.Length];
                manager.sceneBuffs.Clear();
                manager.gameStatus.ChapterBuffs.Clear();    // 清空当前副本的技能
            }
            else
            {
                manager.sceneBuffs.Clear();                 // 清空技能
                manager.carriedBuffs = new int[manager.buffs.buffList.Length];
            }
            // Counted on both routes, once for each cleared scene.
            manager.gameStatus.PassScenePerDay++;
            //===============通过三选一的方式选择技能================
            // buff池子
            int[] buffPool = (int[])manager.currentStage.buffs.Clone();
            manager.currentStage = stageInfo;


            //construct Buff pool by rarity
            int[] rarityPool = new int[manager.buffs.buffList.Length];

            for (int i = 0; i < manager.buffs.buffList.Length; i++)
            {
                rarityPool[i] = manager.buffs.buffList[i].BuffParam2;
            }

            //construct current buff map
            for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
            {
                rarityPool[(int)manager.gameStatus.ChapterBuffs[i]]--;
            }

            // Starting points come from different multiples of Random.value, so the three scans
            // usually begin at different places. For example, with 8 pool entries and Random.value
            // 0.37 the first scan checks 5, 6, 7, 0, 1 and so on. Cards 2 and 3 also skip the
            // types already shown.
            int id = (int)(Random.value * 100) % buffPool.Length;
            for(int i=0;i< buffPool.Length;i++)
            {
                if(buffPool[id] > 0 && rarityPool[id] > 0)
                {
                    buffCard1.SetBuff((BuffType)id);
                    break;
                }
                
                id = (id + 1) % buffPool.Length;
            }
            id = (int)(Random.value * 200) % buffPool.Length;
            for (int i = 0; i < buffPool.Length; i++)
            {
                if (buffPool[id] > 0 && id != (int)buffCard1.type && rarityPool[id] > 0)
                {
                    buffCard2.SetBuff((BuffType)id);
                    break;
                }
                id = (id + 1) % buffPool.Length;
            }
            id = (int)(Random.value * 300) % buffPool.Length;
            for (int i = 0; i < buffPool.Length; i++)
            {
                if (buffPool[id] > 0 && id != (int)buffCard1.type && id != (int)buffCard2.type && rarityPool[id] > 0)
                {
                    buffCard3.SetBuff((BuffType)id);
                    break;
                }
                id = (id + 1) % buffPool.Length;
            }
            // Placeholder entry holding card 1; Buff1/Buff2/Buff3 overwrite it with the actual
            // choice at SceneID - 2.
            manager.gameStatus.ChapterBuffs.Add(buffCard1.type);

            skill.SetActive(true);
        }
        else            // 是最后一关
        {
            jiangli1.SetActive(false);
            manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
            manager.gameStatus.SceneID = manager.currentStage.SceneID;

            for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
            {
                // Shows the buffs of the finished chapter before the list is cleared below.
                buffImages[i].SetBuff(manager.gameStatus.ChapterBuffs[i], 0);
            }
            manager.gameStatus.ChapterBuffs.Clear();
            int goal = 0;
            int kill = 0;
            // Adds up goals and kills over every scene result and fills one vs row for each.
            for(int i=0;i < manager.gameStatus.VsList.Length; i++)
            {
                goal = goal + manager.gameStatus.VsList[i].Goal;
                kill = kill + manager.gameStatus.VsList[i].Kill;
                vsList[i].SetVs(i);
            }
            tongji.transform.Find("Image").Find("Text").GetComponent<Text>().text = kill.ToString();
            tongji.transform.Find("Image").Find("Text1").GetComponent<Text>().text = goal.ToString();
            // Random.Range with ints excludes the upper bound, so level runs from 85 to 98. 96–98
            // shows Image3 and Image4, 91–95 shows Image2, and 85–90 shows Image1.
            int level = Random.Range(85, 99);
            if(level > 95)
            {
                tongji.transform.Find("Image").Find("Image1").gameObject.SetActive(false);
                tongji.transform.Find("Image").Find("Image2").gameObject.SetActive(false);
                tongji.transform.Find("Image").Find("Image3").gameObject.SetActive(true);
                tongji.transform.Find("Image").Find("Image4").gameObject.SetActive(true);
            }
            else if(level > 90)
            {
                tongji.transform.Find("Image").Find("Image1").gameObject.SetActive(false);
                tongji.transform.Find("Image").Find("Image2").gameObject.SetActive(true);
                tongji.transform.Find("Image").Find("Image3").gameObject.SetActive(false);
                tongji.transform.Find("Image").Find("Image4").gameObject.SetActive(false);
            }
            else
            {
                tongji.transform.Find("Image").Find("Image1").gameObject.SetActive(true);
                tongji.transform.Find("Image").Find("Image2").gameObject.SetActive(false);
                tongji.transform.Find("Image").Find("Image3").gameObject.SetActive(false);
                tongji.transform.Find("Image").Find("Image4").gameObject.SetActive(false);
            }
            tongji.transform.Find("Image").Find("Text2").GetComponent<Text>().text=level.ToString()+"%";

            StartCoroutine(Popup());
            

            // Same next-stage choice and buff reset as the normal route. currentStage is replaced
            // only after the summary has read its IDs.
            StageInfo stageInfo = manager.GetStage(manager.currentStage.ChapterID, manager.currentStage.SceneID + 1);
            if (stageInfo == null)
            {
                stageInfo = manager.GetStage(manager.currentStage.ChapterID + 1, 1);
                if(stageInfo == null)           // 没有下一个副本退回1
                {
                    stageInfo = manager.GetStage(1, 1);
                }
                manager.carriedBuffs = new int[manager.buffs.buffList.Length];
                manager.sceneBuffs.Clear();
                manager.gameStatus.ChapterBuffs.Clear();    // 清空当前副本的技能
            }
            else
            {
                manager.sceneBuffs.Clear();                 // 清空技能
                manager.carriedBuffs = new int[manager.buffs.buffList.Length];
            }
            manager.gameStatus.PassScenePerDay++;
            manager.currentStage = stageInfo;
        }
        // Progress points at the new currentStage before saving, so a reload resumes at the next
        // scene.
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
		manager.SaveGame();
    }
    

    // 进度条奖励按钮1
    void PrizeButton1()
    {
        // PrizeButton1 goes through an ad and marks the item 2; PrizeButton2 skips the ad and
        // marks it 1.
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Jindu, OnPrizeButton1);
    }

    void OnPrizeButton1(bool bRes)
    {
        if (bRes)
        {
            // Ids of 1999 and above that are below 2999 map to balls; ids of 2999 and up change
            // nothing but still close the popup.
            if (EquipID < 1999)
            {
                manager.gameStatus.Hairs[EquipID - 1000] = 2;
                manager.SetTip("恭喜获得【 " + manager.hairList.hairs[EquipID - 1000].Name + "】");
            }
            else if (EquipID < 2999)
            {
                manager.gameStatus.Balls[EquipID - 2000] = 2;
                manager.SetTip("恭喜获得【 " + manager.ballList.balls[EquipID - 2000].Name + "】");
            }
            jinduPrize.SetActive(false);
            jiangli.SetActive(true);
        }
    }
    // 进度条获得道具
    void PrizeButton2()
    {
        jinduPrize.SetActive(false);
        jiangli.SetActive(true);
        if (EquipID < 1999)
        {
            manager.gameStatus.Hairs[EquipID - 1000] = 1;
        }
        else if (EquipID < 2999)
        {
            manager.gameStatus.Balls[EquipID - 2000] = 1;
        }
    }
    // 再次进入本场景
    void Restart()
    {
        // The camera trigger fires before the manager restarts the scene.
        manager.camAnimator.SetTrigger("Over");
        manager.Restart();
    }
    /// 点击结算面板再次挑战
    void Play()
    {
        // A fresh attempt gets 90 seconds, while the extra-time ad in OnFuhuo grants 30.
        manager.time = 90f;
        manager.Play();
    }

    /// <summary>
    /// Extra-time countdown: time falls 0.01 every 0.015 s or more, so from 3.999 it takes 300
    /// steps (at least 4.5 s) to drop below 1. The text shows 3, 2, 1 and the fill goes from about
    /// 1 to 0. If OnFuhuo does not hide the panel first, the loop then builds the jiesuan summary.
    /// </summary>
    IEnumerator Bushi()
    {
        while (time >= 1)
        {
            timeText.text = ((int)time).ToString();
            // (time - 1) / 3 maps the 1–4 range onto a 0–1 fill.
            timeImage.fillAmount = (time - 1) / 3;

            yield return new WaitForSeconds(0.015f);
            time = time - 0.01f;
        }
        manager.carriedBuffs = new int[manager.buffs.buffList.Length];
        manager.sceneBuffs.Clear();


        Transform row2 = jiesuan.transform.Find("Buff").Find("2");
        Transform row1 = jiesuan.transform.Find("Buff").Find("1");
        // Destroy takes effect only at the end of the frame, so the child count stays stable while
        // the old icons are removed.
        for(int i = 0; i < row1.childCount; i++)
        {
            Destroy(row1.GetChild(i).gameObject);
        }
        
        for (int i = 0; i < row2.childCount; i++)
        {
            Destroy(row2.GetChild(i).gameObject);
        }
        row2.gameObject.SetActive(false);

        for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
        {
            GameObject temp = Instantiate(Resources.Load<GameObject>("BuffImage"));
            temp.GetComponent<BuffImage>().SetBuff(manager.gameStatus.ChapterBuffs[i], 0);
            // The first five buff icons go in row 1 and the rest in row 2, which is shown only
            // when there are more than five.
            if (i < 5)
            {
                temp.transform.parent = row1;
            }
            else
            {
                row2.gameObject.SetActive(true);
                temp.transform.parent = row2;
            }
            temp.transform.localPosition = temp.transform.localScale = new Vector3(1, 1, 1);
            temp.transform.localRotation = Quaternion.Euler(new Vector3(1, 1, 1));
        }
        
        jiesuan.SetActive(true);
        jiesuanText1.text = manager.goalNumber.ToString();
        jiesuanText2.text = "/" + manager.currentStage.Goal.ToString();

        // Shows the three upgrade levels stored in gameStatus.
        jiesuan1.text = manager.gameStatus.ShootSpeedUpLevel.ToString();
        jiesuan2.text = manager.gameStatus.MoveSpeedUpLevel.ToString();
        jiesuan3.text = manager.gameStatus.UniqueSkillLevel.ToString();

        jiangli.SetActive(false);
        skill.SetActive(false);
        bushi.SetActive(false);
        manager.CleanField();
        manager.player.playerProperty.freeze = false;
        yield return null;
    }

    /// <summary>
    /// 奖励进度条动画，从min增长到max
    /// </summary>
    IEnumerator Jindu(float min, float max)
    {
        // A bar that would not move (for example, the first scene of a new range) starts again
        // from 0.
        if (max <= min)
            min = 0;
        jiangli.transform.Find("Button1").gameObject.SetActive(false);
        jiangli.transform.Find("Button").gameObject.SetActive(false);
        slider.value = min;
        yield return new WaitForSecondsRealtime(0.1f);
        while (slider.value < max)
        {
            jinduText.text = ((int)(slider.value * 100)).ToString() + "%";
            slider.value += 0.05f;
            yield return new WaitForSecondsRealtime(0.02f);
        }
        // A full bar opens jinduPrize in place of jiangli, and the prize handlers switch back.
        if (max >= 1)
        {
            jinduPrize.SetActive(true);
            jiangli.SetActive(false);
        }
        // The label is set to max here because the loop writes the text before each step, so it
        // never shows the last value.
        jinduText.text = ((int)(max * 100)).ToString() + "%";
        jiangli.transform.Find("Button").gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(3f);
        jiangli.transform.Find("Button1").gameObject.SetActive(true);
        yield return null;
    }
    /// <summary>
    /// The extra-time ad's callback: on success it grants 30 seconds, hides this panel, unfreezes
    /// the game and player, and brings the play panel back.
    /// </summary>
    void OnFuhuo(bool bRes)
    {
        if (bRes)
        {
            manager.time = 30f;
            gameObject.SetActive(false);
            manager.freeze = false;
            manager.player.playerProperty.freeze = false;
            manager.playPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Scales the tongji image from 0 to 0.9 in tenths every 0.02 s, then snaps it to full size.
    /// </summary>
    IEnumerator Popup()
    {
        tongji.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            root.localScale = new Vector3(1, 1, 1) * i / 10;
            yield return new WaitForSeconds(0.02f);
        }
        root.localScale = new Vector3(1, 1, 1);
        
        yield return null;
    }
}
