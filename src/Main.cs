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
        FriendsManager friends = new GameObject("FriendsManager").AddComponent<FriendsManager>();
        friends.wujianginfoInter = sg.wujianginfodesc;
        friends.friendGrid = Child(friends.friendInter, "friendGrid");
        friends.requestGrid = Child(friends.friendInter, "requestGrid");
        friends.tuijianGrid = Child(friends.friendInter, "tuijianGrid");
        friends.friendPref.AddComponent<FriendlistPref>();
        friends.requestPref.AddComponent<FriendRequest>();
        friends.tuijianPref.AddComponent<TuijianOrSearchFirenPref>();
        friends.chatGrid = Child(friends.chatInter, "chatGrid");
        friends.pfname = Child(friends.playerFrame, "pfname").AddComponent<UILabel>();
        friends.pfonline = Child(friends.playerFrame, "pfonline").AddComponent<UILabel>();
        friends.mingpianGrid = Child(friends.playerFrame, "mingpianGrid");
        friends.mingpianPref.AddComponent<MingpianwujiangPref>();
        new GameObject("AllSTipManager").AddComponent<AllSTipManager>().bg.SetActive(true);
        new GameObject("GameSTipManager").AddComponent<GameSTipManager>().bg.SetActive(true);
        new GameObject("FightTipManager").AddComponent<FightTipManager>();
        sg.startgame.AddComponent<SGStartManager>().serverGrid.SetActive(true);
        SGGameManager game = sg.sggame.AddComponent<SGGameManager>();
        game.team.AddComponent<TeamManager>();
        game.pvpteam.AddComponent<PvpTeamManager>();
        game.mailGrid = Child(game.mailInter, "mailGrid");
        game.mailPref.AddComponent<MailPref>();
        game.mailtitle = Child(game.mailInfoInter, "mailtitle").AddComponent<UILabel>();
        game.maildesc = Child(game.mailInfoInter, "maildesc").AddComponent<UILabel>();
        game.mailitems = Child(game.mailInfoInter, "mailitems").AddComponent<UILabel>();
        game.taskGrid = Child(game.taskInter, "taskGrid");
        game.achieveGrid = Child(game.taskInter, "achieveGrid");
        game.taskPref.AddComponent<TaskPrefManager>();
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

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = Child(parent);
        child.name = name;
        return child;
    }
}
