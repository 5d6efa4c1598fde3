/*
 * Builds and shows a two-tab task list from the GameManager's task table. Init lazily caches UI
 * parts and pads the saved per-task state list. Check needs Init to have run first; it creates one
 * card per visible task under one of two scroll contents, and Close destroys those cards. The
 * toggle drives Tab, which picks the visible scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TaskPanel : MonoBehaviour
{
    private GameManager manager;
    [SerializeField]
    public GameObject taskCard;
    private Transform content1;
    private Transform content2;
    private GameObject tab1;
    private GameObject tab2;
    private Transform root;
    private Toggle toggle;

    void Init()
    {
        // A null manager marks first use, so the lookups, listener registration and padding below
        // happen once per instance.
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            root = transform.Find("Panel");
            tab1 = root.Find("Scroll1").gameObject;
            tab2 = root.Find("Scroll2").gameObject;
            content1 = tab1.transform.Find("Viewport").Find("Content");
            content2 = tab2.transform.Find("Viewport").Find("Content");
            root.Find("close").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            toggle = root.Find("Toggle1").GetComponent<Toggle>();
            toggle.onValueChanged.AddListener((b) => Tab(b));
            // Appends one state per task missing from the saved list and keeps the existing ones;
            // e.g. 3 saved and 5 defined appends indexes 3 and 4, each set to 1 when Type is 1 or
            // OpenCondition is 0, else 0.
            if (manager.gameStatus.Tasks.Count < manager.taskList.tasks.Length)
                for (int i = manager.gameStatus.Tasks.Count; i < manager.taskList.tasks.Length; ++i)
                {
                    var task = manager.taskList.tasks[i];
                    if (task.Type == 1)
                        manager.gameStatus.Tasks.Add(1);
                    else
                        if (task.OpenCondition == 0)
                        manager.gameStatus.Tasks.Add(1);
                    else
                        manager.gameStatus.Tasks.Add(0);
                }
        }
    }

    public bool Check()
    {
        bool havenew = false;
        foreach (var task in manager.taskList.tasks)
        {
            // Tab 1 tasks always get a card; other tasks get one only when their saved state at
            // index ID minus 1 is 1, so IDs must run from 1 in list order.
            if (task.Tab == 1)
            {
                GameObject card = Instantiate(taskCard, Vector3.zero, Quaternion.identity);
                if (card.GetComponent<TaskCard>().SetTask(task))
                {
                    havenew = true;
                }
                card.transform.parent = content1;
                // Local z, scale and rotation are reset so the card fits the scroll content.
                card.transform.localPosition = new Vector3(card.transform.position.x, card.transform.position.y, 0);
                card.transform.localScale = new Vector3(1, 1, 1);
                card.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                if (manager.gameStatus.Tasks[task.ID - 1] == 1)
                {
                    GameObject card = Instantiate(taskCard, Vector3.zero, Quaternion.identity);
                    if (card.GetComponent<TaskCard>().SetTask(task))
                    {
                        havenew = true;
                    }
                    card.transform.parent = content2;
                    card.transform.localPosition = new Vector3(card.transform.position.x, card.transform.position.y, 0);
                    card.transform.localScale = new Vector3(1, 1, 1);
                    card.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }
            }
        }
        return havenew;
    }

    public void Show()
    {
        Init();
        Check();
        // Assigning isOn only raises onValueChanged when the value changes, so Tab is also called
        // directly to force the first tab visible.
        Tab(toggle.isOn = true);
        gameObject.SetActive(true);
        StartCoroutine(Popup());
    }

    public void Close()
    {
        gameObject.SetActive(false);
        Init();
        // Destroy is deferred to frame end, so childCount holds while looping and every card is
        // removed.
        for (int i = 0; i < content1.childCount; ++i)
        {
            Destroy(content1.GetChild(i).gameObject);
        }
        for (int i = 0; i < content2.childCount; ++i)
        {
            Destroy(content2.GetChild(i).gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    void Tab(bool b)
    {
        if (b)
        {
            tab1.SetActive(true);
            tab2.SetActive(false);
        }
        else
        {
            tab1.SetActive(false);
            tab2.SetActive(true);
        }
    }

    private IEnumerator Popup()
    {
        for (int i = 0; i < 10; ++i)
        {
            // Scales from 0 to 0.9 in tenths, 20 ms apart (e.g. step 5 gives 0.5), then snaps to
            // 1.
            root.localScale = new Vector3(1, 1, 1) * i / 10;
            yield return new WaitForSeconds(0.02f);
        }
        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }
}
