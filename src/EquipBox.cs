/*
 * Drives one tile in an equipment list for a ball, a hairstyle or a shirt. Which SetBox overload
 * is called decides the kind, and mode remembers it as 0, 1 or 2. Each item's status lives in a
 * shared list on GameManager.gameStatus: 0 shows the black overlay, 1 the video overlay, 2 no
 * overlay and 3 the used overlay, and Update re-reads it every frame so all tiles follow changes.
 * Click clears the selection on every sibling tile, fills the shared detail texts and rewires the
 * shared select button to PutOn, or starts a reward ad for status 1. PutOn and OnAdRes write the
 * status lists that Update then reflects.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipBox : MonoBehaviour
{
    [SerializeField]
    public GameObject[] back;
    [SerializeField]
    public Sprite[] ballIcon;
    [SerializeField]
    public Sprite[] shirtIcon;
    [SerializeField]
    public Sprite[] hairIcon;

    /// <summary>
    /// Supplied by the ball SetBox and shared by every ball tile; indexed by ball ID minus 2000.
    /// </summary>
    [HideInInspector]
    public GameObject[] ballModels;

    /// <summary>
    /// 0 for ball, 1 for hair, 2 for shirt; Click, PutOn, OnAdRes and Update all branch on it.
    /// </summary>
    private int mode;
    private int ID;
    private GameObject used;
    private GameObject video;
    private GameObject black;
    private GameObject selected;

    private Hair bodyHair;
    private GameManager manager;
    private Image icon;

    private EquipStyle equip;
    private ShirtInfo shirtInfo;

    /// <summary>
    /// Shared detail labels: 0 name, 1 description, 2 source or in-use label; shirt mode also
    /// writes indexes 3 to 7, so its array needs at least eight entries.
    /// </summary>
    private Text[] text;
    private Button btnSelect;
    private GameObject star;

    private Role role;

    public void SetBox(EquipStyle style, Text[] texts, Button btn, GameObject[] models)
    {
        // Init runs here because SetBox is called right after Instantiate, before this tile's
        // Start has run.
        Init();
        ballModels = models;
        text = texts;
        btnSelect = btn;
        mode = 0;
        equip = style;

        // Ball IDs start at 2000, so ID 2003 reads status index 3.
        int state = manager.gameStatus.Balls[equip.ID - 2000];

        icon.sprite = ballIcon[equip.ID - 2000];
        // A null button makes a display-only tile: plain background, no overlays, and equip
        // cleared so Update leaves it alone.
        if (btn == null)
        {
            star.SetActive(false);
            back[0].SetActive(true);
            back[1].SetActive(false);
            back[2].SetActive(false);

            selected.SetActive(false);
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);

            equip = null;
            return;
        }

        // Shows this ball's 3D model only when it is the one in use.
        ballModels[equip.ID - 2000].SetActive(state == 3);

        star.SetActive(false);
        back[0].SetActive(true);
        back[1].SetActive(false);
        back[2].SetActive(false);
        selected.SetActive(false);

        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
            return;
        }
        if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
            return;
        }
        if(state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
            return;
        }

        ballModels[equip.ID - 2000].SetActive(true);

        used.SetActive(true);
        video.SetActive(false);
        black.SetActive(false);
    }
    public void SetBox(EquipStyle style, Text[] texts, Button btn, Hair hair)
    {
        Init();
        bodyHair = hair;
        text = texts;
        equip = style;
        // Hair IDs start at 1000, so ID 1002 maps to index 2 in both the icon and status lists.
        icon.sprite = hairIcon[equip.ID - 1000];
        btnSelect = btn;
        mode = 1;

        int state = manager.gameStatus.Hairs[equip.ID - 1000];

        if (btn == null)
        {
            star.SetActive(false);
            back[0].SetActive(true);
            back[1].SetActive(false);
            back[2].SetActive(false);

            selected.SetActive(false);
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);

            equip = null;
            return;
        }

        star.SetActive(false);
        back[0].SetActive(true);
        back[1].SetActive(false);
        back[2].SetActive(false);
        selected.SetActive(false);

        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
            return;
        }
        if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
            return;
        }
        if (state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
            return;
        }

        // A hair in use is applied to the preview body as the tile is built.
        bodyHair.SetHair(equip.ID);

        used.SetActive(true);
        video.SetActive(false);
        black.SetActive(false);
    }
    public void SetBox(ShirtInfo info, Text[] texts, Button btn, Role model)
    {
        Init();
        role = model;
        text = texts;
        btnSelect = btn;
        mode = 2;

        shirtInfo = info;

        // Shirt IDs index the icon and status lists directly, with no offset.
        icon.sprite = shirtIcon[shirtInfo.ID];
        int state = manager.gameStatus.Shirts[shirtInfo.ID];
        star.SetActive(true);
        // Quality picks one of three backgrounds; any other value leaves them as they were.
        if (shirtInfo.Quality == 0)
        {
            back[0].SetActive(true);
            back[1].SetActive(false);
            back[2].SetActive(false);
        }
        else if (shirtInfo.Quality == 1)
        {
            back[0].SetActive(false);
            back[1].SetActive(true);
            back[2].SetActive(false);
        }
        else if (shirtInfo.Quality == 2)
        {
            back[0].SetActive(false);
            back[1].SetActive(false);
            back[2].SetActive(true);
        }

        selected.SetActive(false);

        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
            return;
        }
        if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
            return;
        }
        if (state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
            return;
        }

        used.SetActive(true);
        video.SetActive(false);
        black.SetActive(false);
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        // manager doubles as the initialized flag, so the lookups and the click listener are added
        // only once even though both Start and SetBox call Init.
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            used = transform.Find("used").gameObject;
            video = transform.Find("video").gameObject;
            black = transform.Find("black").gameObject;
            selected = transform.Find("selected").gameObject;
            icon = transform.Find("Icon").GetComponent<Image>();
            transform.GetComponent<Button>().onClick.AddListener(Click);
            star = transform.Find("1").Find("Image").gameObject;
        }
    }

    /// <summary>
    /// Called on every sibling by Click; in ball mode it also hides that ball's model, so after a
    /// click only the clicked ball's model stays visible.
    /// </summary>
    public void Unselect()
    {
        selected.SetActive(false);
        if (mode == 0)
        {
            ballModels[equip.ID - 2000].SetActive(false);
        }
        
    }

    public void Click()
    {
        // Every child of the parent must carry an EquipBox, since each one gets Unselect.
        Transform content = transform.parent;
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).GetComponent<EquipBox>().Unselect();
        }

        if (mode == 0)
        {
            ballModels[equip.ID - 2000].SetActive(true);
            text[0].text = equip.Name;
            text[1].text = equip.Desc;
            text[2].text = equip.Source;
        }
        else if (mode == 1)
        {
            bodyHair.SetHair(equip.ID);
            text[0].text = equip.Name;
            text[1].text = equip.Desc;
            text[2].text = equip.Source;
        }
        else
        {
            // The shirt preview rebuilds the model role with only the shirt set.
            RoleInfo info = new RoleInfo();
            info.Shirt = shirtInfo.ID;
            role.Init(info, RoleType.Model);
            text[0].text = shirtInfo.Name;
            text[1].text = "说明：" + shirtInfo.Desc;
            text[2].text = shirtInfo.Source;
            text[7].text = "所属国家：" + shirtInfo.TeamName;
            // Speed is shown scaled by 10000 and strength by 1000, rounded. For example, a
            // speed of 0.0015 shows as "+15" and a strength of 0.02 as "+20".
            text[3].text = "+" + Mathf.Round(shirtInfo.Speed * 10000).ToString();
            text[4].text = "+" + Mathf.Round(shirtInfo.Strength * 1000).ToString();
        }

        selected.SetActive(true);

        // The overlays set by SetBox or Update decide the branch: black hides the button and
        // leaves the source text as the hint, and video goes straight to a reward ad.
        if (black.activeSelf)
        {
            btnSelect.gameObject.SetActive(false);
            text[2].gameObject.SetActive(true);
            return;
        }
        else if (video.activeSelf)
        {
            text[2].gameObject.SetActive(false);

            btnSelect.gameObject.SetActive(false);
            Advertising();
        }
        else
        {
            // The select button is shared by all tiles, so old listeners are removed; without
            // this, pressing it would also equip previously clicked items.
            btnSelect.onClick.RemoveAllListeners();
            if (mode == 0)
            {
                // Status 3 means the item is already equipped, so the in-use label replaces the
                // button.
                if (manager.gameStatus.Balls[equip.ID - 2000] == 3)
                {
                    text[2].gameObject.SetActive(true);

                    text[2].text = "使用中";
                    btnSelect.gameObject.SetActive(false);
                    return;
                }
                text[2].gameObject.SetActive(false);
                btnSelect.gameObject.SetActive(true);
                btnSelect.onClick.AddListener(PutOn);
            }
            else if (mode == 1)
            {
                if (manager.gameStatus.Hairs[equip.ID - 1000] == 3)
                {
                    text[2].gameObject.SetActive(true);
                    text[2].text = "使用中";
                    btnSelect.gameObject.SetActive(false);
                    return;
                }
                text[2].gameObject.SetActive(false);
                btnSelect.gameObject.SetActive(true);
                btnSelect.onClick.AddListener(PutOn);
            }
            else
            {
                if (manager.gameStatus.Shirts[shirtInfo.ID] == 3)
                {
                    text[2].gameObject.SetActive(true);
                    text[2].text = "使用中";
                    btnSelect.gameObject.SetActive(false);
                    return;
                }
                text[2].gameObject.SetActive(false);
                btnSelect.gameObject.SetActive(true);
                btnSelect.onClick.AddListener(PutOn);
            }
        }
    }

    /// <summary>
    /// Demotes every entry at status 3 to 2 before marking this one 3, so exactly one item in the
    /// category is equipped afterwards; e.g. Balls [3,2,0] with ball 2001 chosen becomes [2,3,0].
    /// </summary>
    private void PutOn()
    {
        if(mode == 0)
        {
            for (int i = 0; i < manager.gameStatus.Balls.Count; i++)
            {
                if(manager.gameStatus.Balls[i] == 3)
                {
                    manager.gameStatus.Balls[i] = 2;
                }
            }

            manager.gameStatus.Balls[equip.ID - 2000] = 3;

        }
        else if(mode == 1)
        {
            for (int i = 0; i < manager.gameStatus.Hairs.Count; i++)
            {
                if (manager.gameStatus.Hairs[i] == 3)
                {
                    manager.gameStatus.Hairs[i] = 2;
                }
            }

            manager.gameStatus.Hairs[equip.ID - 1000] = 3;
            // Hair and shirt changes are also pushed to the player; a ball only changes its
            // status.
            manager.player.ChangePlayerHair(equip.ID);
        }
        else
        {
            for (int i = 0; i < manager.gameStatus.Shirts.Count; i++)
            {
                if (manager.gameStatus.Shirts[i] == 3)
                {
                    manager.gameStatus.Shirts[i] = 2;
                }
            }

            manager.gameStatus.Shirts[shirtInfo.ID] = 3;
            manager.player.ChangePlayerShirt(shirtInfo.ID);
        }
        btnSelect.gameObject.SetActive(false);
        text[2].text = "使用中";
        text[2].gameObject.SetActive(true);

        used.SetActive(true);
    }
    void Advertising()
    {
        // OnAdRes receives whether the reward ad completed.
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Jiesuozhuangban, OnAdRes);
    }
    void OnAdRes(bool bRes)
    {
        if (bRes)
        {
            if (mode == 0)
            {
                // Status 2 unlocks the item without equipping it.
                manager.gameStatus.Balls[equip.ID - 2000] = 2;
                manager.SetTip("恭喜获得【 " + manager.ballList.balls[equip.ID - 2000].Name + "】");
            }
            else if (mode == 1)
            {
                manager.gameStatus.Hairs[equip.ID - 1000] = 2;
                manager.SetTip("恭喜获得【 " + manager.hairList.hairs[equip.ID - 1000].Name + "】");
            }
            else
            {
                manager.SetTip("恭喜获得【 " + manager.shirtList.shirts[shirtInfo.ID].Name + "】");
                manager.gameStatus.Shirts[shirtInfo.ID] = 2;

                // Each unlocked shirt adds its bonuses to running totals on the manager, shown
                // with the same scaling as the single-shirt values.
                manager.shirtSpeed += manager.shirtList.shirts[shirtInfo.ID].Speed;
                manager.shirtStrength += manager.shirtList.shirts[shirtInfo.ID].Strength;
                text[5].text = "+" + Mathf.Round(manager.shirtSpeed * 10000).ToString();
                text[6].text = "+" + Mathf.Round(manager.shirtStrength * 1000).ToString();
            }
            video.SetActive(false);
            btnSelect.gameObject.SetActive(true);
            // Rewired here because the button was hidden with no listener when the video tile was
            // clicked.
            btnSelect.onClick.RemoveAllListeners();
            btnSelect.onClick.AddListener(PutOn);

        }
        else
        {
            btnSelect.gameObject.SetActive(false);
        }
    }
    private void UpdateShirt(float min1,float min2,float max1,float max2)
    {

    }

    void Update()
    {
        // Shirt SetBox never sets equip and display-only tiles clear it, so only ball and hair
        // tiles with a button are refreshed here.
        if (equip != null)
        {
            int state = 0;
            if (mode == 0)
            {
                state = manager.gameStatus.Balls[equip.ID - 2000];
            }
            else if (mode == 1)
            {
                state = manager.gameStatus.Hairs[equip.ID - 1000];
            }
            else
            {
                state = manager.gameStatus.Shirts[shirtInfo.ID];
            }

            // Same status-to-overlay mapping as SetBox, re-applied each frame; e.g. after PutOn on
            // another tile, this tile reads 2 and drops its used overlay.
            if (state == 0)
            {
                used.SetActive(false);
                video.SetActive(false);
                black.SetActive(true);
                return;
            }
            if (state == 1)
            {
                used.SetActive(false);
                video.SetActive(true);
                black.SetActive(false);
                return;
            }
            if (state == 2)
            {
                used.SetActive(false);
                video.SetActive(false);
                black.SetActive(false);
                return;
            }


            used.SetActive(true);
            video.SetActive(false);
            black.SetActive(false);
        }
    }
}
