/*
 * Describes one world as stored in the levels XML, with its level names and per-platform flags. It
 * reads purchase state from PlayerPrefs by its in-app id, and reads or writes invite-unlock state
 * under a key built from its name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class GameWorld
{
    public string name;
    public string path;
    public string imgPath;
    public string inApp;
    public bool isAvailableOnIOS = true;
    public bool isAvailableOnANDROID = true;
    public bool isAvailableOnWEBGL = true;
    public bool isAvailableForInvite;
    public int maxLevel;

    public List<string> levels;

    public GameWorld()
    {
        levels = new List<string>();
    }

    [XmlIgnoreAttribute]
    public bool isActive
    {
        get
        {
            return isAvailableOnANDROID;
        }
    }

    [XmlIgnoreAttribute]
    public bool IsPurchased
    {
        get
        {
            // A world with no in-app id counts as purchased.
            if (string.IsNullOrEmpty(inApp))
            {
                return true;
            }
            return PlayerPrefs.GetString(inApp) == "purchased";
        }
    }

    [XmlIgnoreAttribute]
    public int LevelForInvite
    {
        get
        {
            return PlayerPrefs.GetInt(name + ".Invite");
        }
    }

    public bool ShowInvite(int level)
    {
        if (!isAvailableForInvite)
        {
            return false;
        }

        int lv = PlayerPrefs.GetInt(name + ".Invite");
        Debug.Log("ShowInvite: (" + name + ") " + lv);
        // PlayerPrefs returns 0 for a missing key, so before any unlock every level from 0 upward
        // shows the invite.
        return lv <= level;
    }

    public void UnlockLevelForInvite(int to_level)
    {
        // The stored level is capped at maxLevel.
        PlayerPrefs.SetInt(name + ".Invite", Mathf.Min(to_level, maxLevel));
    }
} // end GameWorld
