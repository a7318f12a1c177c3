/*
 * Loads a language text resource and parses it into a key-to-text dictionary. When the named
 * resource is missing it falls back to the default language resource, and it records the language
 * actually used under LanguageInUse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CSVParser {
		
		private const string LanguagePath = "/_Master/_Script/_NeoInternationalization/Resources/";
		public const string DefaultLanguage = "English";

    public static Dictionary<string, string> Load(string language)
    {
        TextAsset asset = Resources.Load(language) as TextAsset;

        if (asset == null)
        {
            asset = Resources.Load(language) as TextAsset;
        }

        if (asset == null)
        {
            language = DefaultLanguage;
            asset = Resources.Load(language) as TextAsset;
        }

        byte[] byteArray = asset.bytes;

        UTF8Encoding encoder = new UTF8Encoding();
        string decodedString = encoder.GetString(byteArray);

        Dictionary<string, string> dic = parseLanguage(decodedString);
        // Dictionary.Add throws if the file itself defines LanguageInUse, because parseLanguage
        // has already stored that key.
        dic.Add("LanguageInUse", language);

        return dic;
    }
	
	public static Dictionary<string, string> parseLanguage(string fromString)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		string[] posibleLineDivisions = new string[]{"CUSTOM_NULL", "CUSTOM_NULL"};
		
		string[] lineArray = fromString.Split("\n".ToCharArray());
			
		// Run through the rows...
		for (int lineIndex = 0; lineIndex < lineArray.Length; lineIndex++) 
		{	
			string line = lineArray[lineIndex];
			
			if(string.IsNullOrEmpty(line)){
				continue;
			}
			
			// Quotes are stripped and the line is split on semicolons, and only lines with exactly
			// one semicolon are kept. For example, "TITLE";"Hello" maps TITLE to Hello, while a
			// value containing a semicolon drops the whole line. Trim removes a trailing carriage
			// return, and the first entry for a key wins.
			posibleLineDivisions = line.Replace("\"","").Replace("\n","").Split(";".ToCharArray());
            if (posibleLineDivisions.Length == 2 && !dic.ContainsKey(posibleLineDivisions[0].Trim()))
            {
                dic.Add(posibleLineDivisions[0].Trim(), posibleLineDivisions[1].Trim());
            }
        }
		
		return dic;
	}
}
