/// <summary>
/// String keys naming reward-ad placements and ad events, each value equal to its constant's name.
/// AD_Dakaimanghe ends in an underscore, so appending 1, 2 or 3 gives exactly the values of
/// AD_Dakaimanghe_1 to _3, the keys BlindBoxPanel listens for.
/// </summary>
public class CmdConst
{
    public const string RewardVideoLoad = "RewardVideoLoad";
    public const string AdClose = "AdClose";
    
    public const string AD_LiLiang = "AD_LiLiang";
    public const string AD_SuDu = "AD_SuDu";
    public const string AD_DaZhao = "AD_DaZhao";
    public const string AD_Lixianjiangli = "AD_Lixianjiangli";
    public const string AD_Mianfeijinbi = "AD_Mianfeijinbi";
    public const string AD_Dakaimanghe = "AD_Dakaimanghe_";
    public const string AD_Dakaimanghe_1 = "AD_Dakaimanghe_1";
    public const string AD_Dakaimanghe_2 = "AD_Dakaimanghe_2";
    public const string AD_Dakaimanghe_3 = "AD_Dakaimanghe_3";
    public const string AD_Jindujiangli = "AD_Jindujiangli";
    public const string AD_Jiesuozhuangban = "AD_Jiesuozhuangban";
    public const string AD_Fuhuo = "AD_Fuhuo";
    public const string AD_GuanQiaJieSuan = "AD_GuanQiaJieSuan";
    public const string AD_Renwufanbei = "AD_Renwufanbei";
    public const string AD_BuffReRoll = "AD_BuffReRoll";
    public const string AD_ReselectBuff = "AD_ReselectBuff";
    public const string AD_Jiesuan5 = "AD_Jiesuan5";
    public const string AD_Jindu = "AD_Jindu";
    public const string AD_JingXi = "AD_JingXi";

}
