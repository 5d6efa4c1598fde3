/*
 * Analytics hooks for login, level-up and ad button presses; every method body is empty.
 */
using UnityEngine;

public class AppLogManager : BaseManager<AppLogManager>
{
    public override void Init()
    {
    }

    public void BILogin()
    {
    }

    public void BILevelup(string value)
    {
    }

    public void BIOnAdButton(string buttonName)
    {
    }

}
