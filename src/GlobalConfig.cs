/// <summary>
/// Static strings for the ad slot, user and ads app identifiers.
/// </summary>
public class GlobalConfig
{
    public GlobalConfig()
    {
    }

    public static string SlotID = "YOUR_AD_SLOT_ID";
    public static string UserID = "YOUR_USER_ID";

    public static string AdsAppID = "YOUR_ADS_APP_ID";
}
