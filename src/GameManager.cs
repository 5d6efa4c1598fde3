/*
 * Runs one scene of a ball-kicking game. Awake parses the JSON tables from Resources and reads or
 * creates the save file; Start then finds the scene objects and panels by name and returns to the
 * start screen. Play spawns the player's side and the opposing team of currentStage and runs an
 * intro coroutine, Over freezes play and shows the results, and CleanField destroys the children
 * of the ball, opponent, effect and buff-canvas roots. Each frame, Update counts FPS, resets the
 * daily counters in a short window, and asks the helper to serve when no ball remains during play.
 * gameStatus is the shared persistent state, and SaveGame writes it to GameStatus.json.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Text;

public class GameManager : MonoBehaviour {
    //生成的摄像机
    public Camera cam;
    [HideInInspector]
    public Role player;
    [HideInInspector]
    public float playerShootBias = 0;
    [HideInInspector]
    public bool freeze = false;

    [HideInInspector]
    public Goal goal;
    [HideInInspector]
    public Animator camAnimator;
    [HideInInspector]
    public GameObject tempObject;//子弹效果

    [HideInInspector]
    public GameObject buffCanvas;//选择界面
    [HideInInspector]
    public Text text;

    //所有队伍数据
    [HideInInspector]
    public List<Role> playerTeammates = new List<Role>();//玩家队伍
    [HideInInspector]
    public StageInfo currentStage = null;//当前的关卡
    [HideInInspector]
    public StageInfo preStage = null;
    [HideInInspector]
    public int goalNumber = 0;//每局进球数
    [HideInInspector]
    public int killNumber = 0;//每局踢中球员数量

    /// <summary>
    /// Holds one slot per entry of buffs.buffList and is sized in Awake once that table is parsed.
    /// </summary>
    [HideInInspector]
    public int[] carriedBuffs;//玩家拥有的Buff
    [HideInInspector]
    public List<BuffType> sceneBuffs;//关卡Buff，选择界面

    [HideInInspector]
    public Buffs buffs;//所有Buff

    [HideInInspector]
    public GameStatus gameStatus;//游戏状态，保存数据

    [HideInInspector]
    public PlayPanel playPanel;//游戏中界面
    [HideInInspector]
    public GrowthList growthList;

    [HideInInspector]
    public TaskList taskList;
    [HideInInspector]
    public BallList ballList;
    [HideInInspector]
    public HairList hairList;
    [HideInInspector]
    public ShirtList shirtList;
    [HideInInspector]
    public BuffList buffListPanel;

    [SerializeField]
    public string[] allTeamNames;//所有队伍名字
    [SerializeField]
    public Sprite[] allTeamFlags;//队伍国旗
    [SerializeField]
    public Texture2D[] allBuffText;//Buff说明文字

    [HideInInspector]
    public float time = 90;

    [HideInInspector]
    public float shirtSpeed = 0;
    [HideInInspector]
    public float shirtStrength = 0;
    [HideInInspector]
    public int[] shirtCount;

    [HideInInspector]
    public bool firstOnLine;
    OfflinePrizePanel offlinePrizePanel;//离线奖励
    float Power;

    [HideInInspector]
    public StartPanel startPanel;//开始界面
    ResultPanel resultPanel;//结算界面
    /// <summary>
    /// Length in seconds of the window that GetFPS averages over before it refreshes the debug
    /// text.
    /// </summary>
    float fpsInterval = 1.5f;

    GameObject balls;//生成球树节点
    Helper helper;
    RoleInfoList roles;//所有角色数据
    GameObject opponents;
    Stages stages;
    bool init = false;

    GoldPanel goldPanel;

    [HideInInspector]
    public VsPanel vsPanel;
    [SerializeField]
    public GameObject canvas;


    /// <summary>
    /// Counts every ball CreateBall makes; each new ball is named with the running value, so names
    /// run 1, 2, 3 and never repeat within a session.
    /// </summary>
    private int ballCount = 0;
    //设定这个变量是为了定义累加时间
    private float passedTime = 0.0f;  //自定义变量
    private int frameCount;//帧计数器
    private float realtimeFPS;//每帧计算出的值
    void Start()
    {

        tempObject = GameObject.Find("Buffs");
        buffCanvas = GameObject.Find("BuffCanvas");

        goldPanel = GameObject.Find("Canvas").transform.Find("GoldPanel").GetComponent<GoldPanel>();

        vsPanel = GameObject.Find("Canvas").transform.Find("VsPanel").GetComponent<VsPanel>();
        vsPanel.gameObject.SetActive(false);

        goal = GameObject.Find("Goal").GetComponent<Goal>();

        opponents = GameObject.Find("Opponents");

        startPanel = GameObject.Find("StartPanel").GetComponent<StartPanel>();

        resultPanel = GameObject.Find("ResultPanel").GetComponent<ResultPanel>();

        playPanel = GameObject.Find("PlayPanel").GetComponent<PlayPanel>();

        buffListPanel = GameObject.Find("BuffListPanel").GetComponent<BuffList>();

        balls = GameObject.Find("Balls");

        helper = GameObject.Find("Helper").GetComponent<Helper>();

        player = GameObject.Find("Player").GetComponent<Role>();
        // roles is parsed in Awake, which Unity runs before Start, so the player's role data is
        // ready here.
        player.Init(roles.player, RoleType.Player);

        camAnimator = cam.GetComponent<Animator>();
        // Has to come after every lookup above, because Restart uses buffListPanel, startPanel,
        // playPanel and resultPanel.
        Restart();

        init = true;
        ADSManager.Instance.SetGameManager(this);

    }
    private void Awake() {
        
        
        #region 聚合SDK
        AppLogManager.Instance.Init();
        ADSManager.Instance.Init();
        #endregion
        AppLogManager.Instance.BILogin();


        shirtSpeed = 0;
        shirtStrength = 0;
        // Each table is a JSON TextAsset under Resources; if an asset is missing, Resources.Load
        // returns null and the .text access throws, which stops Awake.
        taskList = JsonUtility.FromJson<TaskList>(Resources.Load<TextAsset>("Task").text);
        roles = JsonUtility.FromJson<RoleInfoList>(Resources.Load<TextAsset>("Roles").text);
        buffs = JsonUtility.FromJson<Buffs>(Resources.Load<TextAsset>("Buffs").text);
        growthList = JsonUtility.FromJson<GrowthList>(Resources.Load<TextAsset>("Growth").text);
        ballList = JsonUtility.FromJson<BallList>(Resources.Load<TextAsset>("Ball").text);
        hairList = JsonUtility.FromJson<HairList>(Resources.Load<TextAsset>("Hair").text);
        shirtList = JsonUtility.FromJson<ShirtList>(Resources.Load<TextAsset>("Shirt").text);
        // Indices line up with buffs.buffList, so this has to follow the Buffs parse.
        carriedBuffs = new int[buffs.buffList.Length];
        sceneBuffs = new List<BuffType>();
        stages = JsonUtility.FromJson<Stages>(Resources.Load<TextAsset>("Stage").text);



        preStage = currentStage;
        time = 90;
        // Vertical field of view scales with the aspect ratio: a 1080x1920 portrait screen gives
        // 30 * 1920 / 1080, about 53.3 degrees, so taller screens see more vertically.
        cam.fieldOfView = (30.0f / Screen.width) * Screen.height;

        // Fills gameStatus and currentStage before the offline prize panel is shown below.
        LoadGame();

        offlinePrizePanel = GameObject.Find("Canvas").transform.Find("OfflinePrizePanel").GetComponent<OfflinePrizePanel>();
        offlinePrizePanel.Show();

        // Pixels hidden above the safe area: with height 2436 and safeArea.yMax 2342 this is 94,
        // so the canvas top edge moves 94 pixels down.
        int safeOffset = (int)(Screen.height - Screen.safeArea.yMax);
        canvas.GetComponent<RectTransform>().offsetMax = new Vector2(0, -safeOffset);
    }
    //加载自动选择球队
    public void UpdatePlayerTeam() {
        startPanel.UpdatePlayerTeam();
    }
    /// <summary>
    /// Saves when the app goes to the background; resuming does nothing here.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if(pause) {
            SaveGame();
        }
    }
    //添加金币
    public void AddGold(int value) {
        // A negative value is spending: subtracting it raises UsedGoldTotal by its size, so -50
        // adds 50 there and takes 50 from Gold. Zero or more plays the gold popup instead, and
        // every call ends in a save.
        if(value < 0) {
            gameStatus.UsedGoldTotal -= value;
        }
        else {
            goldPanel.Show(value);
        }
        gameStatus.Gold += value;
        SaveGame();
    }
    //获取当前关卡
    public StageInfo GetStage(int chapterID, int sceneID) {
        // Linear scan for the first stage with both ids equal; returns null when none matches.
        for(int i = 0; i < stages.stageList.Length; i++) {
            if(stages.stageList[i].ChapterID == chapterID && stages.stageList[i].SceneID == sceneID) {
                return stages.stageList[i];
            }
        }
        return null;

    }
    //摄像机抖动
    public void ShakeCamera() {
        StartCoroutine(Shake());
    }
    //debug信息
    public void DebugLog(string str) {
        text.text = str;
    }
    IEnumerator Shake() {//5帧晃动摄像机
        // Moves the viewport origin by up to 0.025 in each axis, five times, 0.02 real seconds
        // apart, so the shake also runs while timeScale is 0. It then restores the full-screen
        // rect and sets timeScale back to 1, undoing any slow-down that was in effect.
        float shakeDelta = 0.025f;
        for(int i = 0; i < 5; i++) {
            cam.rect = new Rect(shakeDelta * (-1.0f + 2.0f * UnityEngine.Random.value), shakeDelta * (-1.0f + 2.0f * UnityEngine.Random.value), 1, 1);
            yield return new WaitForSecondsRealtime(0.02f);
        }
        cam.rect = new Rect(0, 0, 1, 1);
        Time.timeScale = 1;
        yield return null;
    }
    public void Goal() {
        // Called by the goal trigger for each ball that enters. It raises the daily, lifetime and
        // per-match goal counts and vibrates only when configShark is on; nothing is saved here.
        gameStatus.GoalNumPerDay++;
        gameStatus.GoalNumTotal++;
        goalNumber++;
        if(gameStatus.configShark) {
            Handheld.Vibrate();
        }
    }
    //开始游戏
    public void Play() {
        // Puts the player at the origin facing 180 degrees and spawns the player's side before the
        // opponents. currentStage must be set, because its Team is read directly.
        player.CleanPower();
        player.ResetPlayer();
        player.transform.position = Vector3.zero;
        player.transform.rotation = Quaternion.Euler(0, 180f, 0);
        CreateTeammate();
        CreateOpponentTeam(currentStage.Team);
        camAnimator.SetTrigger("Play");
        StartCoroutine(DelayPlay());
        goalNumber = 0;
        killNumber = 0;
        startPanel.Close();
        resultPanel.Show(false);
        AppLogManager.Instance.BILevelup(currentStage.Team);

    }
    IEnumerator DelayPlay() {
        // i goes 175, 170 and so on down to -5, one step per physics update: 36 steps, about 0.72
        // s at the default 0.02 s fixed step, before the rotation snaps to 0.
        int i = 180;
        while(i >= 0) {
            i -= 5;
            player.transform.rotation = Quaternion.Euler(0, i, 0);
            yield return new WaitForFixedUpdate();
        }
        player.transform.rotation = Quaternion.Euler(0, 0, 0);
        vsPanel.Show(player.roleInfo.Team, currentStage.Team, currentStage.Goal, currentStage.StageName);
        playPanel.Play();

        // Update serves no ball while the VS panel is open, so play starts only after these 3
        // scaled seconds, and the player's buffs are initialised at that point.
        yield return new WaitForSeconds(3);

        vsPanel.Close();

        player.InitBuff();
    }
    //清空场景
    public void CleanField() {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during each loop
        // and indexing by i reaches every child. Teammates also sit under the opponents root, so
        // they are removed here too.
        for(int i = 0; i < balls.transform.childCount; i++) {
            Destroy(balls.transform.GetChild(i).gameObject);
        }
        for(int i = 0; i < opponents.transform.childCount; i++) {
            Destroy(opponents.transform.GetChild(i).gameObject);
        }
        for(int i = 0; i < tempObject.transform.childCount; i++) {
            Destroy(tempObject.transform.GetChild(i).gameObject);
        }
        for(int i = 0; i < buffCanvas.transform.childCount; i++) {
            Destroy(buffCanvas.transform.GetChild(i).gameObject);
        }
        freeze = false;
    }
    public void Over() {
        freeze = true;
        player.playerProperty.freeze = true;
        startPanel.Close();
        playPanel.Close();
        resultPanel.Show(true);
    }
    //生成球
    public Ball CreateBall(Vector3 pos, BallType type)
    {
        // With more than 100 live balls, no new ball is made and null is returned, except for Gun
        // balls; with 101 children, a Normal request gets null, so callers must handle that.
        if (balls.transform.childCount > 100 && type != BallType.Gun)
        {
            return null;
        }
        ballCount++;
        GameObject tempObj = Instantiate(Resources.Load<GameObject>("Ball"));
        tempObj.transform.parent = balls.transform;
        tempObj.transform.position = pos;
        // Uniform scale comes from the player's bigBall, so a value of 2 gives scale (2,2,2); the
        // ball starts moving at 1 unit per second along -z on layer 6.
        tempObj.transform.localScale = new Vector3(player.playerProperty.bigBall, player.playerProperty.bigBall, player.playerProperty.bigBall);
        tempObj.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -1);
        tempObj.name = ballCount.ToString();
        tempObj.layer = 6;
        tempObj.GetComponent<Ball>().type = type;
        return tempObj.GetComponent<Ball>();
    }
    //回到主界面
    public void Restart() {
        // Returns to the start screen: closes the buff list, hides the play and result panels,
        // resets the player to the origin facing 180 degrees, and saves, which also refreshes the
        // stored save time.
        buffListPanel.Close();
        player.ResetPlayer();
        player.CleanPower();
        player.transform.position = Vector3.zero;
        player.transform.rotation = Quaternion.Euler(0, 180f, 0);
        startPanel.Show();
        playPanel.Close();
        resultPanel.Show(false);
        SaveGame();

    }

    //计算帧率
    void GetFPS() {
        if(text == null) {
            return;
        }
        frameCount++;
        passedTime += Time.deltaTime;
        if(passedTime >= fpsInterval) {
            // Average over the window: 90 frames in 1.5 s gives 60.0. The counters restart after
            // each report.
            realtimeFPS = frameCount / passedTime;
            DebugLog("FPS:  " + realtimeFPS.ToString("f1"));
            passedTime = 0;
            frameCount = 0;
        }
    }
    void Update()
    {
        // Daily reset while the local clock reads 5:00:00 to 5:00:03, matching the 5:00 boundary
        // in LoadGame for sessions left open across it. It repeats on each frame in that window,
        // writing the same constants, and the next SaveGame stores it.
        if(DateTime.Now.Hour==5) {
            if(DateTime.Now.Minute==0) {
                if(DateTime.Now.Second<4) {
                    gameStatus.PassScenePerDay = 0;
                    gameStatus.GoalNumPerDay = 0;
                    gameStatus.OpenBoxPerDay = 0;
                    gameStatus.UpNumPerDay = 0;
                    gameStatus.VideoNumPerDay = 0;
                    gameStatus.Tasks[0] = 1;
                    gameStatus.Tasks[1] = 1;
                    gameStatus.Tasks[2] = 1;
                    gameStatus.Tasks[3] = 1;
                    gameStatus.Tasks[4] = 1;

                }
            }
        }
        GetFPS();
        // Applies the event listeners' queued removals once a frame.
        EventManager.Instance.Update();
        // Serves only during play with the VS panel closed, when no ball is on the field and the
        // helper has finished its previous serve.
        if(playPanel.gameObject.activeSelf&& !vsPanel.gameObject.activeSelf) {

            if(balls.transform.childCount == 0 && !helper.IsWorking()) {
                helper.ServeBall();
            }
        }

    }

    //生成敌人
    void CreateOpponentTeam(string team) {
        // Works in two passes. The first spawns a Role under the opponents root for each entry
        // whose Team equals team and records its table index. The second adds to each spawned role
        // every other spawned role whose object name is in that entry's Teammates, so an entry
        // listing B links to the role named B but never to itself.
        List<int> index = new List<int>();
        List<Role> roleList = new List<Role>();
        for(int i = 0; i < roles.roles.Length; i++) {
            if(roles.roles[i].Team == team) {
                GameObject tempObj = Instantiate(Resources.Load<GameObject>("Role"));
                tempObj.transform.parent = opponents.transform;
                Role role = tempObj.GetComponent<Role>();
                role.Init(roles.roles[i], RoleType.Opponent);
                index.Add(i);
                roleList.Add(role);

            }
        }
        for(int i = 0; i < roleList.Count; i++) {
            for(int j = 0; j < roles.roles[index[i]].Teammates.Length; j++) {
                for(int k = 0; k < roleList.Count; k++) {
                    if(i != k) {
                        if(roles.roles[index[i]].Teammates[j] == roleList[k].name) {
                            roleList[i].teammates.Add(roleList[k]);
                        }
                    }
                }
            }
        }
    }
    //生成队友
    void CreateTeammate() {
        // Same two-pass build as CreateOpponentTeam, for the entries matching the player-side
        // literal. The roles start inactive and sit under the opponents root, so CleanField
        // removes them. playerTeammates is cleared first, so repeated matches do not pile up.
        List<int> index = new List<int>();
        List<Role> roleList = new List<Role>();
        playerTeammates.Clear();
        for(int i = 0; i < roles.roles.Length; i++) {
            if(roles.roles[i].Team == "玩家队") {
                GameObject tempObj = Instantiate(Resources.Load<GameObject>("Role"));
                tempObj.SetActive(false);
                tempObj.transform.parent = opponents.transform;
                Role role = tempObj.GetComponent<Role>();
                // Writes the player's shirt into the shared roles table before Init, so that table
                // entry keeps the shirt for later calls as well.
                roles.roles[i].Shirt = player.roleInfo.Shirt;
                role.Init(roles.roles[i], RoleType.Teammate);
                index.Add(i);
                roleList.Add(role);
                playerTeammates.Add(role);
            }
        }
        for(int i = 0; i < roleList.Count; i++) {
            for(int j = 0; j < roles.roles[index[i]].Teammates.Length; j++) {
                for(int k = 0; k < roleList.Count; k++) {
                    if(i != k) {
                        if(roles.roles[index[i]].Teammates[j] == roleList[k].name) {
                            roleList[i].teammates.Add(roleList[k]);
                        }
                    }
                }
            }
        }


    }

    //加载游戏
    public void LoadGame() {
        Debug.Log("LoadGame...");
        // An existing file is loaded; otherwise a first-run status is built and written.
        if(File.Exists(Application.persistentDataPath + "/GameStatus.json")) {
            
        firstOnLine = false;
            gameStatus = new GameStatus();
            gameStatus.ChapterBuffs = new List<BuffType>();
            // sceneBuffs belongs to this manager, not to the save, so it starts empty after a
            // load.
            sceneBuffs = new List<BuffType>();
            StreamReader reader = new StreamReader(Application.persistentDataPath + "/GameStatus.json", Encoding.UTF8);
            gameStatus = JsonUtility.FromJson<GameStatus>(reader.ReadToEnd());

            currentStage = GetStage(gameStatus.ChapterID, gameStatus.SceneID);

            reader.Close();
            // A save without VsList gets ten blank entries, the same size a new save uses.
            if(gameStatus.VsList ==null) {
                gameStatus.VsList = new VsInfo[10];
                for(int i = 0; i < gameStatus.VsList.Length; i++) gameStatus.VsList[i] = new VsInfo();
                }

            // Finds the latest 5:00 at or before now: at 03:00 on the 10th it is 05:00 on the 9th,
            // and at 07:00 on the 10th it is 05:00 on the 10th.
            DateTime dateTime = DateTime.Now;
            if(dateTime.Hour < 5) {
                dateTime = dateTime.AddDays(-1);
            }
            
            dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 5, 0, 0);
            
            // A last save before the latest 5:00 boundary means a new day: per-day counters and
            // five task flags reset. Restart in Start saves them, after the offline prize has read
            // the last save's time.
            if(new DateTime(gameStatus.Year, gameStatus.Month, gameStatus.Day,gameStatus.Hour, gameStatus.Minute, gameStatus.Second) < dateTime) {
                Debug.LogError("Game Reset.");
                gameStatus.PassScenePerDay = 0;
                gameStatus.GoalNumPerDay = 0;
                gameStatus.OpenBoxPerDay = 0;
                gameStatus.UpNumPerDay = 0;
                gameStatus.VideoNumPerDay = 0;
                gameStatus.Tasks[0] = 1;
                gameStatus.Tasks[1] = 1;
                gameStatus.Tasks[2] = 1;
                gameStatus.Tasks[3] = 1;
                gameStatus.Tasks[4] = 1;
                return;
            }
        }
        else {
            firstOnLine = true;
            gameStatus = new GameStatus();
            gameStatus.VsList = new VsInfo[10];
            for(int i = 0; i < gameStatus.VsList.Length; i++) gameStatus.VsList[i] = new VsInfo();
            gameStatus.ChapterBuffs = new List<BuffType>();
            sceneBuffs = new List<BuffType>();
            // First-run defaults: upgrade levels of 1, stage 1-1 and the Gun skill.
            gameStatus.ShootSpeedUpLevel = 1;
            gameStatus.MoveSpeedUpLevel = 1;
            gameStatus.UniqueSkillLevel = 1;
            gameStatus.Name = "中国队勇夺世界杯";
            gameStatus.Team = "中国";
            
            gameStatus.ChapterID = gameStatus.SceneID = 1;
            gameStatus.Skill = UniqueSkill.Gun;
            currentStage = GetStage(1, 1);
            string gameStatusContext = JsonUtility.ToJson(gameStatus);
            // OpenOrCreate does not truncate; the SaveGame call below rewrites the file with
            // Create, and that later save is what stays on disk.
            using(FileStream fs = new FileStream(Application.persistentDataPath + "/GameStatus.json", FileMode.OpenOrCreate, FileAccess.Write)) {
                byte[] bts = Encoding.UTF8.GetBytes(gameStatusContext);
                fs.Write(bts, 0, bts.Length);
                fs.Close();
            }
            gameStatus.Year = DateTime.Now.Year;
            gameStatus.Month = DateTime.Now.Month;
            gameStatus.Day = DateTime.Now.Day;
            gameStatus.Hour = DateTime.Now.Hour;
            gameStatus.Minute = DateTime.Now.Minute;
            gameStatus.Second = DateTime.Now.Second;
            gameStatus.Tasks = new List<int>();
            gameStatus.Balls = new List<int>();
            gameStatus.Hairs = new List<int>();
            gameStatus.Shirts = new List<int>();

            SaveGame();
        }

    }
    //开启启动帮助
    public void SetTip(bool b) {
        playPanel.SetTip(b);
    }
    public void SetTip(string s) {
        startPanel.Tips(s);
    }
    //保存游戏
    public void SaveGame() {
        // Stamps the save time from the local clock, which LoadGame compares with the last 5:00
        // boundary on the next launch.
        gameStatus.Year = DateTime.Now.Year;
        gameStatus.Month = DateTime.Now.Month;
        gameStatus.Day = DateTime.Now.Day;
        gameStatus.Hour = DateTime.Now.Hour;
        gameStatus.Minute = DateTime.Now.Minute;
        gameStatus.Second = DateTime.Now.Second;
        string gameStatusContext = JsonUtility.ToJson(gameStatus);
        // FileMode.Create truncates, so a shorter JSON leaves no stale tail from an earlier,
        // longer save.
        using(FileStream fs = new FileStream(Application.persistentDataPath+"/GameStatus.json", FileMode.Create, FileAccess.Write)) {
            byte[] bts = Encoding.UTF8.GetBytes(gameStatusContext);
            fs.Write(bts, 0, bts.Length);
            fs.Close();
        }
    }
}
