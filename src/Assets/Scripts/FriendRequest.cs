/*
 * Shows an incoming friend request and lets the player accept it, reject it or view the sender.
 * Yes and No send the matching action with the sender's id through SetAction2000, then remove the
 * message from the local userfriends message list.
 */
using UnityEngine;

public class FriendRequest : MonoBehaviour
{
    public Message msg;
    public UILabel fname;
    public UILabel content;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateShow(Message m)
    {
        msg = m;
        // Unlike the chat rows, no space comes before "Lv.".
        fname.text = m.fromUserName + "Lv." + m.lv;
        content.text = m.content;
    }


    public void Yes()
    {
        SGGameManager._instance.SetAction2000("agreeaddfriend",msg.fromUserId);
        SGManager._instance.userfriends.messages.Remove(msg);
    }

    public void No()
    {
        SGGameManager._instance.SetAction2000("disagreeaddfriend",msg.fromUserId);
        SGManager._instance.userfriends.messages.Remove(msg);
    }

    public void PlayerFrame()
    {
        FriendsManager._instance.OpenPlayerFrame(new Friend(msg));
    }
}
