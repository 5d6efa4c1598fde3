/*
 * Shows a buff icon with a quality frame and, in tagged mode, a stack count drawn from the number
 * sprites. count grows on every SetBuff and AddBuff call and is reset only by Clear, which also
 * hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffImage : MonoBehaviour
{
    [SerializeField]
    public Sprite[] images;
    [SerializeField]
    public Sprite[] qualities;
    [SerializeField]
    public Sprite[] number;
    [SerializeField]
    public Image image;
    [SerializeField]
    public Image quality;
    [SerializeField]
    public Image mul;
    [SerializeField]
    public Image num;
    [SerializeField]
    public Image brightness;
    [SerializeField]
    public BuffType type;

    GameManager manager;
    int mode;
    int count;
    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void Clear()
    {
        this.gameObject.SetActive(false);
        count = 0;
    }

    public void AddBuff()
    {
        count++;
        // Count n shows number[n - 1], so count 1 uses number[0] and count 3 number[2].
        num.sprite = number[count - 1];
    }

    public void SetBuff(BuffType t, int tag)
    {
        if(!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        if(t != BuffType.Normal)
        {
            this.gameObject.SetActive(true);
            count++;
            type = t;
            // Tag 1 shows the multiplier and the count; any other tag hides them and enables the
            // brightness overlay instead.
            if(tag == 1)
            {
                brightness.enabled = false;
                num.sprite = number[count - 1];
                mul.enabled = true;
                num.enabled = true;
            }
            else
            {
                brightness.enabled = true;
                mul.enabled = false;
                num.enabled = false;
            }
            
            image.sprite = images[(int)t];
            // Quality starts at 1, so quality 1 maps to qualities[0].
            quality.sprite = qualities[manager.buffs.buffList[(int)t].Quality - 1];
        }
    }
}
