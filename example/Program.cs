// The start: does the engine's part for the game's scripts, since no scene file is written. It
// builds the objects that the scripts look up, fills what the scene's inspector would (blank
// placeholders for art), then runs frames and reads commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene: the objects the scripts find by name, with their inspector fields filled.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each step reads or makes objects by name, and on a fresh object Transform.Find makes the
    /// missing child, as the note on Commands.Find says, so chains such as StartPanel/board/stars
    /// work without any scene file. The tables are read first because their lengths size every
    /// ball, shirt and hair array, and the manager comes last and gets the camera, canvas and team
    /// arrays.
    /// </summary>
    public static GameManager Build()
    {
        // Entry counts from the Ball, Hair and Shirt tables. With 4 balls, for example, every ball
        // model and icon array below holds ball0 to ball3, so an array index is the ball's number.
        int balls = Load<BallList>("Ball").balls.Length;
        int hairs = Load<HairList>("Hair").hairs.Length;
        ShirtList shirtList = Load<ShirtList>("Shirt");
        int shirts = shirtList.shirts.Length;
        RoleInfoList roles = Load<RoleInfoList>("Roles");
        // Team names in first-seen order: every role's team except the one equal to the literal,
        // then the player's team, then each shirt's team, with duplicates dropped by Distinct.
        // allTeamFlags is sized from this array, so flag i goes with team i.
        string[] teams = roles.roles.Select(r => r.Team).Where(t => t != "玩家队")
            .Append(roles.player.Team).Concat(shirtList.shirts.Select(s => s.TeamName)).Distinct().ToArray();

        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();

        Transform canvas = new GameObject("Canvas").transform;
        // This GoldPanel starts hidden, and a second GoldPanel is added later on the Canvas child
        // named Text.
        Add<GoldPanel>(canvas, "GoldPanel").gameObject.SetActive(false);
        Add<VsPanel>(canvas, "VsPanel");
        Add<OfflinePrizePanel>(canvas, "OfflinePrizePanel");
        TaskPanel taskPanel = Add<TaskPanel>(canvas, "TaskPanel");
        // The task card is not placed under Canvas: it goes through Engine.MakeAsset and is given
        // to TaskPanel as its card object, with a blank sprite in jindutiao.
        TaskCard taskCard = Engine.MakeAsset(new GameObject("TaskCard")).AddComponent<TaskCard>();
        taskCard.jindutiao = new Sprite();
        taskPanel.taskCard = taskCard.gameObject;
        Add<ConfigPanel>(canvas, "ConfigPanel");
        // One EquipBox object is the box for both EquipPanel and ShirtPanel, while JingXiPanel
        // gets its own box built on its Image/Box child.
        GameObject boxPrefab = Engine.MakeAsset(EquipBox(new GameObject("EquipBox"), balls, shirts, hairs).gameObject);
        JingXiPanel jingXiPanel = Add<JingXiPanel>(canvas, "JingXiPanel");
        jingXiPanel.box = EquipBox(jingXiPanel.transform.Find("Image").Find("Box").gameObject, balls, shirts, hairs);
        jingXiPanel.ballModels = Children(jingXiPanel.transform.Find("Image").Find("moteBall"), "ball", balls);
        EquipPanel equipPanel = Add<EquipPanel>(canvas, "EquipPanel");
        equipPanel.box = boxPrefab;
        equipPanel.mote1 = equipPanel.transform.Find("mote1").gameObject;
        equipPanel.ballModels = Children(equipPanel.mote1.transform, "ball", balls);
        // mote2 is a full Role with shirt and hair models, and bodyHair is the Hair that the Role
        // helper put on its body/Hair child.
        equipPanel.mote2 = Role(equipPanel.transform.Find("mote2").gameObject, shirts, hairs).gameObject;
        equipPanel.bodyHair = equipPanel.mote2.transform.Find("body").Find("Hair").GetComponent<Hair>();
        ShirtPanel shirtPanel = Add<ShirtPanel>(canvas, "ShirtPanel");
        shirtPanel.box = boxPrefab;
        shirtPanel.mote = Role(shirtPanel.transform.Find("mote").gameObject, shirts, hairs).gameObject;
        shirtPanel.ballModels = new GameObject[0];
        shirtPanel.hairModels = new GameObject[0];
        BlindBoxPanel blindBoxPanel = Add<BlindBoxPanel>(canvas, "BlindBoxPanel");
        // first = 1 gives Panel1, Panel2 and Panel3, so panel[0] is Panel1, and the six shine
        // images come from Panel3.
        blindBoxPanel.panel = Children(blindBoxPanel.transform, "Panel", 3, 1);
        blindBoxPanel.imgShine = Children(blindBoxPanel.transform.Find("Panel3"), "shine", 6);
        blindBoxPanel.role = Role(blindBoxPanel.transform.Find("mote").gameObject, shirts, hairs);
        blindBoxPanel.mote = blindBoxPanel.role.gameObject;
        FreeGoldPanel freeGoldPanel = Add<FreeGoldPanel>(canvas, "FreeGoldPanel");
        // The button is wired to Advertising here, so that a click command on
        // FreeGoldPanel/Panel/Button reaches it.
        freeGoldPanel.transform.Find("Panel").Find("Button").GetComponent<Button>().onClick.AddListener(freeGoldPanel.Advertising);
        Add<GoldPanel>(canvas, "Text");

        StartPanel startPanel = new GameObject("StartPanel").AddComponent<StartPanel>();
        // star0 to star9 each get an Image, and star holds two blank sprites for the panel to
        // choose between.
        startPanel.scenes = Children(startPanel.transform.Find("board").Find("stars"), "star", 10).Select(s => s.AddComponent<Image>()).ToArray();
        startPanel.star = Sprites(2);
        startPanel.transform.Find("StartButton").gameObject.AddComponent<Fluctuate>();
        // Three cards, UpCard0 to UpCard2 under UpImage, each with a type equal to its number and
        // three blank textures.
        for (int type = 0; type < 3; type++)
        {
            UpCard upCard = Add<UpCard>(startPanel.transform.Find("UpImage"), "UpCard" + type);
            upCard.type = type;
            upCard.img = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
        }

        ResultPanel resultPanel = new GameObject("ResultPanel").AddComponent<ResultPanel>();
        resultPanel.mote = resultPanel.transform.Find("mote").gameObject;
        // On the result model only the hair is set up, under mote/body/Hair, and its balls sit
        // under moteBall.
        resultPanel.bodyHair = Hair(resultPanel.mote.transform.Find("body"), hairs);
        resultPanel.moteBall = resultPanel.transform.Find("moteBall").gameObject;
        resultPanel.ballModels = Children(resultPanel.moteBall.transform, "ball", balls);
        Transform statistics = resultPanel.transform.Find("tongji").Find("Image");
        resultPanel.buffImages = Children(statistics.Find("Buffs"), "buff", 10).Select(BuffImage).ToArray();
        resultPanel.vsList = Children(statistics.Find("Vs"), "vs", 10).Select(VsMiniPanel).ToArray();
        // BuffCard1 to BuffCard3 use mode 0 and, since no reselect object is given, their own
        // reselect child.
        for (int i = 1; i <= 3; i++)
        {
            BuffCard(resultPanel.transform.Find("skill").Find("BuffCard" + i).gameObject, 0, null);
        }

        PlayPanel playPanel = new GameObject("PlayPanel").AddComponent<PlayPanel>();
        playPanel.buffImages = Children(playPanel.transform.Find("Buffs"), "buff", 16).Select(BuffImage).ToArray();
        playPanel.uniqueSkillShine = playPanel.transform.Find("shine").gameObject;

        BuffList buffList = new GameObject("BuffListPanel").AddComponent<BuffList>();
        // The ten list cards use mode 1 and take card/Panel/Button as their reselect object
        // instead of a reselect child.
        buffList.cards = Children(buffList.transform.Find("Panel").Find("Cards"), "card", 10)
            .Select(c => BuffCard(c, 1, c.transform.Find("Panel").Find("Button").gameObject)).ToArray();
        buffList.close = buffList.transform.Find("Panel").Find("close").GetComponent<Button>();
        buffList.selectBuff = buffList.transform.Find("SelectBuff").gameObject;
        // The buff choice starts hidden, and its three cards, BuffCard1 to BuffCard3, use mode 0.
        buffList.selectBuff.SetActive(false);
        buffList.buffCard = Children(buffList.selectBuff.transform, "BuffCard", 3, 1).Select(c => BuffCard(c, 0, null)).ToArray();

        // Only the shirt and hair models are set here. The other Role fields are set by Role.Init.
        Role(new GameObject("Player"), shirts, hairs);
        GameObject helper = new GameObject("Helper");
        // The helper stands beside the field at x = -6, turned 90 degrees about y so that its
        // forward axis points along +x.
        helper.transform.position = new Vector3(-6, 0, 2);
        helper.transform.rotation = Quaternion.Euler(0, 90, 0);
        helper.AddComponent<Helper>();
        GameObject goal = new GameObject("Goal");
        goal.transform.position = new Vector3(0, 0, 20);
        goal.AddComponent<Goal>().img = new Texture2D();
        // The net is a trigger box centred one unit above the goal. With a size of 10 by 4 by 2 it
        // spans x from -5 to 5, y from -1 to 3 and z from 19 to 21.
        BoxCollider net = goal.AddComponent<BoxCollider>();
        net.isTrigger = true;
        net.center = new Vector3(0, 1, 0);
        net.size = new Vector3(10, 4, 2);
        goal.AddComponent<Border>();
        // Empty parents that scripts find by name; Role reads the balls from the children of
        // Balls.
        new GameObject("Balls");
        new GameObject("Opponents");
        new GameObject("Buffs");
        new GameObject("BuffCanvas");

        // A ball prototype with the Ball script, a rigidbody and a collider, registered under the
        // name Ball next to the Role and BuffImage prototypes.
        GameObject ball = new GameObject("Ball");
        ball.AddComponent<Ball>();
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Collider>();
        Resources.Register("Ball", ball);
        Resources.Register("Role", Role(new GameObject("Role"), shirts, hairs).gameObject);
        Resources.Register("BuffImage", BuffImage(new GameObject("BuffImage")).gameObject);

        // Made last, so that it starts after the panels.
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.cam = cam;
        manager.canvas = canvas.gameObject;
        manager.allTeamNames = teams;
        // One blank flag per team, in the same order as allTeamNames. No buff texts are given.
        manager.allTeamFlags = Sprites(teams.Length);
        manager.allBuffText = new Texture2D[0];
        return manager;
    }

    /// <summary>
    /// Reads the TextAsset named table through Resources and parses its text with JsonUtility, so
    /// the table's keys must match T's fields.
    /// </summary>
    static T Load<T>(string table)
    {
        return JsonUtility.FromJson<T>(Resources.Load<TextAsset>(table).text);
    }

    /// <summary>
    /// Finds the direct child by name and adds a new T to it on each call, returning that
    /// component.
    /// </summary>
    static T Add<T>(Transform parent, string name) where T : Component
    {
        return parent.Find(name).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// n distinct blank sprites; n = 0 gives an empty array.
    /// </summary>
    static Sprite[] Sprites(int n)
    {
        return Enumerable.Range(0, n).Select(i => new Sprite()).ToArray();
    }

    /// <summary>
    /// Children named prefix plus a number, from first to first + n - 1, so index i holds prefix +
    /// (first + i). For example, ("Panel", 3, 1) gives Panel1, Panel2 and Panel3.
    /// </summary>
    static GameObject[] Children(Transform parent, string prefix, int n, int first = 0)
    {
        return Enumerable.Range(first, n).Select(i => parent.Find(prefix + i).gameObject).ToArray();
    }

    /// <summary>
    /// Puts a Hair on the body's Hair child and lists its hair0 to hair(hairs - 1) children, in id
    /// order.
    /// </summary>
    static Hair Hair(Transform body, int hairs)
    {
        Hair hair = Add<Hair>(body, "Hair");
        hair.hairs = Children(hair.transform, "hair", hairs);
        return hair;
    }

    /// <summary>
    /// Adds the Role and lists shirt0 onward under body in shirt id order, which is how
    /// Role.ShowShirt indexes them, then sets up the hair models beside them.
    /// </summary>
    static Role Role(GameObject go, int shirts, int hairs)
    {
        Role role = go.AddComponent<Role>();
        role.shirts = Children(go.transform.Find("body"), "shirt", shirts);
        Hair(go.transform.Find("body"), hairs);
        return role;
    }

    /// <summary>
    /// Five images, one for each BuffType member in number order, plus three quality sprites,
    /// twenty number sprites and the five Image children that show them.
    /// </summary>
    static BuffImage BuffImage(GameObject go)
    {
        BuffImage image = go.AddComponent<BuffImage>();
        image.images = Sprites(5);
        image.qualities = Sprites(3);
        image.number = Sprites(20);
        image.image = Add<Image>(go.transform, "image");
        image.quality = Add<Image>(go.transform, "quality");
        image.mul = Add<Image>(go.transform, "mul");
        image.num = Add<Image>(go.transform, "num");
        image.brightness = Add<Image>(go.transform, "brightness");
        return image;
    }

    /// <summary>
    /// mode is stored as given. When reselect is null, the card's own reselect child is used.
    /// </summary>
    static BuffCard BuffCard(GameObject go, int mode, GameObject reselect)
    {
        BuffCard card = go.AddComponent<BuffCard>();
        card.mode = mode;
        card.images = Sprites(5);
        card.qualities1 = Sprites(3);
        card.qualities2 = Sprites(3);
        card.image = Add<Image>(go.transform, "image");
        card.quality1 = Add<Image>(go.transform, "quality1");
        card.quality2 = Add<Image>(go.transform, "quality2");
        card.reselect = reselect ?? go.transform.Find("reselect").gameObject;
        card.description = Add<Text>(go.transform, "description");
        return card;
    }

    /// <summary>
    /// Fills the flag and text fields from the children of the same names.
    /// </summary>
    static VsMiniPanel VsMiniPanel(GameObject go)
    {
        VsMiniPanel panel = go.AddComponent<VsMiniPanel>();
        panel.flag1 = Add<Image>(go.transform, "flag1");
        panel.flag2 = Add<Image>(go.transform, "flag2");
        panel.text1 = Add<Text>(go.transform, "text1");
        panel.text2 = Add<Text>(go.transform, "text2");
        return panel;
    }

    /// <summary>
    /// Finds back0 to back2 and makes one blank icon for each ball, shirt and hair in the tables.
    /// </summary>
    static EquipBox EquipBox(GameObject go, int balls, int shirts, int hairs)
    {
        EquipBox box = go.AddComponent<EquipBox>();
        box.back = Children(go.transform, "back", 3);
        box.ballIcon = Sprites(balls);
        box.shirtIcon = Sprites(shirts);
        box.hairIcon = Sprites(hairs);
        return box;
    }
}

