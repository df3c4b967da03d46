/*
 * Represents a friend-list entry built from a comma-separated record, from an id, name and level,
 * or from a Message. It turns the friendship points and the login and disconnect times into the
 * friendship-tier and online-status text.
 */
using System;
using UnityEngine;

public class Friend
{
    public string friendId;
    public string friendName;
    public int friendship;
    public DateTime lastDisconnectedTime;
    public DateTime lastLoginTime;
    public int lv;
    public bool hasnewtip;

    /// <summary>
    /// Fields are id, name, friendship, last disconnect time, last login time and level.
    /// </summary>
    public Friend(string info)
    {
        string[] newinfos = info.Split(',');
        friendId = newinfos[0];
        friendName = newinfos[1];
        friendship = int.Parse(newinfos[2]);
        lastDisconnectedTime = SGManager.GetDateTime(newinfos[3]);
        lastLoginTime = SGManager.GetDateTime(newinfos[4]);
        lv = int.Parse(newinfos[5]);
    }

    /// <summary>
    /// A new friend starts with 0 friendship, and both times are set to now, which makes
    /// GetOnlineInfo report online.
    /// </summary>
    public Friend(string id, string name, int l)
    {
        friendId = id;
        friendName = name;
        friendship = 0;
        lastDisconnectedTime = DateTime.Now;
        lastLoginTime = DateTime.Now;
        lv = l;
    }

    public Friend(Message m)
    {
        friendId = m.fromUserId;
        friendName = m.fromUserName;
        friendship = 0;
        lastDisconnectedTime = DateTime.Now;
        lastLoginTime = DateTime.Now;
        lv = m.lv;
    }

    public string GetFriendShipInfo()
    {
        string r = string.Empty;
        // The tiers are below 100, below 1000, below 3000 and 3000 or more.
        if (friendship < 100)
        {
            r = "普通朋友";
        }
        else if (friendship < 1000)
        {
            r = "熟悉朋友";
        }
        else if (friendship < 3000)
        {
            r = "至交好友";
        }
        else
        {
            r = "义结金兰";
        }
        return r;
    }

    public string GetOnlineInfo()
    {
        string s = string.Empty;
        // A login at or after the last disconnect counts as online.
        if (lastLoginTime >= lastDisconnectedTime)
        {
            s = "在线";
        }
        else
        {
            TimeSpan ts = (SGManager.GetNowTime() - lastDisconnectedTime);
            // Whole days are shown once 24 hours have passed, then hours, then minutes. Example:
            // 90 minutes gives "1时前".
            if (ts.TotalHours >= 24)
            {
                s = ts.Days + "天前";
            }
            else if (ts.Hours >= 1)
            {
                s = ts.Hours + "时前";
            }
            else if (ts.Minutes >= 1)
            {
                s = ts.Minutes + "分前";
            }
            else
            {
                s = "1分内";
            }
        }
        return s;

    }
}
