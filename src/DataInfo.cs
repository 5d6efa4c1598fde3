/*
 * Plain data classes marked System.Serializable so Unity's serializer can read and write them.
 * RoleInfo describes one player or opponent, GameStatus holds the player's progress and counters,
 * and the remaining classes describe buffs, stages, growth costs, tasks and cosmetic items. The
 * list-style classes wrap a single array, except RoleInfoList, which also carries the player
 * entry. The panels read GameStatus lists by index, so each list's meaning comes from the code
 * that reads it.
 */
using System.Collections.Generic;

[System.Serializable]
public class RoleInfo
{
    //名字
    public string Name;
    //球员中心坐标
    public float[] Center;
    //国旗名称
    public string Team;
    //最大射击速度
    public float MaxShootSpeed;
    //最小射击速度
    public float MinShootSpeed;
    //移动速度
    public float MoveSpeed;
    //减速速度
    public float DeclineSpeed;
    //站立活动范围
    public float[] Field;
    //复活时间
    public float RebirthTime;
    //最大血量
    public float MaxBlood;
    //球员种类（是敌人还是队友，0为队友，1为敌人）
    public int Division;
    //队友名称（数组长度）
    public string[] Teammates;
    //初始buff
    public int[] Buff;
    //寻过探测范围
    public float DetectRange;
    //射击偏差
    public float ShootBais;
    //机器人buff添加概率
    public float BuffProbability;
    //球衣
    public int Shirt;
}
/// <summary>
/// One result row per opponent, kept in GameStatus.VsList.
/// </summary>
[System.Serializable]
public class VsInfo
{
    public int SceneID;  //第几关
    public int Goal;   //进球
    public int Kill; //击杀
    public string Team; //对手
}

[System.Serializable]
public class GameStatus
{
    //球员姓名
    public string Name;
    //球队
    public string Team;
    //射速提升级别
    public int ShootSpeedUpLevel;
    //移动速度提升级别
    public int MoveSpeedUpLevel;
    //必杀技级别
    public int UniqueSkillLevel;
    //金币
    public int Gold;
    //当前章节
    public int ChapterID;
    //当前场景
    public int SceneID;
    //必杀技信息
    public UniqueSkill Skill;
    //章节buff
    public List<BuffType> ChapterBuffs;
    //时间
    public int Year, Month, Day, Hour, Minute, Second, PassScenePerDay, UpNumPerDay, OpenBoxPerDay, VideoNumPerDay, JiangliCount = 1, GoalNumPerDay, GoalNumTotal, KillTotal, UsedGoldTotal;
    //任务
    public List<int> Tasks;
    //装饰
    public List<int> Hairs;
    /// <summary>
    /// Like Shirts, entries above 1 count as owned when task types 8 and 9 count hairs and balls.
    /// </summary>
    public List<int> Balls;
    /// <summary>
    /// One state per shirt index, padded by ShirtPanel to the shirt count (3 for index 0, 0 for the
    /// rest); a value above 1 means owned.
    /// </summary>
    public List<int> Shirts;
    public VsInfo[] VsList;
    public bool configShark = true;
}
[System.Serializable]
public class RoleInfoList
{
    public RoleInfo player;
    //所有球队球员属性信息
    public RoleInfo[] roles;
}
[System.Serializable]
public class BuffInfo
{
    public BuffType type;
    public int Quality;
    public string ShortDesc;
    public string LongDesc;
    public string Pic;
    public float BuffParam1;
    public int BuffParam2;
}
[System.Serializable]
public class Buffs
{
    public BuffInfo[] buffList;
}
[System.Serializable]
public class StageInfo
{
    public int ChapterID;
    public int SceneID;
    public string Team;
    public string StageName;
    public string TeamFlag;
    public string Pic;
    public int Goal;
    public int OfflinePrize;
    public int RewardAmount;
    public int Prize;
    public int JingXi;
    /// <summary>
    /// A JingXi of 1000 or more makes StartPanel open the JingXi panel when the stage board is
    /// shown.
    /// </summary>
    public float PrizeValue;
    public int[] buffs;
}
[System.Serializable]
public class Stages
{
    public StageInfo[] stageList;
}
[System.Serializable]
public class Growth
{
    public int ShootSpeedUpCost;
    public float MaxShootSpeed;
    public float MinShootSpeed;
    public float DeclineSpeed;
    public int MoveSpeedUpCost;
    public float MoveSpeedUp;
    public int UniqueSkillCost;
    public int FireBall;
    public int GunBall;

}
[System.Serializable]
public class GrowthList
{
    public Growth[] growth;
}
[System.Serializable]
public class Task
{
    /// <summary>
    /// IDs are 1-based: GameStatus.Tasks[ID - 1] holds this task's state, where 2 means the reward
    /// was claimed and 1 is set when a chained task unlocks.
    /// </summary>
    public int ID;
    /// <summary>
    /// Tab 2 tasks track running totals (types 5–11); tasks on any other tab track daily counters
    /// (types 1–5).
    /// </summary>
    public int Tab;
    public int Type;
    public string Desc;
    public float Param;
    public int Aim;
    public int RewardId;
    public int RewardAmount;
    /// <summary>
    /// Holds the ID of the task whose claim unlocks this one, and only matters on Tab 2.
    /// </summary>
    public int OpenCondition;
}


[System.Serializable]
public class TaskList
{
    public Task[] tasks;
}
[System.Serializable]
public class EquipStyle
{
    public int ID;
    public string Name;
    public string Desc;
    public string Source;
}
[System.Serializable]
public class HairList
{
    public EquipStyle[] hairs;
}
[System.Serializable]
public class BallList
{
    public EquipStyle[] balls;
}
[System.Serializable]
public class ShirtInfo
{
    public int ID;
    public string Name;
    public string Desc;
    public string Source;
    /// <summary>
    /// ShirtPanel uses Quality as an index into three tabs and a three-slot count, so it must be 0,
    /// 1 or 2.
    /// </summary>
    public int Quality;
    public string TeamName;
    public float Speed;
    public float Strength;
}
[System.Serializable]
public class ShirtList
{
    public ShirtInfo[] shirts;
}
