/*
 * Plain non-component class holding a RoleInfoList in playerInfo.
 */
using UnityEngine;

public class ConfigLoader
{
    [HideInInspector]
    public RoleInfoList playerInfo;

    void Start()
    {
        
    }
}
