/*
 * Fills a small match card for entry n of the saved VsList: both team flags, the goal count, and
 * an ordinal match label.
 */
using UnityEngine;
using UnityEngine.UI;

public class VsMiniPanel : MonoBehaviour
{
    private GameManager manager;
    [SerializeField]
    public Image flag1;
    [SerializeField]
    public Image flag2;
    [SerializeField]
    public Text text1;
    [SerializeField]
    public Text text2;

    // Use this for initialization
    void Start()
    {
    }

    public void SetVs(int n)
    {
        // Found on the first call and reused on later calls.
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        // allTeamNames and allTeamFlags are parallel arrays; a team name with no match leaves its
        // flag sprite unchanged.
        for (int i = 0; i < manager.allTeamNames.Length; ++i)
        {
            if (manager.allTeamNames[i] == manager.player.roleInfo.Team)
            {
                flag1.sprite = manager.allTeamFlags[i];
            }
            if (manager.allTeamNames[i] == manager.gameStatus.VsList[n].Team)
            {
                flag2.sprite = manager.allTeamFlags[i];
            }
        }
        // Shows the entry's Goal against a fixed 0.
        text2.text = manager.gameStatus.VsList[n].Goal.ToString() + ":0";
        // Values of n from 0 to 8 get their own label; any other n, including negatives or values
        // above 9, gets the tenth label.
        switch (n)
        {
            case 0:
                text1.text = "第一场";
                break;
            case 1:
                text1.text = "第二场";
                break;
            case 2:
                text1.text = "第三场";
                break;
            case 3:
                text1.text = "第四场";
                break;
            case 4:
                text1.text = "第五场";
                break;
            case 5:
                text1.text = "第六场";
                break;
            case 6:
                text1.text = "第七场";
                break;
            case 7:
                text1.text = "第八场";
                break;
            case 8:
                text1.text = "第九场";
                break;
            default:
                text1.text = "第十场";
                break;
        }
    }
}
