/*
 * A message panel: ShowMessage turns on Content, sets the text, shows or hides each of three
 * buttons and stores a click callback. Buttons call ButtonClick with a number, which is passed to
 * that callback; ButtonClickClose hides the panel and then calls OnButtonClickClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMessage : MonoBehaviour {
    public GameObject Content;
    public Text TextMessage;
    public Button Button1;
    public Button Button2;
    public Button Button3;
  
    /// <summary>
    /// Each label read or write looks up the Text component on the button's own GameObject again.
    /// </summary>
    public string TextButton1
    {
        get
        {
            return Button1.transform.GetComponent<Text>().text;
        }
        set
        {
            Button1.transform.GetComponent<Text>().text = value;
        }
    }
    public string TextButton2
    {
        get
        {
            return Button2.transform.GetComponent<Text>().text;
        }
        set
        {
            Button2.transform.GetComponent<Text>().text = value;
        }
    }
    public string TextButton3
    {
        get
        {
            return Button3.transform.GetComponent<Text>().text;
        }
        set
        {
            Button3.transform.GetComponent<Text>().text = value;
        }
    }
    /// <summary>
    /// The getter uses activeInHierarchy, so it returns false while any parent is inactive, even
    /// after being set true.
    /// </summary>
    public bool IsOnButton1
    {
        get
        {
            return Button1.gameObject.activeInHierarchy;
        }
        set
        {
            Button1.gameObject.SetActive(value);
        }
    }
    public bool IsOnButton2
    {
        get
        {
            return Button2.gameObject.activeInHierarchy;
        }
        set
        {
            Button2.gameObject.SetActive(value);
        }
    }
    public bool IsOnButton3
    {
        get
        {
            return Button3.gameObject.activeInHierarchy;
        }
        set
        {
            Button3.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Returns an active MenuMessage from the scene, or null if there is none.
    /// </summary>
    public static MenuMessage FindMenuMessage()
    {
        return FindObjectOfType<MenuMessage>();
    }

    // Use this for initialization
    void Start () {
        IsOnButton1 = false;
        IsOnButton2 = false;
        IsOnButton3 = false;
    }


    public void ShowMessage(string msg, bool IsOnButton1 = false, OnButtonClickAction OnButtonClick = null)
    {
        ShowMessage(msg, IsOnButton1, false, false, OnButtonClick);
    }
    /// <summary>
    /// The parameters hide the properties of the same names, so the this. prefix is needed to reach
    /// them. Each call replaces the stored callback, even with null.
    /// </summary>
    public void ShowMessage(string msg, bool IsOnButton1 = false, bool IsOnButton2 = false, bool IsOnButton3 = false, OnButtonClickAction OnButtonClick = null)
    {
        Content.SetActive(true);
        TextMessage.text = msg;
        this.IsOnButton1 = IsOnButton1;
        this.IsOnButton2 = IsOnButton2;
        this.IsOnButton3 = IsOnButton3;
        this.OnButtonClick = OnButtonClick;
    }
    /// <summary>
    /// Only hides the panel; button states and callbacks stay as they were.
    /// </summary>
    public void Close()
    {
        Content.SetActive(false);
    }
    public void ButtonClickClose()
    {
        Close();
        if (OnButtonClickClose != null)
            OnButtonClickClose();
    }
    /// <summary>
    /// The panel stays open. Nothing happens if no callback is stored.
    /// </summary>
    public void ButtonClick(int btn_num)
    {
        if(OnButtonClick!=null)
            OnButtonClick(btn_num);
    }



    public OnButtonClickAction OnButtonClick;
    public delegate void OnButtonClickAction(int btn_num);
    /// <summary>
    /// ShowMessage never sets this field, so it must be assigned directly.
    /// </summary>
    public OnButtonClickCloseAction OnButtonClickClose;
    public delegate void OnButtonClickCloseAction();
}
