using UnityEngine;

// One fight of a PvP series in the report list: its number and heroes, then the side that won it, by its hero.
public class PvpZhanbaoPref : MonoBehaviour
{
    public UILabel desc;
    public UILabel result;
    public int teamcode;

    // The fight's init string: teamcode_pvp_ then side 1's and side 2's hero records.
    public void Init(int n, string init)
    {
        string[] s = init.Split('_');
        desc.text = "第" + n + "场 " + new ZhandouWujiang(s[2]).name + " VS " + new ZhandouWujiang(s[3]).name;
        result.text = string.Empty;
    }

    public void UpdateShow(string name, int teamcode)
    {
        this.teamcode = teamcode;
        result.text = SGManager._instance.currentPvpteam.nicknames[teamcode - 1] + "的" + name + "胜";
    }
}
