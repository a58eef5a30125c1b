/*
 * Test output panel: ShowText replaces and NewLine appends a CRLF-ended line, both activating it;
 * ClearText only empties the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGameTestInfo : MonoBehaviour {
    public Text t;
	// Use this for initialization
	void Start () {
	
	}
    
    
    public void ClearText()
    {
        t.text=string.Empty;
    }
    
    public void ShowText(string str)
    {
        gameObject.SetActive(true);
        t.text=str;
    }
    
    public void NewLine(string str)
    {
        gameObject.SetActive(true);
        t.text+=str+"\r\n";
    }
}
