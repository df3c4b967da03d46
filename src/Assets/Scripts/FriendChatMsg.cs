/*
 * Displays one chat message with the sender's name, level and send time, and opens the sender's
 * player frame from the message data.
 */
using UnityEngine;

public class FriendChatMsg : MonoBehaviour
{
    public Message msg;
    public UILabel fname;
    public UILabel content;
    public UILabel time;

    public float initposx;

	// Use this for initialization
	void Start ()
    {
        initposx = transform.position.x;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateShow(Message m,bool isself=false)
    {
        // A null message hides the whole row instead of clearing its labels.
        if (m == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        
        msg = m;

        fname.text = msg.fromUserName + " Lv" + msg.lv;
        content.text = msg.content;
        // Time parts are not zero-padded, so 9:05:03 prints as 9:5:3.
        time.text = m.sendTime.Month+"-"+m.sendTime.Day+" "+m.sendTime.Hour+":"+m.sendTime.Minute+":"+m.sendTime.Second;
    }

    public void PlayerFrame()
    {
        // Builds a Friend from the message, so the frame can open from the sender's data alone.
        FriendsManager._instance.OpenPlayerFrame(new Friend(msg));
    }
}
