// Stand-in for the App Store billing plug-in: there is no store here, so every purchase stays unpaid.
using UnityEngine;

public static class AppStore
{
    public static void BuySomething(string iapId, string objName, string funName, string valName)
    {
        Debug.Log("AppStore: " + iapId + " not paid");
    }
}
