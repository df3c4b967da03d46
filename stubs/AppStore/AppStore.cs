// Stand-in for the App Store billing plug-in: there is no store here, so every purchase stays unpaid; the plug-in
// answers the game's receiver with the purchase's receipt, empty when unpaid.
using System;
using UnityEngine;

public static class AppStore
{
    public static Action<string> receiver;
    // Set by a test's own call only: the store then answers paid with this receipt.
    internal static string receipt = string.Empty;

    public static void BuySomething(string iapId, string objName, string funName, string valName)
    {
        Debug.Log("AppStore: " + iapId + (receipt == string.Empty ? " not paid" : " paid"));
        receiver(receipt);
    }
}
