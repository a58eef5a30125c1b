/*
 * One level file: the background of BackgroundColor and the blocks. It is read from the TextAsset
 * at Levels/<world path>/<level name> as AllLevelsXML reads its file.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

public class LoadLeveLXML {
	public BackgroundColorTextureSizeType texSize;
	public BackgroundColorMixType colorMix;
	public string textureBumpMapPath;
	public BackgroundColorParam[] listBgParam;
	public List<Block> blocks;

	public LoadLeveLXML()
	{
		blocks = new List<Block>();
	}

	public static LoadLeveLXML Load(string path)
	{
		TextAsset _asset = Resources.Load(path) as TextAsset;

		if (_asset == null) {
			Debug.Log ("XML IS NULL: " + path);
			return null;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(LoadLeveLXML));
		return (LoadLeveLXML)serializer.Deserialize(new StringReader(_asset.text));
	}
}