/// <summary>
/// Reads commands, a line each: frames N, click PATH, toggle PATH, axis V, pause, show [PATH].
/// </summary>
public static class Commands
{
    /// <summary>
    /// The first word picks the command, and the rest of the line, spaces included, is the
    /// argument, so a path with a space in a name stays whole.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Trimmed, since extra spaces may separate the command from its argument; null when there
        // is no argument.
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "frames":
                // Runs N engine frames one after another; an N of zero or less runs none.
                for (int i = int.Parse(arg); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            case "click":
                Button button = null;
                // A missing object makes the ?. chain null, which is not true, so it is refused
                // just like an object without a Button. Hidden or disabled buttons are refused
                // too.
                if (Find(arg)?.TryGetComponent(out button) != true || !button.gameObject.activeInHierarchy || !button.enabled)
                {
                    Console.WriteLine("no active button at " + arg);
                    return;
                }
                // Run through Handle, so an exception in a listener is printed instead of ending
                // the input loop.
                Handle(button.onClick.Invoke);
                break;
            case "toggle":
                Toggle toggle = null;
                // Unlike click, only whether the object is active is checked here.
                if (Find(arg)?.TryGetComponent(out toggle) != true || !toggle.gameObject.activeInHierarchy)
                {
                    Console.WriteLine("no active toggle at " + arg);
                    return;
                }
                Handle(() => toggle.isOn = !toggle.isOn);
                break;
            case "axis":
                // Invariant culture, so 0.5 parses the same under any locale. This sets the
                // Horizontal axis that Role.PlayerStep reads.
                Input.SetAxis("Horizontal", float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "show":
                // With no argument every root is printed; a path that finds nothing prints a
                // message and nothing else.
                GameObject root = arg == null ? null : Find(arg);
                if (arg != null && root == null)
                {
                    Console.WriteLine("nothing at " + arg);
                    return;
                }
                foreach (Transform t in root == null ? Engine.Roots.Select(r => r.transform) : new[] { root.transform })
                {
                    Show(t);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>Runs a UI handler as the host does: an exception is printed and play goes on.</summary>
    static void Handle(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            // Written to standard error, kept apart from the command output on standard output.
            Console.Error.WriteLine(e);
        }
    }

    /// <summary>
    /// The object at PATH (names joined by '/'; a name shared by earlier siblings takes #2, #3...),
    /// without making missing children as Transform.Find does.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Matching starts at the scene roots and goes down one child level per path part. It
        // returns null at the first part that matches nothing.
        IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            // Compared by Segment, so Panel#2 matches the second sibling named Panel.
            found = level.FirstOrDefault(t => Segment(t) == part);
            if (found == null)
            {
                return null;
            }
            level = Enumerable.Range(0, found.childCount).Select(found.GetChild);
        }
        return found.gameObject;
    }

