using UnityEngine;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Keeps the best score of each level, mode and lane in an XML file, so a high score lasts between runs.
/// </summary>
public class ScoresXml : MonoBehaviour {

	public string fileName = "scores.xml";
	
	private string FilePath {
		get {
			return Path.Combine(Application.persistentDataPath, fileName);
		}
	}
	
	public float LoadScore (int level, int mode, int lane) {
		XElement score = Find(LoadFile(), level, mode, lane);
		// A level, mode and lane without an entry read as 0.
		return score == null ? 0 : (float)score;
	}
	
	public void SaveScore (int level, int mode, int lane, float score) {
		XElement root = LoadFile();
		XElement entry = Find(root, level, mode, lane);
		if (entry == null) {
			entry = new XElement("score", new XAttribute("level", level), new XAttribute("mode", mode), new XAttribute("lane", lane));
			root.Add(entry);
		}
		entry.SetValue(score);
		// The data folder may not exist before the first save.
		Directory.CreateDirectory(Application.persistentDataPath);
		root.Save(FilePath);
	}
	
	XElement LoadFile () {
		return File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("scores");
	}
	
	XElement Find (XElement root, int level, int mode, int lane) {
		// An entry lacking any of the three attributes makes its int cast throw.
		return root.Elements("score").FirstOrDefault(e => (int)e.Attribute("level") == level && (int)e.Attribute("mode") == mode && (int)e.Attribute("lane") == lane);
	}
}
