/*
 * Reads settings from an XML asset named Config, where each child of the config root is a setting
 * and an optional sys attribute ties it to IOS or Android. A lazily created singleton flattens the
 * file into one dictionary for the running platform, read by the static properties through the
 * indexer. loadConfig regroups every element by platform for editing, and saveConfig writes such a
 * grouping back to PATH_FILE.
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class Config
{
    /// <summary>
    /// Resources.Load takes the asset name without folder or extension, so this finds Config.xml in
    /// any Resources folder, such as the one at PATH_FILE.
    /// </summary>
    private const string FILE_NAME = "Config";
    private const string PATH_FILE = "Assets/BRASARIA/Resources/Config.xml";

    private static Config _instance = null;
    private Dictionary<string, string> dic;
    private XmlDocument xml;

    protected Config()
    {
        dic = new Dictionary<string, string>();

        // Every platform except iPhone, the editor included, reads the Android entries.
        string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "IOS" : "Android";
        /**
         * load the xml file
         */
        TextAsset text = Resources.Load(FILE_NAME) as TextAsset;
        // If no Config text asset exists, text is null and this line throws.
        StringReader streader = new StringReader(text.text);

        xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(streader.ReadToEnd());

        // Takes the first config element anywhere in the document; without one, config is null and
        // the next line throws.
        XmlNode config = xml.SelectSingleNode("//config");
        XmlNodeList child = config.ChildNodes;

        foreach (XmlNode node in child)
        {
            if (node.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            // A missing sys attribute counts as empty, meaning the setting applies to both
            // platforms.
            string sys = node.Attributes["sys"] == null ? string.Empty : node.Attributes["sys"].Value;

            if (string.IsNullOrEmpty(sys) || sys == platform)
            {
                //the platform's own setting wins over the common one
                if (sys == platform || !dic.ContainsKey(node.Name))
                {
                    dic[node.Name] = node.InnerText;
                }
            }
        }
    }

    /**
     * Common. Pass the item you want to retrieve
     * @param index (STRING)
     */
    public string this[string index]
    {
        get
        {
            //if exist
            if (dic.ContainsKey(index))
            {
                return dic[index];
            }
            else
            {
                Debug.Log("No key found: " + index);
                return null;
            }
        }
    }

    /**
     * SKU
     */
    public static string SKU
    {
        get
        {
            return Config.Instance["SKU"];
        }
    }

    /**
     * APPLE_ID
     */
    public static string APPLE_ID
    {
        get
        {
            return Config.Instance["APPLE_ID"];
        }
    }

    /**
     * Version
     */
	public static string version 
	{
		get
		{
            return Application.version;
		}
    }

    /**
     * Chartboost
     */
    public static string ADS_CHARTBOOST_APP_ID
    {
        get
        {
            return Config.Instance["ADS_CHARTBOOST_APP_ID"];
        }
    }

    /**
    * Chartboost
    */
    public static string ADS_CHARTBOOST_APP_SIGNATURE
    {
        get
        {
            return Config.Instance["ADS_CHARTBOOST_APP_SIGNATURE"];
        }
    }


    public static string ADS_REVMOB_APP_ID
    {
        get
        {
            return Config.Instance["ADS_REVMOB_APP_ID"];
        }
    }

    public static string ADS_GOOGLE_PUBLISHER_ID
    {
        get
        {
            return Config.Instance["ADS_GOOGLE_PUBLISHER_ID"];
        }
    }

    public static string GC_HI_SCORE 
    {
        get
        {
            return Config.Instance["GC_HI_SCORE"];
        }
    }

    public static string GC_TOTAL_SCORE
    {
        get
        {
            return Config.Instance["GC_TOTAL_SCORE"];
        }
    }

    public static string SOUND_BUTTON
    {
        get
        {
            return Config.Instance["SOUND_BUTTON"];
        }
    }

    /**
     * reference id used in the urls
     */
    public static string getRefId(string place_id)
    {
        // Example: SKU game and place menu on Android give game.menu.Android; a missing SKU is
        // null and concatenates as empty, giving .menu.Android.
        return Config.SKU + "." + place_id + "." + Application.platform;
    }

    public static string getUrl(string place_id)
    {
		return "http://brasaria.example/index.php?refid="+Config.getRefId(place_id)+"&v="+Config.version+"&p="+Application.platform;
    }


    /**
     * how to play
     */
    public static string getUrlHowToPlay(string place_id)
    {
		return "http://brasaria.example/index.php?refid="+Config.getRefId(place_id)+"&v="+Config.version+"&sw=2&p="+Application.platform;
    }

    /**
     * @return data_text
     * data will be collected together
     */
    public Dictionary<string, Dictionary<string, string>> loadConfig(string csys)
    {
        //Dictionary
        Dictionary<string, Dictionary<string, string>> main_dic = new Dictionary<string, Dictionary<string, string>>();

        /**
         * load the xml file
         */
        TextAsset text = Resources.Load(FILE_NAME) as TextAsset;
        // Reads the asset again rather than using the singleton's dictionary, so entries for every
        // platform are kept.
        StringReader streader = new StringReader(text.text);

        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(streader.ReadToEnd());

        XmlNode config = xml.SelectSingleNode("//config");
        XmlNodeList child = config.ChildNodes;

        foreach (XmlNode node in child)
        {
            if (node.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string sys = node.Attributes["sys"] == null ? string.Empty : node.Attributes["sys"].Value;

            if (string.IsNullOrEmpty(sys))
            {
                // Elements without sys land under All, the name saveConfig maps back to no
                // attribute.
                sys = "All";
            }
            
            //if platform doesnot exist
            if(!main_dic.ContainsKey(sys))
            {
                main_dic[sys] = new Dictionary<string,string>();
            }

            // Repeated names within one platform group keep the last value.
            main_dic[sys][node.Name] = node.InnerText;
        }

        Debug.Log("CNT:"+main_dic.Count);

        return main_dic;
    }

    /**
     * create
     */
    public void createEmpty()
    {
        // Only when no file exists at PATH_FILE does it write a document holding just the
        // declaration and an empty config root.
        if(!File.Exists(PATH_FILE))
        {
            this.saveConfig(new Dictionary<string, Dictionary<string, string>>());
        }
    }

    /**
     * save file
     */
    public void saveConfig(Dictionary<string, Dictionary<string, string>> main_dic)
    {
        /**
         * load xml
         */
        XmlDocument xmldoc = new XmlDocument();

        // DocumentElement is still null in the new document, so InsertBefore with a null reference
        // places the declaration as the first node.
        XmlDeclaration xmldeclaration = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
        XmlElement root = xmldoc.DocumentElement;
        xmldoc.InsertBefore(xmldeclaration, root);

        XmlElement config = xmldoc.CreateElement(string.Empty, "config", string.Empty);
        xmldoc.AppendChild(config);

        foreach (string sys_dic in main_dic.Keys)
        {
            Dictionary<string, string> dic = main_dic[sys_dic];
            foreach (string key_item in dic.Keys)
            {
                XmlElement setting = xmldoc.CreateElement(string.Empty, key_item, string.Empty);
                // An empty or null value yields an empty element, which reads back as an empty
                // string rather than null.
                if (!string.IsNullOrEmpty(dic[key_item]))
                {
                    XmlText text = xmldoc.CreateTextNode(dic[key_item]);
                    setting.AppendChild(text);
                }

                //append system attribute
                if (sys_dic.ToLower() != "all" )
                {
                    XmlAttribute kind = xmldoc.CreateAttribute("sys");
                    kind.Value = sys_dic;
                    setting.Attributes.Append(kind);
                }

                config.AppendChild(setting);
            }
        }

        xmldoc.Save(PATH_FILE);
    }

    /**
     * create singleton
     *
     */
    public static Config Instance
    {
        get
        {
            // The first access builds the dictionary by parsing the XML; later accesses reuse it.
            return _instance == null ? (_instance = new Config()) : _instance;
        }
    }
}
