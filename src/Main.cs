using System;
using System.Collections.Generic;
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
        GuanqiaDescManager desc = sg.guanqiaDesc.AddComponent<GuanqiaDescManager>();
        desc.chanchus = new List<UILabel>();
        for (int i = 0; i < 4; i++)
        {
            desc.chanchus.Add(Child(sg.guanqiaDesc).GetComponent<UILabel>());
        }
        foreach (GameObject panel in new GameObject[] { game.zhuxian, game.juexing, game.jianghun })
        {
            for (int i = 1; i <= 8; i++)
            {
                Child(panel).AddComponent<ZhangjieClick>().name = i.ToString();
            }
        }
        ChuzhanzhunbeiManager prep = sg.chuzhan.AddComponent<ChuzhanzhunbeiManager>();
        prep.grid.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            prep.chuzhanlist.Add(Child(prep.gameObject));
            prep.chuzhanlist[i].AddComponent<ChuzhanShow>();
        }
        // The battle code writes into ZhandouManager._instance before the battle screen first shows.
        ZhandouManager battle = ZhandouManager._instance = sg.zhandou.AddComponent<ZhandouManager>();
        battle.wjcontainer.SetActive(true);
        battle.atzero.SetActive(true);
        EnemyInfoDescManager enemyInfo = battle.enemeyinfoDesc.AddComponent<EnemyInfoDescManager>();
        enemyInfo.bufGrid.SetActive(true);
        enemyInfo.skillGrid.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            battle.poslist.Add(Child(battle.gameObject));
        }
        foreach (string s in new string[] { "skill1", "skill2", "skill3", "skillsp" })
        {
            battle.skilclicks.Add(Child(battle.gameObject).AddComponent<ZhandouSkillClick>());
            battle.skilclicks[battle.skilclicks.Count - 1].name = s;
        }
        ZhandouMapManager map = sg.zhandoumap.AddComponent<ZhandouMapManager>();
        foreach (GameObject go in new GameObject[] { map.nodeInter, map.nodes, map.msggrid, map.diaGrid, map.daojuGrid, map.smallmap })
        {
            go.SetActive(true);
        }
        ZhandouResultManager result = sg.zhandouresult.AddComponent<ZhandouResultManager>();
        result.wjgrid.SetActive(true);
        result.itemgrid.SetActive(true);
        sg.startgame.SetActive(true);
    }

    // A new blank child of parent, as the prefab would have held it.
    static GameObject Child(GameObject parent)
    {
        return parent.transform.GetChild(parent.transform.childCount).gameObject;
    }
}
