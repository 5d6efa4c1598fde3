/// <summary>
/// A role's running values, rebuilt from the growth table, the owned shirts and the buffs.
/// </summary>
[System.Serializable]
public class PlayerProperty
{
    //冻结，不能移动和踢球
    public bool freeze;
    //新球的大小
    public float bigBall = 1;
    //每个物理帧的移动距离
    public float moveSpeed;
    //射门速度
    public float minShootSpeed;
    public float maxShootSpeed;
    //血量
    public float blood;
    //每脚增加的能量
    public float powerGain;
}
