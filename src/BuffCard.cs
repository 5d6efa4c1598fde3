/*
 * Displays one buff as a card, with its icon, two quality frames and short and long descriptions,
 * all read from manager.buffs.buffList at the BuffType index. mode sets the card's role: with 0
 * the card itself is a clickable button and the reselect control is hidden; otherwise the button
 * is disabled and SetBuff shows the reselect control.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffCard : MonoBehaviour
{
    [SerializeField]
    public Sprite[] images;
    [SerializeField]
    public Sprite[] qualities1;
    [SerializeField]
    public Sprite[] qualities2;
    [SerializeField]
    public Image image;
    [SerializeField]
    public Image quality1;
    [SerializeField]
    public Image quality2;
    [SerializeField]
    public GameObject reselect;
    [SerializeField]
    public Text description;
    /// <summary>
    /// 0 for a selectable card; any other value for a listed card with a reselect control.
    /// </summary>
    [SerializeField]
    public int mode;
    [HideInInspector]
    public BuffType type;

    Text shortName;
    GameManager manager;
    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        shortName = transform.Find("Panel").Find("Text").GetComponent<Text>();
        if(mode == 0)
        {
            GetComponent<Button>().enabled = true;
            reselect.SetActive(false);
        }
        else
        {
            GetComponent<Button>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetBuff(BuffType t)
    {
        // SetBuff can be called before Start, so the lookups are done here too.
        if(!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            shortName = transform.Find("Panel").Find("Text").GetComponent<Text>();
        }
        // BuffType.Normal leaves the card showing its previous buff and type.
        if(t != BuffType.Normal)
        {
            type = t;
            if(mode == 0)
            {
                GetComponent<Button>().enabled = true;
                reselect.SetActive(false);
            }
            else
            {
                GetComponent<Button>().enabled = false;
                reselect.SetActive(true);
            }
            image.sprite = images[(int)t];
            // Quality starts at 1, so quality 1 selects sprite index 0.
            quality1.sprite = qualities1[manager.buffs.buffList[(int)t].Quality - 1];
            quality2.sprite = qualities2[manager.buffs.buffList[(int)t].Quality - 1];
            shortName.text = manager.buffs.buffList[(int)t].ShortDesc;
            description.text = manager.buffs.buffList[(int)t].LongDesc;
        }
    }
}
