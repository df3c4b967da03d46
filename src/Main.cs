/*
 * Builds the object tree in code and then feeds typed commands to the frame loop. BuildScene
 * creates the top managers as roots and adds every other manager to panels their fields already
 * hold, then gives each panel its rows, prefab scripts and labels through Child and Under. Prefabs
 * get their row scripts here because NGUITools.AddChild copies a prefab's component types onto
 * each new row. The start screen is switched on last, so the first frame starts it with everything
 * wired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The start: does the scene's part (the root objects, the managers on the objects where the scripts expect them,
// the inspector settings) and runs the frame loop on the typed commands.
public static class Program
{
    /// <summary>
    /// The server address comes from the SANGUO_URL environment variable, else the local default;
    /// BuildScene hands it to SGManager.
    /// </summary>
    public static string url = Environment.GetEnvironmentVariable("SANGUO_URL") ?? "127.0.0.1:9001";

    public static void Main(string[] args)
    {
        // UTF-8 output lets the Chinese label texts printed by the screen command come out
        // readable.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // Load keeps BuildScene, runs it and one frame; Run then executes one command per input
        // line until end of input or quit.
        Loop.Load(BuildScene);
        Loop.Run(Console.In, Console.Out);
    }

    public static void BuildScene()
    {
        // SGManager comes first because later steps reach most panels through its fields, such as
        // sggame, mywujiangs and zhandou.
        SGManager sg = new GameObject("SGManager").AddComponent<SGManager>();
        sg.url = url;
        // Object fields that Scene.Fill creates start inactive; these grids are switched on so
        // rows added under them are active in the hierarchy, which the screen command and click
        // lookups need.
        sg.mywujiangsGrid.SetActive(true);
        sg.mysuipiansGrid.SetActive(true);
        FriendsManager friends = new GameObject("FriendsManager").AddComponent<FriendsManager>();
        // The friend code's hero-info panel is the same object as SGManager's, so
        // IsFriendInterActive also reports true while that panel shows.
        friends.wujianginfoInter = sg.wujianginfodesc;
        // Named children of friendInter hide with it, and paths ending in friendInter/friendGrid
        // are what the set and type commands match.
        friends.friendGrid = Child(friends.friendInter, "friendGrid");
        friends.requestGrid = Child(friends.friendInter, "requestGrid");
        friends.tuijianGrid = Child(friends.friendInter, "tuijianGrid");
        // Each row gets new instances of the prefab's component types, so without these scripts
        // the GetComponent calls in UpdateShowFriends, UpdateShowLiuyan and the others find no
        // script.
        friends.friendPref.AddComponent<FriendlistPref>();
        friends.liuyanPref.AddComponent<MapliuyanPref>();
        friends.requestPref.AddComponent<FriendRequest>();
        friends.tuijianPref.AddComponent<TuijianOrSearchFirenPref>();
        friends.chatGrid = Child(friends.chatInter, "chatGrid");
        friends.pfname = Child(friends.playerFrame, "pfname").AddComponent<UILabel>();
        friends.pfonline = Child(friends.playerFrame, "pfonline").AddComponent<UILabel>();
        friends.mingpianGrid = Child(friends.playerFrame, "mingpianGrid");
        friends.mingpianPref.AddComponent<MingpianwujiangPref>();
        // The inputs move under their dialogs so their text and defaultText show only while the
        // dialog is open.
        Under(friends.requestInter, friends.requestcontent);
        Under(friends.chatInter, friends.chatinput);
        new GameObject("AllSTipManager").AddComponent<AllSTipManager>().bg.SetActive(true);
        new GameObject("GameSTipManager").AddComponent<GameSTipManager>().bg.SetActive(true);
        new GameObject("FightTipManager").AddComponent<FightTipManager>();
        // The server grid is on, but its panel, startgame, is switched on only at the end.
        sg.startgame.AddComponent<SGStartManager>().serverGrid.SetActive(true);
        SGGameManager game = sg.sggame.AddComponent<SGGameManager>();
        game.team.AddComponent<TeamManager>();
        PvpTeamManager pvp = game.pvpteam.AddComponent<PvpTeamManager>();
        pvp.wjGrid.SetActive(true);
        pvp.zhanbaoGrid.SetActive(true);
        pvp.zhanbaoPref.AddComponent<PvpZhanbaoPref>();
        SGShopItemWindow shopw = game.shopWindow.AddComponent<SGShopItemWindow>();
        // Twenty-six choices, one child each, whose jhtype label carries the choice's name.
        foreach (string s in "应龙,白虎,青龙,朱雀,玄武,伏羲,女娲,神农,祝融,盘古,贪狼,伏龙,雏凤,幼麟,冢虎,麒麟,七杀,破军,共工,蚩尤,一,二,三,四,五,六".Split(','))
        {
            Child(shopw.window2).AddComponent<Jianghuntypechoose>().jhtype.text = s;
        }
        Under(shopw.window1, shopw.window1Name, shopw.window1Desc, shopw.window1Needzy, shopw.window1Zynum);
        Under(shopw.window2, shopw.window2Name, shopw.window2Needzy, shopw.window2Zynum, shopw.window2Zhonglei, shopw.window2Weizhi);
        // App store answers go to SGGameManager.AppStoreBack.
        AppStore.receiver = game.AppStoreBack;
        game.mailGrid = Child(game.mailInter, "mailGrid");
        game.mailPref.AddComponent<MailPref>();
        game.mailtitle = Child(game.mailInfoInter, "mailtitle").AddComponent<UILabel>();
        game.maildesc = Child(game.mailInfoInter, "maildesc").AddComponent<UILabel>();
        game.mailitems = Child(game.mailInfoInter, "mailitems").AddComponent<UILabel>();
        game.taskGrid = Child(game.taskInter, "taskGrid");
        game.achieveGrid = Child(game.taskInter, "achieveGrid");
        game.taskPref.AddComponent<TaskPrefManager>();
        ZhaomuManager zhaomu = game.zhaomu.AddComponent<ZhaomuManager>();
        // Two card pools: each kachiGs entry is a child of main, and its name label is read from a
        // child of that entry.
        for (int i = 0; i < 2; i++)
        {
            zhaomu.kachiGs.Add(Child(zhaomu.main));
            zhaomu.mainxianshikachinames.Add(Child(zhaomu.kachiGs[i]).GetComponent<UILabel>());
        }
        Under(zhaomu.buyjiangyinInter, zhaomu.buyjiangyinTip);
        Under(zhaomu.jiangyinInter, zhaomu.jiangyinName, zhaomu.jiangyinTip1, zhaomu.jiangyinTip2, zhaomu.jiangyinTip3, zhaomu.jiangyinTip4);
        game.zhaomupref.AddComponent<ZhaomuPrefManager>();
        game.huodongpref.AddComponent<HuodongPref>();
        game.dianjiangpref.AddComponent<DianjiangPrefManager>();
        game.gongdazhudi = Child(game.zhudimain, "gongdazhudi");
        // The attack screen starts hidden; Frame starts only behaviours active in the hierarchy,
        // so its manager gets Start in the first frame after it is opened.
        game.gongdazhudi.SetActive(false);
        game.gongdazhudi.AddComponent<GongdazhudiManager>();
        game.zhudipref.AddComponent<GongdazhudiPref>();
        game.zhanbaoGrid = Child(game.zhudimain, "zhanbaoGrid");
        game.zhanbaopref.AddComponent<ZhanbaoPref>();
        game.paihangGrid = Child(game.zhudimain, "paihangGrid");
        game.paihangpref.AddComponent<ZhudiPaihangPref>();
        game.wujiangrankGrid = Child(game.zhudimain, "wujiangrankGrid");
        game.wujiangrankpref.AddComponent<WujiangrankPref>();
        game.dianjiangsuipianpref.AddComponent<DianjiangSuipianPref>();
        sg.register.AddComponent<RegisterTest>();
        MyWujiangsManager heroes = sg.mywujiangs.AddComponent<MyWujiangsManager>();
        for (int i = 0; i < 7; i++)
        {
            heroes.peiyanglist.Add(Child(heroes.peiyang));
        }
        heroes.jianghunGrid = Child(heroes.jianghunInter);
        heroes.jianghunGrid.name = "jianghunGrid";
        // Thirty-seven sort buttons, each a JianghunzhengliClick object with a label child holding
        // its text; the first is labelled 一.
        foreach (string s in "一,二,三,四,五,六,攻击,攻击加成,防御,防御加成,兵力,兵力加成,暴击,暴击伤害,谋略命中,谋略抵抗,速度,应龙,白虎,青龙,朱雀,玄武,伏羲,女娲,神农,祝融,盘古,贪狼,伏龙,雏凤,幼麟,冢虎,麒麟,七杀,破军,共工,蚩尤".Split(','))
        {
            GameObject zhengli = Child(heroes.jianghunInter);
            zhengli.AddComponent<JianghunzhengliClick>();
            Child(zhengli).AddComponent<UILabel>().text = s;
        }
        Under(heroes.jianghunInter, heroes.jhqhlv2);
        WujiangInfoManager info = sg.wujianginfodesc.AddComponent<WujiangInfoManager>();
        // Six equipment slots here, then six stars and four property label pairs, each a new child
        // of its manager's object.
        for (int i = 0; i < 6; i++)
        {
            info.jheplist.Add(Child(info.gameObject).GetComponent<JianghunEquipPref>());
        }
        JianghunInfoManager jhinfo = sg.jianghuninfodesc.AddComponent<JianghunInfoManager>();
        for (int i = 0; i < 6; i++)
        {
            jhinfo.starlist.Add(Child(jhinfo.gameObject).GetComponent<UISprite>());
            jhinfo.starlist[i].spriteName = "star";
        }
        jhinfo.btn1t = Child(jhinfo.b1, "btn1t").AddComponent<UILabel>();
        jhinfo.btn2t = Child(jhinfo.b2, "btn2t").AddComponent<UILabel>();
        for (int i = 0; i < 4; i++)
        {
            jhinfo.pros.Add(Child(jhinfo.gameObject).GetComponent<UILabel>());
            jhinfo.prons.Add(Child(jhinfo.gameObject).GetComponent<UILabel>());
        }
        GuanqiaDescManager desc = sg.guanqiaDesc.AddComponent<GuanqiaDescManager>();
        // chanchus is a new list, so it holds just the four labels added below.
        desc.chanchus = new List<UILabel>();
        for (int i = 0; i < 4; i++)
        {
            desc.chanchus.Add(Child(sg.guanqiaDesc).GetComponent<UILabel>());
        }
        // Each of the three chapter panels gets eight ZhangjieClick buttons named 1 to 8 in order.
        foreach (GameObject panel in new GameObject[] { game.zhuxian, game.juexing, game.jianghun })
        {
            for (int i = 1; i <= 8; i++)
            {
                Child(panel).AddComponent<ZhangjieClick>().name = i.ToString();
            }
        }
        // The main story's chapter buttons carry their names on their second child (ZhangjieClick copies it).
        string[] zhangjienames = "广宗之战,涿郡之战,青州之战,下曲阳之战,宛城之战,长社之战,颍川之战,冀州之战".Split(',');
        for (int i = 0; i < 8; i++)
        {
            game.zhuxian.transform.GetChild(i).GetChild(1).GetComponent<UILabel>().text = zhangjienames[i];
        }
        ChuzhanzhunbeiManager prep = sg.chuzhan.AddComponent<ChuzhanzhunbeiManager>();
        prep.grid.SetActive(true);
        // Five lineup slots, each with its ChuzhanShow.
        for (int i = 0; i < 5; i++)
        {
            prep.chuzhanlist.Add(Child(prep.gameObject));
            prep.chuzhanlist[i].AddComponent<ChuzhanShow>();
        }
        // The battle code writes into ZhandouManager._instance before the battle screen first shows.
        ZhandouManager battle = ZhandouManager._instance = sg.zhandou.AddComponent<ZhandouManager>();
        battle.wjcontainer.SetActive(true);
        battle.atzero.SetActive(true);
        Under(battle.wintip, battle.winl);
        Under(battle.taopaotip, battle.taopaol);
        EnemyInfoDescManager enemyInfo = battle.enemeyinfoDesc.AddComponent<EnemyInfoDescManager>();
        enemyInfo.bufGrid.SetActive(true);
        enemyInfo.skillGrid.SetActive(true);
        // Ten battle positions, then four skill buttons named skill1, skill2, skill3 and skillsp,
        // in skilclicks order.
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
        // The map's six grids and panels start on, so what is added to them shows at once.
        foreach (GameObject go in new GameObject[] { map.nodeInter, map.nodes, map.msggrid, map.diaGrid, map.daojuGrid, map.smallmap })
        {
            go.SetActive(true);
        }
        ZhandouResultManager result = sg.zhandouresult.AddComponent<ZhandouResultManager>();
        result.wjgrid.SetActive(true);
        result.itemgrid.SetActive(true);
        // Team runs after desc and battle exist: it labels the floors with desc.GetSTr and adds
        // the teammates' bubbles to battle.
        Team(game.team.GetComponent<TeamManager>(), desc, battle);
        // Switched on last: Loop.Load runs a frame right after this builder, and that frame calls
        // Start on the start screen with all the above in place.
        sg.startgame.SetActive(true);
    }

    // The team screen (组队): each panel's rows, grids and labels under it, the floors 1-10, the teammates' bubbles in battle.
    static void Team(TeamManager tm, GuanqiaDescManager desc, ZhandouManager battle)
    {
        tm.leipref.AddComponent<TeamLeiClick>();
        // Floors 1 to 10, each a child of main named by its number, with a TeamCengClick and a 第…层
        // label whose middle comes from GetSTr; cengs[i - 1] is meant to be the floor just added,
        // so cengs must start empty.
        for (int i = 1; i <= 10; i++)
        {
            tm.cengs.Add(Child(tm.main, i.ToString()));
            tm.cengs[i - 1].AddComponent<TeamCengClick>();
            Child(tm.cengs[i - 1]).AddComponent<UILabel>().text = "第" + desc.GetSTr(i) + "层";
        }
        for (int i = 0; i < 5; i++)
        {
            tm.teamchuzhanlist.Add(Child(tm.choosewj, "teamchuzhan").AddComponent<TeamChuzhanShow>());
        }
        // Three teammates: each pass adds a team bubble, a hero-choice player and a battle
        // dialogue frame, and moves each bubble's label under its frame.
        for (int i = 0; i < 3; i++)
        {
            tm.teamclicks.Add(Child(tm.teamInter, "teamclick").AddComponent<TeamClick>());
            Under(tm.teamclicks[i].diaframe, tm.teamclicks[i].dia);
            tm.choosewjplayers.Add(Child(tm.choosewj, "player").AddComponent<ChooseWjPlayer>());
            Under(tm.choosewjplayers[i].diaframe, tm.choosewjplayers[i].dia);
            battle.zhandoudias.Add(Child(battle.gameObject, "dia").AddComponent<ZhandouDiaFrame>());
        }
        // The main panel's widgets, the grid and buttons given by their transforms, move under it
        // so they hide with it.
        Under(tm.main, tm.leigrid.transform, tm.matchBtn.transform, tm.buildBtn.transform, tm.currentmapL, tm.matchl1, tm.matchl2, tm.liangcao);
        Under(tm.matchBtn, tm.matchorno);
        Under(tm.buildteamInter, tm.buildteammap, tm.tmtype);
        Under(tm.teamInter, tm.invitelist.transform, tm.teaminterMapl, tm.teamType, tm.zborstart, tm.minutes, tm.secondes);
        Under(tm.invitelist, tm.inviteGrid.transform);
        Under(tm.choosewj, tm.choosewjGrid.transform, tm.cmini, tm.csec);
        tm.leigrid.SetActive(true);
        tm.inviteGrid.SetActive(true);
        tm.choosewjGrid.SetActive(true);
        // The match button starts reading 匹配 and the build-team toggle starts on.
        tm.matchorno.text = "匹配";
        tm.tmtype.value = true;
    }

    // A new blank child of parent, as the prefab would have held it.
    static GameObject Child(GameObject parent)
    {
        return parent.transform.GetChild(parent.transform.childCount).gameObject;
    }

    /// <summary>
    /// The name gives the path the set and type commands match: Child(game.mailInter, "mailGrid")
    /// ends in mailInter/mailGrid, so set mailGrid on finds it.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = Child(parent);
        child.name = name;
        return child;
    }

    // Widgets that the scene holds under a panel of their manager, so that they show only while it is open.
    static void Under(GameObject panel, params Component[] widgets)
    {
        // Reparenting makes a widget's activeInHierarchy follow the panel, and the screen command
        // lists only objects active in the hierarchy.
        foreach (Component w in widgets)
        {
            w.transform.SetParent(panel.transform);
        }
    }
}
