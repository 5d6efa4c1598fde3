/*
 * In-match HUD. Start caches child widgets, and Play fills team names and flags, places the
 * special-skill glow and rebuilds the 16 buff slots from chapter and scene buffs. Update mirrors
 * goals, countdown and power each frame and ends the match through GameManager when time runs out.
 * FixedUpdate runs the countdown and sways the hint marker, which SetTip reveals after a long
 * streak.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayPanel : MonoBehaviour
{
    [HideInInspector]
    public Text GoalText;
    [HideInInspector]
    public Text timeText;
    [SerializeField]
    public BuffImage[] buffImages;
    [SerializeField]
    public GameObject uniqueSkillShine;
    GameManager manager;
    Text opponentName, playerTeam;
    Image image1, image2;
    Transform tip;
    Image flag2, flag1;
    float dirButton;

    private void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.Find("Fire").GetComponent<Button>().onClick.AddListener(Fire);
        image1 = transform.Find("Fire").GetComponent<Image>();
        image2 = transform.Find("Fire").Find("Icon").GetComponent<Image>();
        opponentName = transform.Find("Team1").GetComponent<Text>();
        playerTeam = transform.Find("Team0").GetComponent<Text>();
        flag2 = transform.Find("flag2").GetComponent<Image>();
        flag1 = transform.Find("flag1").GetComponent<Image>();
        tip = transform.Find("tip");
        GoalText = transform.Find("GoalText").GetComponent<Text>();
        timeText = transform.Find("TimeText").GetComponent<Text>();
        dirButton = 1f;
    }

    /// <summary>
    /// 游戏开始后，界面有些需要改变的内容 
    /// </summary>
    public void Play()
    {
        // Names are matched by equality against allTeamNames, whose index also picks the flag
        // sprite; an unmatched name leaves the previous flag in place.
        for (int i = 0; i < manager.allTeamNames.Length; i++)
        {
            if (manager.allTeamNames[i] == manager.currentStage.Team)
            {
                flag2.sprite = manager.allTeamFlags[i];
            }
            if (manager.allTeamNames[i] == manager.player.roleInfo.Team)
            {
                flag1.sprite = manager.allTeamFlags[i];
                playerTeam.text = manager.player.roleInfo.Team;
            }
        }
        Vector3 pos = transform.Find("Fire").position;
        // Midpoint between the camera and the fire button in world space.
        pos = (Camera.main.transform.position + pos) / 2;
        uniqueSkillShine.transform.position = pos;
        uniqueSkillShine.SetActive(false);
        opponentName.text = manager.currentStage.Team;
        gameObject.SetActive(true);
        for (int i = 0; i < 16; i++)
        {
            buffImages[i].Clear();
        }
        for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
        {
            AddBuff(manager.gameStatus.ChapterBuffs[i]);
        }
        for (int i = 0; i < manager.sceneBuffs.Count; i++)
        {
            AddBuff(manager.sceneBuffs[i]);
        }
    }

    public void Close()
    {
        uniqueSkillShine.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        GoalText.text = manager.goalNumber.ToString();
        float time = Mathf.Ceil(manager.time);
        // The countdown is shown as its ceiling with a fixed suffix, so 12.3 becomes 13:00.
        timeText.text = time.ToString() + ":00";
        float f;
        // Power runs from 0 to 100 and maps to a fill of 0 to 1, so 75 gives 0.75 on both images.
        image2.fillAmount = f = manager.player.GetPower() / 100f;
        image1.fillAmount = f;
        if (manager.player.GetPower() >= 100f) uniqueSkillShine.SetActive(true);
        // Ceil is 0 for any time in (-1, 0], so the match ends as soon as the countdown reaches
        // zero.
        if (Mathf.Ceil(manager.time) == 0)
        {
            manager.Over();
        }
    }

    private void FixedUpdate()
    {
        // Counts in fixed steps of 0.03 each and pauses while freeze is set or the VS panel is up.
        if (!manager.freeze && !manager.vsPanel.gameObject.activeSelf)
            manager.time -= 0.03f;
        tip.localPosition += new Vector3(dirButton, 0, 0);
        // Moves one unit per fixed step and reverses past 30.1 or below -30.
        if (tip.localPosition.x > 30.1f || tip.localPosition.x < -30f)
        {
            dirButton = -dirButton;
        }
    }

    public void AddBuff(BuffType t)
    {

        // Slots are scanned in order: the first inactive slot reached starts the buff at count 1,
        // an active slot of the same type stacks it, and with all 16 active and none matching the
        // buff is dropped.
        for (int i = 0; i < 16; i++)
        {
            if (buffImages[i].gameObject.activeSelf == false)
            {
                buffImages[i].SetBuff(t, 1);
                return;
            }
            else if (buffImages[i].type == t)
            {
                buffImages[i].AddBuff();
                return;
            }
        }
    }

    private void Fire()
    {
        uniqueSkillShine.SetActive(false);
        manager.player.Fire();
    }

    //加一个辅助提示
    int tipNum;
    public void SetTip(bool b)
    {
        if (b)
        {
            tipNum++;
        }
        else
        {
            tipNum = 0;
        }
        // Counts consecutive true calls, and any false resets the count, so the hint appears on
        // the 201st true call in a row.
        if (tipNum > 200)
        {
            tip.gameObject.SetActive(true);
        }
        else
        {
            tip.gameObject.SetActive(false);
        }
    }
}
