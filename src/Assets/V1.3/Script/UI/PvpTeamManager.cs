using UnityEngine;

// The PvP team screen: ban/pick of heroes and the series of PvP battle replays.
public class PvpTeamManager : MonoBehaviour
{
    public static PvpTeamManager _instance;
    public PvpZhanbaoPref currenzhanbao;
    public bool iswillfight;

    void Awake()
    {
        _instance = this;
    }

    public bool IsCanpick(string wjid)
    {
        return false;
    }

    public void PvpPick(string wjid)
    {
    }

    public void AddZB(string init, string action)
    {
    }

    public void FightOver()
    {
    }
}
