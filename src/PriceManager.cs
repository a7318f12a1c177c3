/*
 * Looks up cash and points prices by item ID. Prices are loaded lazily from built-in defaults,
 * with any values stored in PlayerPrefs taking priority. A successful server fetch replaces both
 * tables with the server's list and saves every price to PlayerPrefs, so the next run starts from
 * the last prices fetched.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriceManager
{
    static Dictionary<string, int> mCash = null;
    static Dictionary<string, int> mPoints;

    public static int Get(string guid)
    {
        if (mCash == null)
        {
            // Initiate fills both tables, so either getter's first call prepares both.
            Initiate();
        }

        // An unknown ID is logged and costs 0.
        if (!mCash.ContainsKey(guid))
        {
            DebugManager.Log("Could not find GUID: " + guid);
            return 0;
        }

        return mCash[guid];
    }

    public static int GetPoints(string guid)
    {
        if (mPoints == null)
        {
            Initiate();
        }

        if (!mPoints.ContainsKey(guid))
        {
            DebugManager.Log("Could not find GUID: " + guid);
            return 0;
        }

        return mPoints[guid];
    }

    static void Initiate()
    {
        mCash = new Dictionary<string, int>();
        mPoints = new Dictionary<string, int>();

        // The literal numbers are only fallbacks; a stored "Cost_" or "PCost_" value for the same
        // ID replaces them.
        Add(mCash, "7a393b14fabb4b0987f6e7e8f08377a8", "Cost_", 59);
        Add(mCash, "f8b8c525018745ccbccc1db9598913a6", "Cost_", 19);
        Add(mCash, "83ea8d08a3ff421aa047213235c2d573", "Cost_", 19);
        Add(mCash, "b32908f00f0c41a489fde2e96c669171", "Cost_", 19);
        Add(mCash, "8b8fb1b665af41f9842515220853f65d", "Cost_", 19);
        Add(mCash, "9f4024e925124cb3b0e0132a1e8dd0bd", "Cost_", 40);
        Add(mCash, "3b33aacfb85242a1a1bc5ac8eb1c6f34", "Cost_", 0);

        Add(mCash, "4d7f9cdeeeac4d2d8314efb4bc7cc71d", "Cost_", 2000);
        Add(mCash, "2b081e1bcb144d80b35f7687b7055170", "Cost_", 2500);
        Add(mCash, "2b17287f098c4dffbf11353d75781fb3", "Cost_", 2900);
        Add(mCash, "e3496d6ffcc7461ba528de13b3ac7730", "Cost_", 3500);
        Add(mCash, "e8f69666fdc34df2b9a9145e0b7242f1", "Cost_", 4000);

        Add(mPoints, "4d7f9cdeeeac4d2d8314efb4bc7cc71d", "PCost_", 2000);
        Add(mPoints, "2b081e1bcb144d80b35f7687b7055170", "PCost_", 10000);
        Add(mPoints, "2b17287f098c4dffbf11353d75781fb3", "PCost_", 30000);
        Add(mPoints, "e3496d6ffcc7461ba528de13b3ac7730", "PCost_", 60000);
        Add(mPoints, "e8f69666fdc34df2b9a9145e0b7242f1", "PCost_", 100000);
    }

    static void Add(Dictionary<string, int> dict, string guid, string prefix, int defaultValue)
    {
        // Dictionary.Add throws if an ID appears twice, so each ID may be added to a table only
        // once.
        dict.Add(guid, PlayerPrefs.GetInt(prefix + guid, defaultValue));
    }

    public static void UpdatePrices()
    {
        if (!AccountHandler.IsLoggedIn)
        {
            return;
        }
        WebResult result = WebServices.GetPrices();
        result.OnCompleteEvent += GotPrices;
    }

    static void GotPrices(WebResult result)
    {
        if (!result.Success)
        {
            return;
        }

        // Both tables are replaced rather than merged, so an ID the server leaves out is now
        // unknown and costs 0.
        mCash = new Dictionary<string, int>();
        mPoints = new Dictionary<string, int>();

        var prices = (Dictionary<string, object>)result.Data["Prices"];
        foreach (KeyValuePair<string, object> item in prices)
        {
            // Numeric values in the response are expected to be boxed long values, which is why
            // the cast goes through long before int.
            PlayerPrefs.SetInt("Cost_" + item.Key, (int)((long)item.Value));
            // The price was just written, so reading it back returns the server value; the -1
            // default is never used here.
            Add(mCash, item.Key, "Cost_", -1);
        }

        var pointPrices = (Dictionary<string, object>)result.Data["PointsPrices"];
        foreach (KeyValuePair<string, object> item in pointPrices)
        {
            PlayerPrefs.SetInt("PCost_" + item.Key, (int)((long)item.Value));
            Add(mPoints, item.Key, "PCost_", -1);
        }
    }
}
