/*
 * Reads a text font descriptor and writes a companion file with one kerning line pairing mCharID
 * with every other character, followed by a line count. It runs when the GENERATE button covering
 * the bottom half of the screen is pressed.
 */
using UnityEngine;

public class FontKerningFixer : MonoBehaviour {
	
	public string mFontFilePath = @"/_Master/_Font/_Shruti Bold/font_shruti_bold.txt";
	
	public string mCharID = "237";
	
	public int mKerning = 10;
	
	System.IO.StreamWriter mWriter;
	
	void OnGUI () {
		if(GUI.Button(new Rect(0, Screen.height / 2f, Screen.width, Screen.height / 2f), "GENERATE"))
		{
			FixKerning();
		}
	}
	
	void FixKerning()
	{
		// Nothing is written when no character id is set or the kerning amount is zero.
		if(string.IsNullOrEmpty(mCharID)) return;
		if(mKerning == 0) return;
		
		System.IO.StreamReader reader = new System.IO.StreamReader(Application.dataPath + mFontFilePath);
		
		string f = reader.ReadToEnd();
		
		reader.Close();
		
		string[] supposedChars = f.Split("\n"[0]);
		
		// The output path drops ".txt" from the source path and appends GeneratedKerning.txt,
		// overwriting any earlier output.
		mWriter = new System.IO.StreamWriter(Application.dataPath + mFontFilePath.Replace(".txt", string.Empty) + "GeneratedKerning.txt", false);
		
		string charString = null;
		
		int n = 0;
		
		for(int i = 0; i < supposedChars.Length; ++i)
		{
			string line = supposedChars[i];
			
			if(line.Contains("char id="))
			{
				// Takes the text between the first and second '=' and removes every x, so "char
				// id=65 x=0" yields "65 " with its trailing space. Lines for mCharID itself are
				// then skipped.
				charString = line.Split("="[0])[1].Replace("x", string.Empty);
				
				if(charString.StartsWith(mCharID + " "))
					continue;
				
				AddKerning(charString);
				n++;
			}
		}
		
		mWriter.Write("Total lines: " + n);
		
		mWriter.Flush();
		mWriter.Close();
	}
	
	void AddKerning(string otherChar)
	{
		string line = "kerning first=";
		line += mCharID;
		line += " second=";
		line += otherChar;
		line += " amount=";
		line += mKerning;
		
		mWriter.WriteLine(line);
	}
}
