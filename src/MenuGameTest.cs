/*
 * Provides test-menu buttons that read and overwrite level unlock state for every world in the
 * level list. Worlds are indexed by their position in the loaded list, so index i passed to
 * GameController matches alx.worlds[i]; unlocking sets each world to its maxLevel and locking sets
 * it to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuGameTest : MonoBehaviour {
    public MenuGameTestInfo m_info;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public void ButtonClearInviteLevel()
    {
        AllLevelsXML alx = AllLevelsXML.Load();
        foreach(GameWorld gw in alx.worlds)
        {
            // Only worlds that allow invite unlocks are reset, to level 0.
            if (gw.isAvailableForInvite) {
                gw.UnlockLevelForInvite(0);
            }
        }
    }

    public void ButtonBackToMenu()
    {
        SceneManager.LoadScene("MenuStart");
    }

    public void ButtonShowInfoAboutLevels()
    {
        // The panel is cleared first, and each NewLine shows it again.
        m_info.ClearText();
        int i=0;
        AllLevelsXML alx = AllLevelsXML.Load();
        foreach(GameWorld gw in alx.worlds)
        {
            m_info.NewLine(gw.name+" LevelForInvite:"+gw.LevelForInvite+" maxLevel:"+gw.maxLevel);
            m_info.NewLine("UnlockedLevel:"+GameController.UnlockedLevel(i));
            m_info.NewLine("----------------------------");            
            i++;
        }
    }
    
    public void ButtonUnlockAllLevel()
    {
        int i=0;
        AllLevelsXML alx = AllLevelsXML.Load();
        foreach(GameWorld gw in alx.worlds)
        {
            GameController.SetUnlockedLevel(i++, gw.maxLevel);           
        }
    }
    
    public void ButtonLockAllLevel()
    {
        int i=0;
        AllLevelsXML alx = AllLevelsXML.Load();
        foreach(GameWorld gw in alx.worlds)
        {
            GameController.SetUnlockedLevel(i++, 0);           
        }
    }
}
