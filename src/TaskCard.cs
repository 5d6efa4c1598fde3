/*
 * Shows one task row: its title, reward, progress bar, and claim buttons or done mark. Init caches
 * the children once. SetTask binds a Task and reports whether its reward can be claimed now, and
 * Update then recomputes progress from GameStatus counters every frame. GetPrize pays RewardAmount
 * and the ad path pays five times that. Both mark the task as claimed and, on Tab 2, move the card
 * to the task whose OpenCondition is the claimed ID, marking that task unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskCard : MonoBehaviour
{
    private GameManager manager;
    [SerializeField]
    public Sprite jindutiao;
    private Image fill;
    public int mode = 1;
    /// <summary>
    /// SetTask must run before the first Update, since UpdateData reads this without a null check.
    /// </summary>
    private Task task;
    private Text textAim, textGoldNum, textTitle;
    private GameObject image1, image2, btn1, btn2;
    private Slider slider;
    void Start()
    {
        Init();
    }

    void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            // This image gets the jindutiao sprite for Tab 2 tasks.
            fill = transform.Find("Slider").Find("Background").Find("Fill Area").Find("Fill").Find("Image").GetComponent<Image>();
            slider = transform.Find("Slider").GetComponent<Slider>();
            btn1 = transform.Find("Button").gameObject; btn2 = transform.Find("Button1").gameObject;
            btn1.GetComponent<Button>().onClick.AddListener(Advertising);
            btn2.GetComponent<Button>().onClick.AddListener(GetPrize);
            textAim = transform.Find("Text").GetComponent<Text>();
            textGoldNum = transform.Find("GoldNum").GetComponent<Text>();
            textTitle = transform.Find("Title").GetComponent<Text>();
            image1 = transform.Find("Image1").gameObject; image2 = transform.Find("Image2").gameObject;
            // Everything stays hidden until UpdateData picks the state.
            image1.SetActive(false);
            image2.SetActive(false);
            btn1.SetActive(false); btn2.SetActive(false);
        }
    }
    void Advertising()
    {
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Renwufanbei, OnAdRes);
    }
    /// <summary>
    /// A watched ad pays five times the reward, so RewardAmount 20 gives 100 gold. A failed ad only
    /// shows the manager's tip.
    /// </summary>
    void OnAdRes(bool bRes)
    {
        if (bRes)
        {
            manager.AddGold(task.RewardAmount * 5);
            manager.gameStatus.Tasks[task.ID - 1] = 2;
            // Tab 2 tasks form a chain. The first task whose OpenCondition equals the claimed ID
            // replaces it on this card and is marked 1. If none exists, the card keeps the claimed
            // task and shows it as done.
            if (task.Tab == 2)
            {
                foreach (Task t in manager.taskList.tasks)
                {
                    if (t.OpenCondition == task.ID)
                    {
                        task = t;
                        manager.gameStatus.Tasks[task.ID - 1] = 1;
                        break;
                    }
                }
            }
            // Saves after gold and task states change.
            manager.SaveGame();
            Close();
        }
        else
        {
            manager.SetTip(true);
        }
    }
    void GetPrize()
    {
        manager.AddGold(task.RewardAmount);
        manager.gameStatus.Tasks[task.ID - 1] = 2;
        if (task.Tab == 2)
        {
            foreach (Task t in manager.taskList.tasks)
            {
                if (t.OpenCondition == task.ID)
                {
                    task = t;
                    manager.gameStatus.Tasks[task.ID - 1] = 1;
                    break;
                }
            }
        }
        Close();
    }

    void Close()
    {
    }
    // Update is called once per frame
    void Update()
    {
        UpdateData();
    }
    /// <summary>
    /// Picks the counter named by Tab and Type. Tab 2 uses totals: chapters passed are ChapterID -
    /// 1, and types 7–9 count owned items, meaning entries above 1. Other tabs use per-day
    /// counters. A Type with no branch leaves value at 0.
    /// </summary>
    bool UpdateData()
    {
        bool isget = false;
        textTitle.text = task.Desc;
        textGoldNum.text = task.RewardAmount.ToString();
        int value = 0;
        if (task.Tab == 2)
        {
            fill.sprite = jindutiao;
            if (task.Type == 5)
            {
                value = manager.gameStatus.GoalNumTotal;
            }
            else if (task.Type == 6)
            {
                value = manager.gameStatus.ChapterID - 1;
            }
            else if (task.Type == 7)
            {
                for (int i = 0; i < manager.gameStatus.Shirts.Count; i++)
                {
                    if (manager.gameStatus.Shirts[i] > 1)
                    {
                        value++;
                    }
                }
            }
            else if (task.Type == 8)
            {
                for (int i = 0; i < manager.gameStatus.Hairs.Count; i++)
                {
                    if (manager.gameStatus.Hairs[i] > 1)
                    {
                        value++;
                    }
                }
            }
            else if (task.Type == 9)
            {
                for (int i = 0; i < manager.gameStatus.Balls.Count; i++)
                {
                    if (manager.gameStatus.Balls[i] > 1)
                    {
                        value++;
                    }
                }
            }
            else if (task.Type == 10)
            {
                value = manager.gameStatus.KillTotal;
            }
            else if (task.Type == 11)
            {
                value = manager.gameStatus.UsedGoldTotal;
            }
        }
        else
        {
            if (task.Type == 1)
            {
                value = manager.gameStatus.PassScenePerDay;
            }
            else if (task.Type == 2)
            {
                value = manager.gameStatus.UpNumPerDay;
            }
            else if (task.Type == 3)
            {
                value = manager.gameStatus.OpenBoxPerDay;
            }
            else if (task.Type == 4)
            {
                value = manager.gameStatus.VideoNumPerDay;
            }
            else if (task.Type == 5)
            {
                value = manager.gameStatus.GoalNumPerDay;
            }
        }
        // Below the Aim the row shows in progress. At or above the Aim it shows the done mark if
        // the state is 2, or else both claim buttons, and returns true.
        if (value < task.Aim)
        {
            image1.SetActive(true);
            image2.SetActive(false);
            btn1.SetActive(false); btn2.SetActive(false);
        }
        else
        {
            if (manager.gameStatus.Tasks[task.ID - 1] == 2)
            {
                image1.SetActive(false);
                image2.SetActive(true);
                btn1.SetActive(false); btn2.SetActive(false);
            }
            else
            {
                image1.SetActive(false);
                image2.SetActive(false);
                btn1.SetActive(true); btn2.SetActive(true);
                isget = true;
            }
            // Progress is capped at the Aim. With Aim 10 a value of 14 shows "10/10" and a full
            // bar, while a value of 3 shows "3/10" and 0.3.
            value = task.Aim;
        }
        slider.value = value * 1f / task.Aim;
        textAim.text = value.ToString() + "/" + task.Aim.ToString();
        return isget;
    }
    public bool SetTask(Task t)
    {
        // Init runs here because SetTask may come before this card's Start.
        Init();
        task = t;
        return UpdateData();
    }
}
