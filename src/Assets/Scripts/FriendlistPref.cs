/*
 * Shows one friend-list entry: name with level, online state, friendship info, and a marker for
 * unread messages from that friend. Clicking marks those messages read, refreshes the marker and
 * opens the chat with that friend through FriendsManager. PlayerFrame opens the friend's profile
 * frame.
 */
using UnityEngine;

public class FriendlistPref : MonoBehaviour
{
    public Friend fd;//发起者
    public UILabel fname;
    public UILabel online;
    public UILabel fship;
    public GameObject newtip;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateShow(Friend f,bool isfriend=true)
    {
        fd = f;

        fname.text = f.friendName + " Lv." + f.lv;
        online.text = f.GetOnlineInfo();
        fship.text=f.GetFriendShipInfo();
        // For non-friends the friendship text is computed and then cleared.
        if (!isfriend)
            fship.text = string.Empty;

        CheckNewtip();
    }

    public void CheckNewtip()
    {
        if (SGManager._instance.userfriends.HasNoReadMessageFromFriend(fd))
        {
            newtip.SetActive(true);
        }else
        {
            newtip.SetActive(false);
        }
    }

    public void OnClick()
    {
        // Messages are marked read first, so CheckNewtip hides the marker before the chat opens.
        SGManager._instance.userfriends.ReadMessageFromFriend(fd);
        CheckNewtip();

        FriendsManager._instance.UpdateShowChatMsg(fd,false);
    }

    public void PlayerFrame()
    {
        FriendsManager._instance.OpenPlayerFrame(fd);
    }
}
