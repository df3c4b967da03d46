using System;
using UnityEngine;

// The start: does the scene's part (the root objects, the managers on the objects where the scripts expect them,
// the inspector settings) and runs the frame loop on the typed commands.
public static class Program
{
    public static string url = Environment.GetEnvironmentVariable("SANGUO_URL") ?? "127.0.0.1:9001";

    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Loop.Load(BuildScene);
        Loop.Run(Console.In, Console.Out);
    }

    public static void BuildScene()
    {
        SGManager sg = new GameObject("SGManager").AddComponent<SGManager>();
        sg.url = url;
        sg.mywujiangsGrid.SetActive(true);
        sg.mysuipiansGrid.SetActive(true);
        new GameObject("FriendsManager").AddComponent<FriendsManager>().wujianginfoInter = sg.wujianginfodesc;
        new GameObject("AllSTipManager").AddComponent<AllSTipManager>().bg.SetActive(true);
        new GameObject("GameSTipManager").AddComponent<GameSTipManager>().bg.SetActive(true);
        new GameObject("FightTipManager").AddComponent<FightTipManager>();
        sg.startgame.AddComponent<SGStartManager>().serverGrid.SetActive(true);
        SGGameManager game = sg.sggame.AddComponent<SGGameManager>();
        game.team.AddComponent<TeamManager>();
        game.pvpteam.AddComponent<PvpTeamManager>();
        ZhaomuManager zhaomu = game.zhaomu.AddComponent<ZhaomuManager>();
        for (int i = 0; i < 2; i++)
        {
            zhaomu.kachiGs.Add(Child(zhaomu.main));
            zhaomu.mainxianshikachinames.Add(Child(zhaomu.kachiGs[i]).GetComponent<UILabel>());
        }
        game.zhaomupref.AddComponent<ZhaomuPrefManager>();
        game.huodongpref.AddComponent<HuodongPref>();
        game.dianjiangpref.AddComponent<DianjiangPrefManager>();
        sg.register.AddComponent<RegisterTest>();
        MyWujiangsManager heroes = sg.mywujiangs.AddComponent<MyWujiangsManager>();
        for (int i = 0; i < 7; i++)
        {
            heroes.peiyanglist.Add(Child(heroes.peiyang));
        }
        WujiangInfoManager info = sg.wujianginfodesc.AddComponent<WujiangInfoManager>();
        for (int i = 0; i < 6; i++)
        {
            info.jheplist.Add(Child(info.gameObject).GetComponent<JianghunEquipPref>());
        }
        sg.jianghuninfodesc.AddComponent<JianghunInfoManager>();
        sg.guanqiaDesc.AddComponent<GuanqiaDescManager>();
        sg.chuzhan.AddComponent<ChuzhanzhunbeiManager>();
        sg.zhandou.AddComponent<ZhandouManager>();
        sg.zhandoumap.AddComponent<ZhandouMapManager>();
        sg.zhandouresult.AddComponent<ZhandouResultManager>();
        sg.startgame.SetActive(true);
    }

    // A new blank child of parent, as the prefab would have held it.
    static GameObject Child(GameObject parent)
    {
        return parent.transform.GetChild(parent.transform.childCount).gameObject;
    }
}
