/*
 * A shop button that raises one of three player stats, chosen by type: 0 ShootSpeedUpLevel, 1
 * MoveSpeedUpLevel, 2 UniqueSkillLevel. Update redraws the button every frame from current gold
 * and the growth table. Click applies the same three-way test to pay gold, offer a reward ad, or
 * open the free-gold panel, and OnAdResult grants the level when the ad reports success. Any level
 * gain sets imgPos to 0, which starts OnGUI floating the type's image up from the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpCard : MonoBehaviour
{
    private GameManager manager;
    private Text title;
    [SerializeField]
    public int type;
    /// <summary>
    /// Floating images, one per type, drawn by OnGUI after a level gain.
    /// </summary>
    public Texture2D[] img;
    /// <summary>
    /// Height offset above the player for the floating image; only values in [0, 2) are drawn, so
    /// -1 keeps it hidden until a level gain resets it to 0.
    /// </summary>
    private float imgPos = -1;
    private string _adKey;

    // Use this for initialization
    void Start()
    {
        // Start runs before the first Update, so manager and title are set when Update reads them.
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        title = transform.Find("Button").Find("Text").GetComponent<Text>();
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(Click);
    }

    /// <summary>
    /// Passed as the result callback to ShowRewardAd in Click.
    /// </summary>
    private void OnAdResult(bool bRes)
    {
        // On success the level rises without spending gold or counting toward UpNumPerDay, and the
        // game is saved; a false result changes nothing.
        if (bRes)
        {
            // Types other than 0 and 1 all fall through to UniqueSkillLevel.
            if (type == 0)
            {
                manager.gameStatus.ShootSpeedUpLevel++;
            }
            else if (type == 1)
            {
                manager.gameStatus.MoveSpeedUpLevel++;
            }
            else
            {
                manager.gameStatus.UniqueSkillLevel++;
            }
            // After the level change, the player, tip and save are updated in that order; Click's
            // gold path calls only UpLevel.
            manager.player.UpLevel();
            manager.SetTip(true);
            manager.SaveGame();
            // Starts the floating-image rise.
            imgPos = 0;
        }
    }

    /// <summary>
    /// Maps type to its reward-ad key; an unmatched type keeps the type-0 key.
    /// </summary>
    private string GetAdKeyWithType()
    {
        string adKey = CmdConst.AD_LiLiang;
        switch (type)
        {
            case 0:
                adKey = CmdConst.AD_LiLiang;
                break;
            case 1:
                adKey = CmdConst.AD_SuDu;
                break;
            case 2:
                adKey = CmdConst.AD_DaZhao;
                break;
        }
        return adKey;
    }

    void Click()
    {
        // The key is stored before branching so the ad request below uses the one for this card's
        // type.
        _adKey = GetAdKeyWithType();
        if (type == 0)
        {
            // Cost is read at index level minus 1, so level 1 pays growth[0]; level 29, the last
            // buyable one, reads growth[28], so the table needs 29 entries for this stat.
            if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
            {
                // Gold is deducted before the level rises, so the cost is read at the old level.
                manager.AddGold(-manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost);
                manager.gameStatus.ShootSpeedUpLevel++;
                // UpNumPerDay counts only gold purchases; OnAdResult does not touch it.
                manager.gameStatus.UpNumPerDay++;
                manager.player.UpLevel();
                imgPos = 0;
            }
            else
            {
                // Being short of the cost by at most 1000 gold offers a reward ad instead; e.g.
                // cost 5000 with 4500 gold gives 5500 ≥ 5000 and shows an ad, while 3000 gold
                // gives 4000 and opens FreeGoldPanel.
                if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
                {
                    ADSManager.Instance.ShowRewardAd(_adKey, OnAdResult);
                }
                else
                {
                    // Transform.Find also finds inactive children, so the panel object is found
                    // here even while hidden.
                    GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>().Show();
                }
            }
        }
        else if (type == 1)
        {
            // Same flow as type 0, using MoveSpeedUpLevel and MoveSpeedUpCost.
            if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
            {
                manager.AddGold(-manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost);
                manager.gameStatus.MoveSpeedUpLevel++;
                manager.gameStatus.UpNumPerDay++;
                manager.player.UpLevel();
                imgPos = 0;
            }
            else
            {
                if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
                {
                    ADSManager.Instance.ShowRewardAd(_adKey, OnAdResult);
                }
                else
                {
                    GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>().Show();
                }
            }
        }
        else if (type == 2)
        {
            // These label and icon changes only last until the next Update, which rewrites the
            // title with its own type-2 text.
            title.text = "大招等级 LV:" + manager.gameStatus.UniqueSkillLevel.ToString();
            transform.Find("Button").Find("Image1").gameObject.SetActive(false);
            transform.Find("Button").Find("Image3").gameObject.SetActive(false);
            transform.Find("Button").Find("Image5").gameObject.SetActive(true);
            // Update caps type 2 at level 10, so clicks reach at most growth[8] here and the table
            // needs 9 UniqueSkillCost entries.
            if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
            {
                manager.AddGold(-manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost);
                manager.gameStatus.UniqueSkillLevel++;
                manager.gameStatus.UpNumPerDay++;
                manager.player.UpLevel();
                imgPos = 0;
            }
            else
            {
                if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
                {
                    ADSManager.Instance.ShowRewardAd(_adKey, OnAdResult);
                }
                else
                {
                    GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>().Show();
                }
            }
        }
    }

    /// <summary>
    /// Draws while imgPos is in [0, 2), moving the image up by 0.006 world units per OnGUI call, so
    /// a full rise takes about 334 calls; OnGUI can run several times per frame, so the speed
    /// follows the event count.
    /// </summary>
    void OnGUI()
    {
        if (imgPos < 2 && imgPos >= 0)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(manager.player.transform.position + new Vector3(0, imgPos, 0));
            // WorldToScreenPoint measures y from the bottom and GUI from the top, so y is flipped.
            pos = new Vector2(pos.x, Screen.height - pos.y);
            // The rect is 0.3 by 0.1 screen widths, offset by half of each so it is centred on the
            // point above the player.
            GUI.DrawTexture(new Rect(pos.x - Screen.width * 0.15f, pos.y - Screen.width * 0.05f, Screen.width * 0.3f, Screen.width * 0.1f), img[type]);
            imgPos += 0.006f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame picks the icon and label for the type, then one of four button states: maxed,
        // affordable, within 1000 gold of the cost, or further short.
        if (type == 0)
        {
            transform.Find("Button").Find("Image1").gameObject.SetActive(true);
            transform.Find("Button").Find("Image3").gameObject.SetActive(false);
            transform.Find("Button").Find("Image5").gameObject.SetActive(false);
            title.text = "踢球力度 LV:" + manager.gameStatus.ShootSpeedUpLevel.ToString();
            // Level 30 is the cap for this stat: the cost and ad parts hide, Text3 shows, and the
            // Button component is disabled, which stops onClick, so Click never reads growth past
            // index 28.
            if (manager.gameStatus.ShootSpeedUpLevel >= 30)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(true);
                transform.Find("Button").GetComponent<Button>().enabled = false;
            }
            else
            {
                // Affordable: the cost is shown in black on Image2 and Text1, matching Click's
                // direct-purchase test.
                if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
                {
                    transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                    transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                    // Cost text is rewritten every frame so it follows the current level.
                    transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost.ToString();
                    transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.black;
                    transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                    transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                    transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                }
                else
                {
                    // Within 1000 of the cost: Image4 and Text2 replace the cost, matching Click's
                    // reward-ad branch.
                    if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
                    {
                        transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                        transform.Find("Button").Find("Image4").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text2").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                    }
                    else
                    {
                        // More than 1000 short: the cost is shown in red, and Click opens
                        // FreeGoldPanel.
                        transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost.ToString();
                        transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.red;
                        transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (type == 1)
        {
            // Type 1 repeats the type-0 layout with MoveSpeedUpLevel, the same cap of 30, and
            // Image3 as its icon.
            title.text = "跑动速度 LV:" + manager.gameStatus.MoveSpeedUpLevel.ToString();
            transform.Find("Button").Find("Image1").gameObject.SetActive(false);
            transform.Find("Button").Find("Image3").gameObject.SetActive(true);
            transform.Find("Button").Find("Image5").gameObject.SetActive(false);
            if (manager.gameStatus.MoveSpeedUpLevel >= 30)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(true);
                // Nothing in this script re-enables the Button, so the card stays inert once
                // maxed.
                transform.Find("Button").GetComponent<Button>().enabled = false;
            }
            else
            {
                if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
                {
                    transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                    transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                    transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost.ToString();
                    transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.black;
                    transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                    transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                    transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                }
                else
                {
                    if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
                    {
                        transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                        transform.Find("Button").Find("Image4").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text2").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                    }
                    else
                    {
                        transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost.ToString();
                        transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.red;
                        transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (type == 2)
        {
            // Type 2 uses UniqueSkillLevel with a lower cap of 10 and Image5 as its icon.
            title.text = "必杀射门 LV:" + manager.gameStatus.UniqueSkillLevel.ToString();
            transform.Find("Button").Find("Image1").gameObject.SetActive(false);
            transform.Find("Button").Find("Image3").gameObject.SetActive(false);
            transform.Find("Button").Find("Image5").gameObject.SetActive(true);
            if (manager.gameStatus.UniqueSkillLevel >= 10)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(true);
                transform.Find("Button").GetComponent<Button>().enabled = false;
            }
            else
            {
                // Same three cost states as above, driven by UniqueSkillCost at index level minus
                // 1.
                if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
                {
                    transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                    transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                    transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost.ToString();
                    transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.black;
                    transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                    transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                    transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                }
                else
                {
                    if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
                    {
                        transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                        transform.Find("Button").Find("Image4").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text2").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                    }
                    else
                    {
                        // Red cost again marks a gap of more than 1000 gold.
                        transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                        transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost.ToString();
                        transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.red;
                        transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                        transform.Find("Button").Find("Text3").gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
