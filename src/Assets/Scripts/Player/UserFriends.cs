/*
 * Holds a player's social data parsed from one pipe-separated string: two counters, three Friend
 * lists (friends, blacklist, zuijinlist) and a message list that starts empty and is filled only
 * through AddMessage. IsFriend, IsBlack and IsZuijin are linear scans by friendId. FriendType and
 * GetFriendByUid build on them and check the lists in that fixed order. Unread state lives on the
 * Message objects. SortFriends and SortZuijin read it through HasNoReadMessageFromFriend to set
 * each Friend's hasnewtip before reordering, so messages must be added before sorting for the tips
 * to be current.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserFriends
{
    public int jinlanNum;
    public int fudaiNum;
    public List<Friend> friends;
    public List<Friend> blacklist;
    public List<Friend> zuijinlist;
    public List<Message> messages;
    /// <summary>
    /// Leaves every list null; only HasNoReadMessage guards against that, and the other members
    /// assume the string constructor ran.
    /// </summary>
    public UserFriends() { }
    public UserFriends(string info)
    {
        Debug.Log(info);
        // Expects at least five fields: two integers, then three lists whose entries are separated
        // by '_' and each parsed by Friend.
        string[] infos = info.Split('|');
        jinlanNum = int.Parse(infos[0]);
        fudaiNum = int.Parse(infos[1]);
        string[] tempFs = infos[2].Split('_');
        friends = new List<Friend>();
        // Splitting an empty field yields one empty entry, so this check keeps an empty field from
        // producing a Friend built from "".
        if (infos[2] != string.Empty)
        {
            foreach (string s in tempFs)
            {
                friends.Add(new Friend(s));
            }
        }
        string[] tempBs = infos[3].Split('_');
        blacklist = new List<Friend>();
        if (infos[3] != string.Empty)
        {
            foreach (string s in tempBs)
            {
                blacklist.Add(new Friend(s));
            }
        }
        string[] tempZs = infos[4].Split('_');
        zuijinlist = new List<Friend>();
        if (infos[4] != string.Empty)
        {
            foreach (string s in tempZs)
            {
                zuijinlist.Add(new Friend(s));
            }
        }
        // Messages are never read from the info string.
        messages = new List<Message>();
    }

    /// <summary>
    /// Keeps messages in ascending sendTime order: the new message goes right after the last one
    /// with sendTime at or before it, so equal times keep arrival order, and FindLastIndex
    /// returning -1 puts a message older than all others at index 0. Once the count passes 10000,
    /// the oldest entries are dropped from the front until 9000 remain; the 10001st message causes
    /// 1001 removals.
    /// </summary>
    public void AddMessage(Message m)
    {
        messages.Insert(messages.FindLastIndex(x => x.sendTime <= m.sendTime) + 1, m);
        if (messages.Count > 10000)
        {
            while (messages.Count > 9000)
            {
                messages.Remove(messages[0]);
            }
        }
    }

    /// <summary>
    /// Returns "friend", "black" or "zuijin" for the first list containing uid, checked in that
    /// order, or an empty string when none does.
    /// </summary>
    public string FriendType(string uid)
    {
        string output = string.Empty;
        if (IsFriend(uid))
        {
            output = "friend";
        }
        else if (IsBlack(uid))
        {
            output = "black";
        }
        else if (IsZuijin(uid))
        {
            output = "zuijin";
        }
        return output;
    }

    /// <summary>
    /// Uses the same list precedence as FriendType and returns null when no list holds uid.
    /// </summary>
    public Friend GetFriendByUid(string uid)
    {
        if (IsFriend(uid))
        {
            foreach (Friend f in friends)
            {
                if (f.friendId == uid)
                    return f;
            }
        }
        if (IsBlack(uid))
        {
            foreach (Friend f in blacklist)
            {
                if (f.friendId == uid)
                    return f;
            }
        }
        if (IsZuijin(uid))
        {
            foreach (Friend f in zuijinlist)
            {
                if (f.friendId == uid)
                    return f;
            }
        }
        return null;
    }

    public bool IsFriend(string uid)
    {
        foreach (Friend f in friends)
        {
            if (f.friendId == uid)
                return true;
        }
        return false;
    }
    public bool IsBlack(string uid)
    {
        foreach (Friend f in blacklist)
        {
            if (f.friendId == uid)
                return true;
        }
        return false;
    }
    public bool IsZuijin(string uid)
    {
        foreach (Friend f in zuijinlist)
        {
            if (f.friendId == uid)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the friends list is touched, and only the first entry with a matching id is removed; a
    /// uid not present leaves the list unchanged.
    /// </summary>
    public void RemoveFriend(string uid)
    {
        Friend target = null;
        foreach (Friend f in friends)
        {
            if (f.friendId == uid)
            {
                target = f;
                break;
            }
        }
        if (target != null)
        {
            friends.Remove(target);
        }
    }

    /// <summary>
    /// Counts "tofriend" and "addfriend" messages but skips those sent by the current user
    /// (SGManager._instance.id), so the user's own outgoing messages never raise the indicator.
    /// </summary>
    public bool HasNoReadMessage()
    {
        if (messages == null)
        {
            return false;
        }
        foreach (Message m in messages)
        {
            if (m.messageType == "tofriend" || m.messageType == "addfriend")
            {
                if (m.fromUserId != SGManager._instance.id)
                {
                    if (!m.isread)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike HasNoReadMessage, only "tofriend" messages are considered here.
    /// </summary>
    public bool HasNoReadMessageFromFriend(Friend f)
    {
        foreach (Message m in messages)
        {
            if (m.messageType == "tofriend")
            {
                if (m.fromUserId == f.friendId)
                {
                    if (!m.isread)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Marks exactly the set of messages that HasNoReadMessageFromFriend inspects, so right after
    /// this call that method returns false for f.
    /// </summary>
    public void ReadMessageFromFriend(Friend f)
    {
        foreach (Message m in messages)
        {
            if (m.messageType == "tofriend")
            {
                if (m.fromUserId == f.friendId)
                {
                    if (!m.isread)
                        m.isread = true;
                }
            }
        }
    }

    /// <summary>
    /// First pass orders friends by friendship, highest first: after each outer step the prefix up
    /// to i is sorted descending, because the new element is swapped forward past every smaller
    /// one.
    /// </summary>
    public void SortFriends()
    {
        for (int i = 0; i < friends.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (friends[j].friendship < friends[i].friendship)
                {
                    Friend tf = friends[j];
                    friends[j] = friends[i];
                    friends[i] = tf;
                }
            }
        }
        // hasnewtip is recomputed from the message list for every friend rather than kept from an
        // earlier sort.
        foreach (Friend f in friends)
        {
            if (HasNoReadMessageFromFriend(f))
            {
                f.hasnewtip = true;
            }
            else
            {
                f.hasnewtip = false;
            }
        }
        // Same insertion pattern keyed on hasnewtip: every friend with an unread message ends
        // ahead of every friend without one, e.g. tips [F,T,F,T] become [T,T,F,F].
        for (int i = 0; i < friends.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (friends[i].hasnewtip && !friends[j].hasnewtip)
                {
                    Friend tf = friends[j];
                    friends[j] = friends[i];
                    friends[i] = tf;
                }
            }
        }
    }

    /// <summary>
    /// Unlike SortFriends there is no friendship pass; this only moves entries with unread messages
    /// to the front.
    /// </summary>
    public void SortZuijin()
    {
        foreach (Friend f in zuijinlist)
        {
            if (HasNoReadMessageFromFriend(f))
            {
                f.hasnewtip = true;
            }
            else
            {
                f.hasnewtip = false;
            }
        }
        for (int i = 0; i < zuijinlist.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (zuijinlist[i].hasnewtip && !zuijinlist[j].hasnewtip)
                {
                    Friend tf = zuijinlist[j];
                    zuijinlist[j] = zuijinlist[i];
                    zuijinlist[i] = tf;
                }
            }
        }
    }
}
