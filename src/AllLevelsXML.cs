/*
 * Holds the list of game worlds and their level names. The static Load reads this list from an XML
 * text asset under Resources, and Save writes it back to an XML file, both through XmlSerializer.
 * GetLevelName then picks a level name by world and index.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class AllLevelsXML {
	public const string file_name = "AllLevels";
	public const string path = "Levels/";

    public List<GameWorld> worlds;

    public AllLevelsXML()
    {
        worlds = new List<GameWorld>();
    }

    public string GetLevelName(int world, int num)
    {
        List<string> lv_worlds = worlds[world].levels;

        if (lv_worlds.Count == 0)
        {
            return string.Empty;
        }

        // An index outside 0..maxLevel-1 falls back to the first level; e.g. with maxLevel 10, num
        // 12 returns levels[0].
        return (num < worlds[world].maxLevel && num >= 0) ? lv_worlds[num] : lv_worlds[0];
    }

	public static AllLevelsXML Load()
	{
		string path = "Levels/" + file_name;
        // Resources.Load takes the path relative to a Resources folder and without the .xml
        // extension.
        TextAsset _asset = Resources.Load(path) as TextAsset;

		if (_asset == null) {
			Debug.Log ("XML IS NULL: " + path);
			return null;
		}

		// Deserialize
		XmlSerializer serializer = new XmlSerializer(typeof(AllLevelsXML));
		AllLevelsXML All = (AllLevelsXML)serializer.Deserialize(new StringReader(_asset.text));
        return All;
	} // end Load

	public void Save()
	{
		string path = "Assets/BRASARIA_GAME/Resources/Levels/"+file_name+".xml";
        Debug.Log("AllLevelsXML Save: " + path);
        
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        FileStream file = File.Create(path);
        XmlTextWriter xmlWriter = new XmlTextWriter(file, Encoding.UTF8); 
        xmlWriter.Formatting = Formatting.Indented;
		xmlWriter.Indentation = 4;

        XmlSerializer serializer = new XmlSerializer( GetType() );
        serializer.Serialize(xmlWriter, this);
        xmlWriter.Flush();
        xmlWriter.Close();
    } // end Save

} // end AllLevelsXML
