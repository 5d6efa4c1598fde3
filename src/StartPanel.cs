/*
 * Runs the pre-match menu. Start caches the manager, the stage board widgets and the sibling
 * panels under Canvas, and links each button to the panel it opens. Show resets the player and
 * closes every sub-panel, then fills the board with the stage name, opponent, progress slider, ten
 * stage stars and both flags. On first login it starts the match at once. Show relies on Start
 * having run, and Update writes the gold count every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour
{
    /// <summary>
    /// Show reads indices 0–9, so at least ten images are needed.
    /// </summary>
    public Image[] scenes;
    /// <summary>
    /// Index 0 marks a passed scene and index 1 marks the current one.
    /// </summary>
    public Sprite[] star;
    private Text stageName, opponentTeam, playerTeam, jinbi;
    private GameManager manager;
    private Image flag2, flag1;
    private Slider slider;
    private FreeGoldPanel freeGoldPanel;
    private TaskPanel taskPanel;
    private ConfigPanel configPanel;
    private JingXiPanel jingXiPanel;
    private EquipPanel equipPanel;
    private ShirtPanel shirtPanel;
    private BlindBoxPanel blindBoxPanel;
    private Transform upLevel;
    private GoldPanel tip;
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.Find("StartButton").GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
        transform.Find("SelectBuff").GetComponent<Button>().onClick.AddListener(SelectBuff);
        upLevel = transform.Find("UpImage");
        transform.Find("FreeGoldButton").GetComponent<Button>().onClick.AddListener(FreeGold);
        transform.Find("Task").GetComponent<Button>().onClick.AddListener(Task);
        transform.Find("Config").GetComponent<Button>().onClick.AddListener(Config);
        transform.Find("Equip").GetComponent<Button>().onClick.AddListener(Equip);
        transform.Find("Shirt").GetComponent<Button>().onClick.AddListener(Shirt);
        transform.Find("Image").GetComponent<Button>().onClick.AddListener(Unique);
        transform.Find("BlindBox").GetComponent<Button>().onClick.AddListener(BlindBox);
        taskPanel = GameObject.Find("Canvas").transform.Find("TaskPanel").GetComponent<TaskPanel>();
        configPanel = GameObject.Find("Canvas").transform.Find("ConfigPanel").GetComponent<ConfigPanel>();
        jingXiPanel = GameObject.Find("Canvas").transform.Find("JingXiPanel").GetComponent<JingXiPanel>();
        equipPanel = GameObject.Find("Canvas").transform.Find("EquipPanel").GetComponent<EquipPanel>();
        shirtPanel = GameObject.Find("Canvas").transform.Find("ShirtPanel").GetComponent<ShirtPanel>();
        blindBoxPanel = GameObject.Find("Canvas").transform.Find("BlindBoxPanel").GetComponent<BlindBoxPanel>();
        jinbi = transform.Find("jinbi").Find("Text").GetComponent<Text>();
        stageName = transform.Find("board").Find("Text").GetComponent<Text>();
        opponentTeam = transform.Find("board").Find("Text2").GetComponent<Text>();
        playerTeam = transform.Find("board").Find("Text1").GetComponent<Text>();
        flag2 = transform.Find("board").Find("flag2").GetComponent<Image>();
        flag1 = transform.Find("board").Find("flag1").GetComponent<Image>();
        slider = transform.Find("board").Find("Slider").GetComponent<Slider>();
        freeGoldPanel = GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>();

        // The shared tip object under Canvas named "Text" stays hidden until a tip is shown.
        tip = GameObject.Find("Canvas").transform.Find("Text").GetComponent<GoldPanel>();
        tip.gameObject.SetActive(false);
    }
    void Unique()
    {
        // The "Image" button only shows a fixed tip.
        tip.Show("敬请期待！");
    }
    public void Tips(string s)
    {
        tip.Show(s);
    }

    void Task()
    {
        taskPanel.Show();
    }
    void Config()
    {
        configPanel.Show();
    }
    void Equip()
    {
        equipPanel.Show();
    }
    void Shirt()
    {
        shirtPanel.Show();
    }
    void FreeGold()
    {
        freeGoldPanel.Show();
    }
    void BlindBox()
    {
        blindBoxPanel.Show(1);
    }
    public void Show()
    {
        //进入场景重置玩家单位
        manager.player.ResetPlayer();
        //面板复位
        taskPanel.Close();
        configPanel.Close();
        jingXiPanel.Close();
        equipPanel.Close();
        shirtPanel.Close();
        blindBoxPanel.Close();
        freeGoldPanel.Close();
        //玩家默认正面
        manager.player.transform.rotation = Quaternion.Euler(0, 180, 0);
        gameObject.SetActive(true);
        stageName.text = manager.currentStage.StageName;
        opponentTeam.text = manager.currentStage.Team;
        // Ten scenes fill the slider in steps of 0.1: SceneID 1 gives 0, SceneID 5 gives 0.4 and
        // SceneID 10 gives 0.9.
        slider.value = (manager.currentStage.SceneID - 1) * 0.1f;
        //加载星级
        for (int i = 0; i < 10; i++)
        {
            if (i < manager.currentStage.SceneID - 1)
            {
                scenes[i].enabled = true;
                scenes[i].sprite = star[0];
            }
            else if (i == manager.currentStage.SceneID - 1)
            {
                scenes[i].enabled = true;
                scenes[i].sprite = star[1];
            }
            else
            {
                scenes[i].enabled = false;
            }
        }
        //加载敌人国旗
        for (int i = 0; i < manager.allTeamNames.Length; i++)
        {
            if (manager.allTeamNames[i] == manager.currentStage.Team)
            {
                flag2.sprite = manager.allTeamFlags[i];
                break;
            }
        }
        UpdatePlayerTeam();
        //刚上线自动开始游戏
        if (manager.firstOnLine)
        {
            // The match starts first and the flag is cleared afterwards, so this runs only on the
            // first Show.
            OnStartButtonClick();
            manager.firstOnLine = false;
        }
        if (manager.currentStage.JingXi >= 1000)
        {
            jingXiPanel.Show(manager.currentStage.JingXi);
        }
    }
    /// <summary>
    /// Public so other code can refresh the player side after a team change. If the team name
    /// matches nothing, both the flag and the text stay as they were.
    /// </summary>
    public void UpdatePlayerTeam()
    {
        for (int i = 0; i < manager.allTeamNames.Length; i++)
        {
            if (manager.allTeamNames[i] == manager.player.roleInfo.Team)
            {
                flag1.sprite = manager.allTeamFlags[i];
                playerTeam.text = manager.player.roleInfo.Team;
                return;
            }
        }
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    private void Update()
    {
        jinbi.text = manager.gameStatus.Gold.ToString();
    }
    private void SelectBuff()
    {
        manager.buffListPanel.Show();
    }
    void OnStartButtonClick()
    {
        // The match clock is set to 90 before Play.
        manager.time = 90;
        manager.Play();
    }
}
