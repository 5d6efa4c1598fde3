/*
 * Runs the shirt wardrobe screen, with a spinnable character model and one EquipBox per shirt
 * sorted into three scroll tabs by quality. Init looks up the child objects once, while manager is
 * unset, but it recomputes the owned-shirt speed and strength totals and the per-quality counts on
 * every call. Show and Close both call Init first, so either works even before Start. Show builds
 * the boxes and shows the totals. Close destroys the boxes and saves the game, and Update turns
 * the model from keyboard or touch input.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShirtPanel : MonoBehaviour
{
    private GameManager manager;
    /// <summary>
    /// Three Content parents, indexed by shirt Quality.
    /// </summary>
    private Transform[] content;
    //子面板摆放
    [SerializeField]
    public GameObject box;
    [SerializeField]
    public GameObject mote;
    private GameObject tab1, tab2, tab3;
    private Toggle toggle1, toggle2, toggle3;
    [SerializeField]
    public GameObject[] ballModels;
    public GameObject[] hairModels;
    //终端值显示
    private Text[] text;
    private Text textDesc, textSource, textSpeedTotal, textSpeed, textStrengthTotal, textStrength;
    private Button btnSelect;
    void Init()
    {
        if (!manager)
        {
            // The model is set up with an empty RoleInfo as a Model-type role and stays hidden
            // until Show.
            mote.SetActive(false);
            mote.GetComponent<Role>().Init(new RoleInfo(), RoleType.Model);
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            tab1 = transform.Find("Scroll1").gameObject; tab2 = transform.Find("Scroll2").gameObject; tab3 = transform.Find("Scroll3").gameObject;
            content = new Transform[3];
            content[0] = tab1.transform.Find("Viewport").Find("Content"); content[1] = tab2.transform.Find("Viewport").Find("Content"); content[2] = tab3.transform.Find("Viewport").Find("Content");
            transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            toggle1 = transform.Find("Toggle1").GetComponent<Toggle>();
            toggle1.onValueChanged.AddListener((bool b) => { Tab(b, 0); });
            toggle2 = transform.Find("Toggle2").GetComponent<Toggle>();
            toggle2.onValueChanged.AddListener((bool b) => { Tab(b, 1); });
            toggle3 = transform.Find("Toggle3").GetComponent<Toggle>();
            toggle3.onValueChanged.AddListener((bool b) => { Tab(b, 2); });
            text = new Text[8];
            text[0] = transform.Find("Image1").Find("Text2").GetComponent<Text>();
            text[1] = transform.Find("Image1").Find("Text3").GetComponent<Text>();
            text[2] = transform.Find("Text1").GetComponent<Text>();
            text[5] = transform.Find("Image1").Find("Text4").GetComponent<Text>();
            text[6] = transform.Find("Image1").Find("Text5").GetComponent<Text>();
            text[3] = transform.Find("Image1").Find("Text6").GetComponent<Text>();
            text[4] = transform.Find("Image1").Find("Text7").GetComponent<Text>();
            text[7] = transform.Find("Image1").Find("Text8").GetComponent<Text>();
            btnSelect = transform.Find("Button").GetComponent<Button>();
            // Pads Shirts so every shirt index has a state. With 5 shirts and an empty list this
            // gives [3,0,0,0,0]. With 2 existing entries, indices 2–4 get 0, since i is 0 only
            // when the list started empty.
            if (manager.gameStatus.Shirts.Count < manager.shirtList.shirts.Length)
            {
                for (int i = manager.gameStatus.Shirts.Count; i < manager.shirtList.shirts.Length; i++)
                {
                    if (i == 0)
                    {
                        manager.gameStatus.Shirts.Add(3);
                    }
                    else
                    {
                        manager.gameStatus.Shirts.Add(0);
                    }
                }
            }
        }
        // Totals are zeroed first so repeated Init calls from Show and Close do not pile up.
        manager.shirtSpeed = manager.shirtStrength = 0;
        manager.shirtCount = new int[3];
        manager.shirtCount[0] = manager.shirtCount[1] = manager.shirtCount[2] = 0;
        for (int i = 0; i < manager.shirtList.shirts.Length; i++)
        {
            // Only owned shirts (state above 1) add Speed and Strength, while shirtCount counts
            // every shirt in its quality slot whether owned or not.
            if (manager.gameStatus.Shirts[i] > 1)
            {
                manager.shirtSpeed += manager.shirtList.shirts[i].Speed;
                manager.shirtStrength += manager.shirtList.shirts[i].Strength;
            }
            manager.shirtCount[manager.shirtList.shirts[i].Quality]++;
        }
    }
    /// <summary>
    /// Selects the first box of tab n, shows or hides that tab as b says, and always hides the
    /// other two. content[n] needs at least one child, which Show provides before setting the
    /// toggles.
    /// </summary>
    private void Tab(bool b, int n)
    {
        if (n == 0)
        {
            content[0].GetChild(0).GetComponent<EquipBox>().Click();
            tab1.SetActive(b);
            tab2.SetActive(false);
            tab3.SetActive(false);
        }
        else if (n == 1)
        {
            content[1].GetChild(0).GetComponent<EquipBox>().Click();
            tab2.SetActive(b);
            tab1.SetActive(false);
            tab3.SetActive(false);
        }
        else if (n == 2)
        {
            content[2].GetChild(0).GetComponent<EquipBox>().Click();
            tab3.SetActive(b);
            tab2.SetActive(false);
            tab1.SetActive(false);
        }
    }
    private void Start()
    {
        Init();
    }
    public void Show()
    {
        Init();
        // The model faces forward again on each open.
        mote.transform.Find("body").localEulerAngles = Vector3.zero;
        mote.SetActive(true);
        //开启默认发型
        mote.GetComponent<Role>().ChangePlayerHair(-1);
        for (int i = 0; i < manager.shirtList.shirts.Length; i++)
        {
            GameObject go = Instantiate(box, Vector3.zero, Quaternion.identity);
            go.GetComponent<EquipBox>().SetBox(manager.shirtList.shirts[i], text, btnSelect, mote.GetComponent<Role>());
            // Assigning parent this way keeps world values, so position z, scale and rotation are
            // reset in local space right after.
            go.transform.parent = content[manager.shirtList.shirts[i].Quality];
            go.transform.localPosition = new Vector3(go.transform.position.x, go.transform.position.y, 0);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        toggle1.isOn = true;
        toggle2.isOn = false;
        toggle3.isOn = false;
        // The totals are scaled and rounded for display. Speed 0.0025 shows "+25" (×10000), and
        // strength 0.05 shows "+50" (×1000).
        text[5].text = "+" + Mathf.Round(manager.shirtSpeed * 10000);
        text[6].text = "+" + Mathf.Round(manager.shirtStrength * 1000);
        gameObject.SetActive(true);
        // Called directly because setting isOn to a value it already has does not raise
        // onValueChanged.
        Tab(true, 0);
    }
    public void Close()
    {
        // Init runs first because StartPanel.Show closes this panel, possibly before Start has
        // run.
        Init();
        mote.SetActive(false);
        // Destroy takes effect later in the frame, so childCount stays steady while each loop
        // removes every box, and the next Show will not add duplicates.
        for (int i = 0; i < content[0].childCount; i++)
        {
            Destroy(content[0].GetChild(i).gameObject);
        }
        for (int i = 0; i < content[1].childCount; i++)
        {
            Destroy(content[1].GetChild(i).gameObject);
        }
        for (int i = 0; i < content[2].childCount; i++)
        {
            Destroy(content[2].GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
        // Saves the Shirts list, including any entries Init padded in.
        manager.SaveGame();
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetAxis("Horizontal") > 0)
        {
            if (mote.activeSelf)
            {
                mote.transform.Find("body").localEulerAngles -= new Vector3(0, 1, 0);
            }
        }
        else if (Input.GetAxis("Horizontal") < 0)
        {
            if (mote.activeSelf)
            {
                mote.transform.Find("body").localEulerAngles += new Vector3(0, 1, 0);
            }
        }
        else if (Input.touchCount > 0)
        {
            if (mote.activeSelf)
            {
                mote.transform.Find("body").localEulerAngles -= new Vector3(0, 0.5f, 0) * Input.GetTouch(0).deltaPosition.x;

            }
        }

    }

}
