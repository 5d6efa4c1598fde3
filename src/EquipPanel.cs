/*
 * Hosts the equipment screen with two tabs: balls, shown with mote1, and hairstyles, previewed on
 * mote2. Init locates the scroll contents, detail texts and shared select button once and pads the
 * saved status lists to the catalog sizes. Show builds one EquipBox tile per ball and hair,
 * handing every tile the same texts and button, then opens the ball tab, whose Tab call clicks the
 * first tile. Close destroys the tiles, hides the models and saves the game. Update turns the
 * visible model from the keyboard axis or a touch drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipPanel : MonoBehaviour
{
    [SerializeField]
    public GameObject box;
    [SerializeField]
    public GameObject mote2;
    [SerializeField]
    public GameObject mote1;
    [SerializeField]
    public GameObject[] ballModels;
    [SerializeField]
    public Hair bodyHair;

    private GameManager manager;
    private Transform content1;
    private Transform content2;
    private GameObject tab1;
    private GameObject tab2;
    private Toggle toggle;
    private Text[] text;
    private Button btnSelect;

    private void Init()
    {
        if (!manager)
        {
            mote1.SetActive(false);
            mote2.SetActive(false);

            manager = GameObject.Find("GameManager").GetComponent<GameManager>();  
            tab1 = transform.Find("Scroll1").gameObject;
            tab2 = transform.Find("Scroll2").gameObject;
            content1 = tab1.transform.Find("Viewport").Find("Content");
            content2 = tab2.transform.Find("Viewport").Find("Content");
            transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            toggle = transform.Find("Toggle1").GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(b => { Tab(b); });
            // Only three labels (name, description, source), which fill the ball and hair tiles'
            // text[0] to text[2].
            text = new Text[3];
            text[0] = transform.Find("Text2").GetComponent<Text>();
            text[1] = transform.Find("Text3").GetComponent<Text>();
            text[2] = transform.Find("Text1").GetComponent<Text>();
            btnSelect = transform.Find("Button").GetComponent<Button>();

            // Pads the hair status list to the catalog length; a fresh list gets index 0 at status
            // 3 (equipped) and the rest 0, e.g. an empty list with three hairs gives [3,0,0],
            // while a list of two grows with zeros only.
            if (manager.gameStatus.Hairs.Count < manager.hairList.hairs.Length)
            {
                for (int i = manager.gameStatus.Hairs.Count; i < manager.hairList.hairs.Length; i++)
                {
                    if (i == 0)
                    {
                        manager.gameStatus.Hairs.Add(3);
                    }
                    else
                    {
                        manager.gameStatus.Hairs.Add(0);
                    }
                }
            }

            // Balls are padded the same way.
            if (manager.gameStatus.Balls.Count < manager.ballList.balls.Length)
            {
                for (int i = manager.gameStatus.Balls.Count; i < manager.ballList.balls.Length; i++)
                {
                    if (i == 0)
                    {
                        manager.gameStatus.Balls.Add(3);
                    }
                    else
                    {
                        manager.gameStatus.Balls.Add(0);
                    }
                }
            }
        }
    }

    private void Tab(bool b)
    {
        // Toggle on means the ball tab; either branch clicks the first tile so the details and
        // button match a selection, which needs that content to hold at least one tile.
        if (b)
        {
            mote1.SetActive(true);
            mote2.SetActive(false);
            tab1.SetActive(true);
            tab2.SetActive(false);
            content1.GetChild(0).GetComponent<EquipBox>().Click();
        }
        else
        {
            mote1.SetActive(false);
            mote2.SetActive(true);
            tab1.SetActive(false);
            tab2.SetActive(true);
            content2.GetChild(0).GetComponent<EquipBox>().Click();
        }
    }

    void Start()
    {
        Init();
    }

    public void Show()
    {
        // Both previews start from a fixed facing each time the panel opens.
        mote2.transform.Find("body").localEulerAngles = Vector3.zero;
        mote1.transform.localEulerAngles = new Vector3(0, 180, 0);

        foreach (var a in manager.ballList.balls)
        {
            GameObject b = Instantiate(box, Vector3.zero, Quaternion.identity);
            b.GetComponent<EquipBox>().SetBox(a, text, btnSelect, ballModels);

            b.transform.parent = content1;
            b.transform.localPosition = new Vector3(b.transform.position.x, b.transform.position.y, 0);
            b.transform.localScale = new Vector3(1, 1, 1);
            b.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        foreach (var a in manager.hairList.hairs)
        {
            GameObject b = Instantiate(box, Vector3.zero, Quaternion.identity);
            b.GetComponent<EquipBox>().SetBox(a, text, btnSelect, bodyHair);

            b.transform.parent = content2;
            b.transform.localPosition = new Vector3(b.transform.position.x, b.transform.position.y, 0);
            b.transform.localScale = new Vector3(1, 1, 1);
            b.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        // A Toggle raises onValueChanged only on a change, so Tab is also called directly to
        // select the first ball even when the toggle was already on.
        toggle.isOn = true;
        Tab(toggle.isOn);
        RoleInfo myRoleInfo = new RoleInfo();
        // mote2 is rebuilt wearing the player's current shirt.
        myRoleInfo.Shirt = manager.player.roleInfo.Shirt;
        mote2.GetComponent<Role>().Init(myRoleInfo, RoleType.Model);
        gameObject.SetActive(true);
    }
    public void Close()
    {
        Init();
        mote1.SetActive(false);
        mote2.SetActive(false);

        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs.
        for (int i = 0; i < content1.childCount; i++)
        {
            Destroy(content1.GetChild(i).gameObject);
        }
        for (int i = 0; i < content2.childCount; i++)
        {
            Destroy(content2.GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
        // Status changes made by the tiles are saved on close.
        manager.SaveGame();
    }

    void Update()
    {
        // The keyboard turns the active preview one degree per frame; mote2 turns its body child,
        // while mote1 turns as a whole.
        if(Input.GetAxis("Horizontal") > 0)
        {
            if (mote2.activeSelf)
            {
                mote2.transform.Find("body").localEulerAngles -= new Vector3(0, 1, 0);
            }else if (mote1.activeSelf)
            {
                mote1.transform.localEulerAngles -= new Vector3(0, 1, 0);
            }
        }
        else if(Input.GetAxis("Horizontal") < 0)
        {
            if (mote2.activeSelf)
            {
                mote2.transform.Find("body").localEulerAngles += new Vector3(0, 1, 0);
            }
            else if (mote1.activeSelf)
            {
                mote1.transform.localEulerAngles += new Vector3(0, 1, 0);
            }
        }
        else
        {
            // A touch drag turns by half a degree per pixel of the first touch's x movement, e.g.
            // 10 pixels right gives -5 degrees.
            if(Input.touchCount > 0)
            {
                if (mote2.activeSelf)
                {
                    mote2.transform.Find("body").localEulerAngles -= new Vector3(0, 0.5f, 0) * Input.GetTouch(0).deltaPosition.x;
                }
                else if (mote1.activeSelf)
                {
                    mote1.transform.localEulerAngles -= new Vector3(0, 0.5f, 0) * Input.GetTouch(0).deltaPosition.x;
                }
            }
        }
    }
}
