using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class LanguageManager {

	static public string[] langNames = new string[]{"English", "Korean", "Hindi", "Arabic", "Spanish", "German", "French", "Italian", "Portuguese", "Chinese", "Japanese", "Russian"};
	static public int loadedLang = 0;

	private static Dictionary<string, string> texts;

	// The loaded language's text; the key itself where it has none.
	static public string GetText(string key){
		if(texts == null) Load(loadedLang);
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	static public IEnumerator LoadLanguage(int lang){
		Load(lang);
		yield return null;
	}

	// Languages.txt ships beside the game: a line a key, then each language's text, tab-separated.
	private static void Load(int lang){
		texts = new Dictionary<string, string>();
		foreach(string line in File.ReadAllLines(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Languages.txt"))){
			string[] cells = line.Split('\t');
			if(cells.Length > lang+1 && cells[lang+1] != string.Empty) texts[cells[0]] = cells[lang+1];
		}
		loadedLang = lang;
	}
}