    public static string PathOf(Transform t)
    {
        // Joins the segments of each ancestor from the root down, giving a path that Find follows
        // back to t, as long as no name holds a slash.
        return t.parent == null ? Segment(t) : PathOf(t.parent) + "/" + Segment(t);
    }

    static string Segment(Transform t)
    {
        IEnumerable<Transform> siblings = t.parent == null
            ? Engine.Roots.Select(r => r.transform)
            : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild);
        // Counts the earlier siblings with the same name, so three siblings named star print as
        // star, star#2 and star#3.
        int same = siblings.TakeWhile(s => s != t).Count(s => s.name == t.name);
        return same == 0 ? t.name : t.name + "#" + (same + 1);
    }

    /// <summary>
    /// Prints the active Texts that hold text, the active Buttons and the active Toggles under t.
    /// </summary>
    static void Show(Transform t)
    {
        // An inactive object hides its whole subtree, children included.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        if (t.gameObject.TryGetComponent(out Text text) && !string.IsNullOrEmpty(text.text))
        {
            Console.WriteLine(PathOf(t) + " = " + text.text);
        }
        if (t.gameObject.TryGetComponent(out Button button))
        {
            // Disabled buttons are still listed, marked as disabled, even though click refuses
            // them.
            Console.WriteLine(PathOf(t) + (button.enabled ? " [button]" : " [button, disabled]"));
        }
        if (t.gameObject.TryGetComponent(out Toggle toggle))
        {
            Console.WriteLine(PathOf(t) + (toggle.isOn ? " [toggle on]" : " [toggle off]"));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i));
        }
    }
}

public static class Program
{
    /// <summary>
    /// Builds the scene once, then runs one command per input line until the input ends. Commands
    /// reach objects by path, not through the manager that Build returns.
    /// </summary>
    public static void Main()
    {
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        // The end of input closes the app: the host sends the pause as the app leaves the screen.
        Engine.Pause(true);
    }
}
