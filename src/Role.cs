/*
 * Runs one footballer each fixed step according to its RoleType. The player slides along x by the
 * horizontal axis inside its field, kicks approaching balls at the goal and builds power for the
 * unique skill. An opponent chases the nearest ball, sends back the balls it reaches and loses
 * blood until it is knocked out and later revived. Init must run first, since it finds the
 * GameManager and the Balls container by name and sets the type, centre and starting values.
 * BaseValues and UpLevel rebuild playerProperty, InitBuff adds the counted buffs on top, and an
 * opponent's knockout can drop a buff that rebuilds the player's values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A footballer. The player moves by the horizontal axis, kicks balls at the goal and fires the
/// unique skill; an opponent guards its field, sends balls back and is knocked out; a teammate is
/// only placed; a model (the panels' previews) only shows its shirt and hair.
/// </summary>
public class Role : MonoBehaviour
{
    //球衣模型，按球衣ID
    [SerializeField]
    public GameObject[] shirts;
    /// <summary>
    /// The table row for this role. Init stores it, and for the player a worn shirt overrides its
    /// Shirt and Team.
    /// </summary>
    [HideInInspector]
    public RoleInfo roleInfo;
    [HideInInspector]
    public PlayerProperty playerProperty = new PlayerProperty();
    [HideInInspector]
    public List<Role> teammates = new List<Role>();

    //踢球和挡球的距离
    const float reach = 1.2f;
    /// <summary>
    /// Upward speed added to every kick, return and gun shot.
    /// </summary>
    const float kickLift = 2f;
    /// <summary>
    /// Power added per kick before Power buffs. At 10, ten kicks fill the 100 that Fire needs.
    /// </summary>
    const float basePowerGain = 10f;

    RoleType roleType;
    GameManager manager;
    /// <summary>
    /// Children of the Balls object, scanned on each step for balls near this role.
    /// </summary>
    Transform balls;
    /// <summary>
    /// The start position and the centre of the movement field; Field[0] and Field[1] are offsets
    /// from its x.
    /// </summary>
    Vector3 center;
    /// <summary>
    /// The unique-skill charge, capped at 100 by PlayerStep and cleared by Fire.
    /// </summary>
    float power;
    //被击倒后离场的剩余时间
    float rebirth;

    /// <summary>
    /// Must run before the role acts, and the GameManager and Balls objects must already exist.
    /// Models skip the centre, opponents and teammates are renamed, placed and given full blood,
    /// and the player takes its worn shirt and its level values.
    /// </summary>
    public void Init(RoleInfo info, RoleType type)
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        balls = GameObject.Find("Balls").transform;
        roleInfo = info;
        roleType = type;
        if (type != RoleType.Model)
        {
            center = new Vector3(info.Center[0], info.Center[1], info.Center[2]);
        }
        if (type == RoleType.Opponent || type == RoleType.Teammate)
        {
            gameObject.name = info.Name;
            transform.position = center;
            playerProperty.blood = info.MaxBlood;
        }
        if (type == RoleType.Player)
        {
            // Index of the shirt with state 3, or -1, which keeps the table's shirt and team.
            int shirt = Worn(manager.gameStatus.Shirts);
            if (shirt >= 0)
            {
                roleInfo.Shirt = shirt;
                roleInfo.Team = manager.shirtList.shirts[shirt].TeamName;
            }
            UpLevel();
        }
        ShowShirt(roleInfo.Shirt);
        if (type == RoleType.Player || type == RoleType.Model)
        {
            // -1 shows the worn hair, or hair 0 when none is worn.
            ChangePlayerHair(-1);
        }
    }

    //回到起点，解冻，满血，重算属性
    public void ResetPlayer()
    {
        transform.position = center;
        playerProperty.freeze = false;
        playerProperty.blood = roleInfo.MaxBlood;
        // Clears the buff bonuses but leaves power as it was; InitBuff must run again to add the
        // buffs back.
        BaseValues();
    }

    public float GetPower()
    {
        return power;
    }

    public void CleanPower()
    {
        power = 0;
    }

    /// <summary>
    /// Shoot speeds from the growth row of the kick power level, move speed from that of the run
    /// speed level, plus the owned shirts' bonuses.
    /// </summary>
    public void UpLevel()
    {
        // Levels start at 1: level 1 reads growth[0].
        Growth shoot = manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1];
        Growth move = manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1];
        playerProperty.minShootSpeed = shoot.MinShootSpeed + manager.shirtStrength;
        playerProperty.maxShootSpeed = shoot.MaxShootSpeed + manager.shirtStrength;
        playerProperty.moveSpeed = move.MoveSpeedUp + manager.shirtSpeed;
    }

    /// <summary>
    /// Counts the chapter's and the match's buffs into carriedBuffs and applies each on top of the
    /// base values by its BuffParam1.
    /// </summary>
    public void InitBuff()
    {
        // Rebuilt from scratch on each call. For example, chapter buffs [ShootSpeed] and match
        // buffs [ShootSpeed, BigBall] give a count of 2 at index 2 and 1 at index 1.
        manager.carriedBuffs = new int[manager.buffs.buffList.Length];
        foreach (BuffType t in manager.gameStatus.ChapterBuffs)
        {
            manager.carriedBuffs[(int)t]++;
        }
        foreach (BuffType t in manager.sceneBuffs)
        {
            manager.carriedBuffs[(int)t]++;
        }
        // Resetting first keeps repeated calls from stacking the bonuses.
        BaseValues();
        for (int i = 0; i < manager.carriedBuffs.Length; i++)
        {
            // The count times BuffParam1, so two ShootSpeed buffs with a parameter of 1.5 add 3 to
            // both shoot speeds. Normal has no case and changes nothing.
            float value = manager.carriedBuffs[i] * manager.buffs.buffList[i].BuffParam1;
            switch ((BuffType)i)
            {
                case BuffType.BigBall:
                    playerProperty.bigBall += value;
                    break;
                case BuffType.ShootSpeed:
                    playerProperty.minShootSpeed += value;
                    playerProperty.maxShootSpeed += value;
                    break;
                case BuffType.MoveSpeed:
                    playerProperty.moveSpeed += value;
                    break;
                case BuffType.Power:
                    playerProperty.powerGain += value;
                    break;
            }
        }
    }

    //必杀技：能量满时向球门射出一排子弹球
    public void Fire()
    {
        if (power < 100)
        {
            return;
        }
        if (manager.gameStatus.Skill == UniqueSkill.Gun)
        {
            int n = manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].GunBall;
            for (int i = 0; i < n; i++)
            {
                // Balls are set 0.5 apart, centred on the player and one unit ahead. With n = 3
                // the x offsets are -0.5, 0 and 0.5; with n = 4 they are -0.75, -0.25, 0.25 and
                // 0.75.
                Vector3 pos = transform.position + new Vector3((i - (n - 1) / 2f) * 0.5f, 0, 1);
                Ball ball = manager.CreateBall(pos, BallType.Gun);
                ball.SetVelocity(manager.goal.transform.position - pos, playerProperty.maxShootSpeed, kickLift, roleInfo.ShootBais);
            }
        }
        manager.ShakeCamera();
        CleanPower();
    }

    //id为发型编号，-1为当前穿戴的发型
    public void ChangePlayerHair(int id)
    {
        if (id == -1)
        {
            id = Mathf.Max(Worn(manager.gameStatus.Hairs), 0);
        }
        // The hair lives at body/Hair, where the scene's Role helper puts it.
        transform.Find("body").Find("Hair").GetComponent<Hair>().SetHair(id);
    }

    public void ChangePlayerShirt(int id)
    {
        roleInfo.Shirt = id;
        roleInfo.Team = manager.shirtList.shirts[id].TeamName;
        ShowShirt(id);
        manager.UpdatePlayerTeam();
    }

    void FixedUpdate()
    {
        // Only the player and the opponents act, and only in a match after the versus panel.
        if (!manager || roleType == RoleType.Model || roleType == RoleType.Teammate)
        {
            return;
        }
        // A frozen manager, a hidden play panel or a visible versus panel stops every role.
        if (manager.freeze || !manager.playPanel.gameObject.activeSelf || manager.vsPanel.gameObject.activeSelf)
        {
            return;
        }
        if (roleType == RoleType.Player)
        {
            PlayerStep();
        }
        else
        {
            OpponentStep();
        }
    }

    void PlayerStep()
    {
        if (playerProperty.freeze)
        {
            return;
        }
        Vector3 pos = transform.position;
        // Moves by the axis times moveSpeed on each fixed step, clamped to the field. With centre
        // x 0, Field [-3, 3], axis 1 and speed 0.2, x goes from 2.9 to 3, not 3.1.
        pos.x = Mathf.Clamp(pos.x + Input.GetAxis("Horizontal") * playerProperty.moveSpeed, center.x + roleInfo.Field[0], center.x + roleInfo.Field[1]);
        transform.position = pos;
        foreach (Ball ball in BallsInReach())
        {
            // Each ball in reach is sent toward the goal at a random speed in the shoot range,
            // with the manager's bias added to the role's. Power rises by powerGain per ball, so
            // 95 plus 10 stops at 100.
            float speed = Random.Range(playerProperty.minShootSpeed, playerProperty.maxShootSpeed);
            ball.SetVelocity(manager.goal.transform.position - ball.transform.position, speed, kickLift, roleInfo.ShootBais + manager.playerShootBias);
            power = Mathf.Min(power + playerProperty.powerGain, 100);
        }
    }

    void OpponentStep()
    {
        if (rebirth > 0)
        {
            // A knocked-out opponent only counts down. On the step when its time runs out it gets
            // full blood and its body back, and it acts again from the next step.
            rebirth -= Time.fixedDeltaTime;
            if (rebirth <= 0)
            {
                playerProperty.blood = roleInfo.MaxBlood;
                transform.Find("body").gameObject.SetActive(true);
            }
            return;
        }
        // Chases the nearest ball within DetectRange along x, else goes back to its centre.
        float target = center.x;
        // Starting at DetectRange means only balls strictly closer than that, by 3D distance, are
        // chased.
        float nearest = roleInfo.DetectRange;
        for (int i = 0; i < balls.childCount; i++)
        {
            float distance = Vector3.Distance(balls.GetChild(i).position, transform.position);
            if (distance < nearest)
            {
                nearest = distance;
                target = balls.GetChild(i).position.x;
            }
        }
        Vector3 pos = transform.position;
        // Moves at most roleInfo.MoveSpeed per step and stays inside the field.
        float step = Mathf.Clamp(target - pos.x, -roleInfo.MoveSpeed, roleInfo.MoveSpeed);
        pos.x = Mathf.Clamp(pos.x + step, center.x + roleInfo.Field[0], center.x + roleInfo.Field[1]);
        transform.position = pos;
        // Sends the ball back at half its speed, turned by up to 60 degrees either way.
        foreach (Ball ball in BallsInReach())
        {
            Vector3 velocity = ball.GetComponent<Rigidbody>().velocity;
            // SetVelocity flattens the reversed velocity, so the ball heads back along the ground
            // plane at half its full speed. Each return costs one blood.
            ball.SetVelocity(-velocity, velocity.magnitude / 2, kickLift, 60);
            Hit();
        }
    }

    //击中扣一滴血，没血时被击倒
    void Hit()
    {
        // While rebirth counts down, OpponentStep returns early, so a knocked-out opponent takes
        // no further hits.
        playerProperty.blood--;
        if (playerProperty.blood > 0)
        {
            return;
        }
        manager.killNumber++;
        manager.gameStatus.KillTotal++;
        rebirth = roleInfo.RebirthTime;
        transform.Find("body").gameObject.SetActive(false);
        // Drops a buff with probability BuffProbability. The pool holds each index that has a
        // positive entry in the stage's buffs, and one is picked evenly whatever the entry's size;
        // nothing drops when no entry is positive.
        if (Random.value < roleInfo.BuffProbability)
        {
            List<int> pool = new List<int>();
            for (int i = 0; i < manager.currentStage.buffs.Length; i++)
            {
                if (manager.currentStage.buffs[i] > 0)
                {
                    pool.Add(i);
                }
            }
            if (pool.Count > 0)
            {
                BuffType buff = (BuffType)pool[Random.Range(0, pool.Count)];
                manager.sceneBuffs.Add(buff);
                manager.playPanel.AddBuff(buff);
                // Recounts all buffs so that the new one takes effect at once.
                manager.player.InitBuff();
            }
        }
    }

    //靠近自己的球（在水平面上）
    List<Ball> BallsInReach()
    {
        List<Ball> list = new List<Ball>();
        for (int i = 0; i < balls.childCount; i++)
        {
            // Every child of Balls is expected to carry a Ball.
            Ball ball = balls.GetChild(i).GetComponent<Ball>();
            Vector3 toMe = transform.position - ball.transform.position;
            toMe.y = 0;
            // The ball must be close on the ground plane and moving toward this role. A ball
            // moving away is skipped, so a ball that was just kicked is not kicked again on the
            // next step.
            if (toMe.magnitude < reach && Vector3.Dot(ball.GetComponent<Rigidbody>().velocity, toMe) > 0)
            {
                list.Add(ball);
            }
        }
        return list;
    }

    void BaseValues()
    {
        playerProperty.bigBall = 1;
        playerProperty.powerGain = basePowerGain;
        // Only the player has level values; opponents reset just these two.
        if (roleType == RoleType.Player)
        {
            UpLevel();
        }
    }

    void ShowShirt(int id)
    {
        // Only the model whose index equals id is shown; -1 hides them all.
        for (int i = 0; i < shirts.Length; i++)
        {
            shirts[i].SetActive(i == id);
        }
    }

    //正在穿戴（状态3）的编号，没有时为-1
    static int Worn(List<int> states)
    {
        // First match only; the index is the item's id.
        return states.IndexOf(3);
    }
}
