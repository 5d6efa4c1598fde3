/*
 * Settings panel with one toggle bound to gameStatus.configShark. The first Init call finds the
 * manager and loads the toggle; each later call, as made by Close, writes the toggle back and
 * saves, so changes persist when the panel closes. Show relies on Start having already set
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigPanel : MonoBehaviour
{
    GameManager manager;
    
    // Start is called before the first frame update
    void Start()
    {
        Init();
        transform.Find("Image").Find("close").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
        transform.Find("Image").Find("Toggle1").GetComponent<Toggle>().isOn = manager.gameStatus.configShark;
    }

    void Init()
    {
        if(!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            transform.Find("Image").Find("Toggle1").GetComponent<Toggle>().isOn = manager.gameStatus.configShark;
        }
        else
        {
            // Runs on every later call, such as from Close, saving the toggle state.
            manager.gameStatus.configShark = transform.Find("Image").Find("Toggle1").GetComponent<Toggle>().isOn;
            manager.SaveGame();
        }
    }

    public void Close()
    {
        Init();
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        transform.Find("Image").Find("Toggle1").GetComponent<Toggle>().isOn = manager.gameStatus.configShark;
        this.gameObject.SetActive(true);
    }
}
