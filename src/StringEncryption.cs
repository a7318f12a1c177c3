/*
 * XOR-scrambles strings with a fixed key, and offers an on-screen text field that scrambles its
 * contents and appends the result to a file under the project's data folder.
 */
using UnityEngine;
using System.IO;

public class StringEncryption : MonoBehaviour
{
    const string mKey = "KEY_PLACEHOLDER";

    string mToEncrypt = "To Encrypt";

    public static string Encrypt(string data)
    {
        string convertedString = string.Empty;
        int value;
        int kvalue;

        for (int i = 0; i < data.Length; i++)
        {
            value = char.ConvertToUtf32(data, i);
            // Key characters repeat in a cycle, so character i is paired with key character i mod
            // key length. Because XOR with the same key character undoes itself, applying the same
            // steps to the output gives back the input.
            kvalue = char.ConvertToUtf32(mKey, Wrap(i, mKey.Length));
            value = value ^ kvalue;
            convertedString += char.ConvertFromUtf32(value);
        }

        return convertedString;
    }
    /// <summary>
    /// Brings value into the range 0 to max - 1 by stepping. For example, value 7 with max 5 gives
    /// 2, and -1 with max 5 gives 4.
    /// </summary>
    static int Wrap(int value, int max)
    {
        while (value >= max) value -= max;
        while (value < 0) value += max;
        return value;
    }

    void OnGUI()
    {
        mToEncrypt = GUI.TextField(new Rect(Screen.width/2f - 200, Screen.height/2f - 50, 400, 100), mToEncrypt);

        if (GUI.Button(new Rect(Screen.width/2f - 50, Screen.height/2f + 50, 100, 100), "Encrypt"))
        {
            mToEncrypt = Encrypt(mToEncrypt);
            Debug.Log(mToEncrypt);

            // The true argument makes the writer append, so each press adds one line instead of
            // replacing the file.
            StreamWriter sWr = new StreamWriter(Application.dataPath + "/Encryption.txt", true);
            sWr.WriteLine(mToEncrypt);
            sWr.Flush();
            sWr.Close();
        }
    }
}
