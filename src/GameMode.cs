/*
 * A lazily created single instance with its own stage lookup. Init finds the offline prize panel
 * and parses the Stage table, and GetStage then searches that table for a chapter and scene pair.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class GameMode  {

    public GameStatus gameStatus;
    public List<BuffType> sceneBuffs;
    public StageInfo currentStage ;


    private static GameMode instance=null;
    /// <summary>
    /// The constructor is private, so GetInstance is the only way to get the object.
    /// </summary>
    GameMode() { }

    public static GameMode GetInstance() {

        if (instance == null) {

            instance = new GameMode();

        }
        return instance;
    
    }


    OfflinePrizePanel offlinePrizePanel;//离线奖励

    
    Stages stages;




    

    /// <summary>
    /// Must run before GetStage, which reads the stages field that is set here.
    /// </summary>
    public void Init() {
        offlinePrizePanel = GameObject.Find("Canvas").transform.Find("OfflinePrizePanel").GetComponent<OfflinePrizePanel>();

        stages = JsonUtility.FromJson<Stages>(Resources.Load<TextAsset>("Stage").text);
    }


    //获取当前关卡
    public StageInfo GetStage(int chapterID, int sceneID) {
        for (int i = 0; i < stages.stageList.Length; i++) {
            if (stages.stageList[i].ChapterID == chapterID && stages.stageList[i].SceneID == sceneID) {
                return stages.stageList[i];
            }
        }
        return null;

    }

    //加载游戏
    public void LoadGame()
    {
    }
    
    //保存游戏
    public void SaveGame() {
        
        
    }

    public void OfflinePrize() {
      
       
    }
}
