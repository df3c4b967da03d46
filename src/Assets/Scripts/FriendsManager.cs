using UnityEngine;

// The social layer: friends' windows and the overlays the whole game shares (blocking overlay, tip, hint ring).
public class FriendsManager : MonoBehaviour
{
    public static FriendsManager _instance;
    public GameObject zhedangInter;
    public GameObject checkInter;
    public GameObject tipInter;
    public UILabel tiplabel;
    public GameObject requestInter;
    public UIInput requestcontent;
    public GameObject wujianginfoInter;
    public GameObject xiaoquanInter;
    public Friend clickFriend;
    public string liuyanType = string.Empty;
    public bool toAppleStore;
    public GameObject friendInter;
    public GameObject friendGrid;
    public GameObject requestGrid;
    public GameObject tuijianGrid;
    public GameObject friendPref;
    public GameObject requestPref;
    public GameObject tuijianPref;
    public GameObject chatInter;
    public GameObject chatGrid;
    public UIInput chatinput;
    public GameObject playerFrame;
    public UILabel pfname;
    public UILabel pfonline;
    public GameObject mingpianGrid;
    public GameObject mingpianPref;
    public GameObject liuyanInter;
    public GameObject liuyanPref;

    void Awake()
    {
        _instance = this;
    }

    public bool IsFriendInterActive()
    {
        return requestInter.activeInHierarchy || wujianginfoInter.activeInHierarchy || friendInter.activeInHierarchy || playerFrame.activeInHierarchy || liuyanInter.activeInHierarchy;
    }

    public void SetTip(string tip)
    {
        tipInter.SetActive(true);
        tiplabel.text = tip;
    }

    public void OpenXiaoquanInter(Transform t)
    {
        xiaoquanInter.SetActive(true);
        xiaoquanInter.transform.position = t.position;
    }

    // The friend window: my friends (closest and unread first), the requests sent to me, and the recommended players.
    public void OpenFriendInter()
    {
        friendInter.SetActive(true);
        UpdateShowFriends();
        SGGameManager._instance.SetAction2000("tuijian", string.Empty);
    }

    // The friend rows and the requests, from my friends and messages.
    void UpdateShowFriends()
    {
        UserFriends uf = SGManager._instance.userfriends;
        uf.SortFriends();
        ClearGrid(friendGrid);
        foreach (Friend f in uf.friends)
        {
            NGUITools.AddChild(friendGrid, friendPref).GetComponent<FriendlistPref>().UpdateShow(f);
        }
        ClearGrid(requestGrid);
        foreach (Message m in uf.messages)
        {
            if (m.messageType == "addfriend")
            {
                NGUITools.AddChild(requestGrid, requestPref).GetComponent<FriendRequest>().UpdateShow(m);
            }
        }
    }

    // Messages that came with an answer while the friend window or a chat is open show there.
    public void UpdateShowNewMsgs()
    {
        if (friendInter.activeInHierarchy)
        {
            UpdateShowFriends();
        }
        if (chatInter.activeInHierarchy)
        {
            UpdateShowChatMsg(clickFriend, false);
        }
    }

    // The add-friend dialog's send: the request with the typed text, or the greeting shown when none is typed.
    public void RequestSure()
    {
        string content = requestcontent.value == string.Empty ? requestcontent.defaultText : requestcontent.value;
        SGGameManager._instance.SetAction2000("addfriend", clickFriend.friendId + "," + SGManager.MsgStrReplace(content));
        requestcontent.value = string.Empty;
        RequestCancel();
    }

    public void RequestCancel()
    {
        requestInter.SetActive(false);
    }

    // The answer to tuijian: the players I may ask to be friends, a _-list of Friend.
    public void UpdateShowTuijian(string fds)
    {
        ClearGrid(tuijianGrid);
        foreach (string s in fds.Split('_'))
        {
            if (s != string.Empty)
            {
                NGUITools.AddChild(tuijianGrid, tuijianPref).GetComponent<TuijianOrSearchFirenPref>().UpdateShow(new Friend(s));
            }
        }
    }

    // The player card: name, level and online text; its heroes come with the answer to mingpian.
    public void OpenPlayerFrame(Friend fd)
    {
        playerFrame.SetActive(true);
        pfname.text = fd.friendName + " Lv." + fd.lv;
        pfonline.text = fd.GetOnlineInfo();
        ClearGrid(mingpianGrid);
        SGGameManager._instance.SetAction2000("mingpian", fd.friendId);
    }

    // The answer to mingpian: a |-list of the player's heroes, each with its souls (Wujiang(info, ismingpian)).
    public void UpdateShowMingpian(string wjs)
    {
        foreach (string s in wjs.Split('|'))
        {
            if (s == string.Empty)
            {
                continue;
            }
            Wujiang wj = new Wujiang(s, "mingpian");
            WujiangInfoSkill wis = SGManager._instance.GetWujiangskillInfoByWujiangid(wj.wujiangid);
            if (wis != null)
            {
                wis.GetWujiangByWujiang(wj);
            }
            NGUITools.AddChild(mingpianGrid, mingpianPref).GetComponent<MingpianwujiangPref>().Init(wj);
        }
    }

    // The chat history with a friend, newest at the end.
    public void UpdateShowChatMsg(Friend fd, bool b)
    {
        clickFriend = fd;
        chatInter.SetActive(true);
        SGManager._instance.JiazaiMsgStart(chatGrid, SGManager._instance.userfriends.messages, "tofriend", fd.friendId);
    }

    // The chat's send: the typed message (its record's separators made plain marks) joins the history and goes to the friend.
    public void SendChatMsg()
    {
        SGManager sg = SGManager._instance;
        string content = SGManager.MsgStrReplace(chatinput.value);
        if (content == string.Empty)
        {
            return;
        }
        sg.userfriends.AddMessage(new Message(sg.id, sg.GetWujiangByWjId("45").name, clickFriend.friendId, clickFriend.friendName, content, "tofriend", sg.userziyuan.lv));
        chatinput.value = string.Empty;
        SGGameManager._instance.SetAction2000("tofriend", clickFriend.friendId + "," + content);
        UpdateShowChatMsg(clickFriend, false);
    }

    // The message board (留言) of the current map; its messages come with the answer to mapliuyan.
    public void OpenMapliuyan()
    {
        liuyanType = "map";
        SGGameManager._instance.SetAction2000("mapliuyan", SGManager._instance.currentMap.zhangjieId.ToString());
    }

    // The answer to mapliuyan or to an upvote: the board's messages, a |-list of 10-field Message records.
    public void UpdateShowLiuyan(string msgs)
    {
        liuyanInter.SetActive(true);
        ClearGrid(liuyanInter);
        foreach (string s in msgs.Split('|'))
        {
            if (s != string.Empty)
            {
                NGUITools.AddChild(liuyanInter, liuyanPref).GetComponent<MapliuyanPref>().UpdateShow(new Message(s, true));
            }
        }
    }

    // Empties a grid before its rows are added again, as TeamManager.UpdateShowInviteList does.
    public static void ClearGrid(GameObject grid)
    {
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
    }
}
