using UnityEngine;

// One PvP replay's report: the side that won, by a hero of that side.
public class PvpZhanbaoPref : MonoBehaviour
{
    public UILabel result;

    public void UpdateShow(string name, int teamcode)
    {
        result.text = teamcode + "队 " + name + " 胜";
    }
}
