/*
 * Row for one Friend: UpdateShow fills the name, level and online text. Add opens FriendsManager's
 * request screen with this Friend selected and a default greeting, and PlayerFrame passes the
 * Friend to OpenPlayerFrame.
 */
using UnityEngine;

public class TuijianOrSearchFirenPref : MonoBehaviour {
	public Friend fd;
	public UILabel fname;
	public UILabel online;
	public UILabel shili;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpdateShow(Friend f){
		this.fd = f;
		fname.text = fd.friendName+" Lv."+fd.lv;
		online.text = f.GetOnlineInfo ();
		shili.text = "全服顶尖";
	}

	public void Add(){
		FriendsManager._instance.requestInter.SetActive (true);
		FriendsManager._instance.clickFriend = fd;
		FriendsManager._instance.requestcontent.defaultText = "你好，我是"+SGManager._instance.GetWujiangByWjId("45").name;
	}

	public void PlayerFrame(){
		FriendsManager._instance.OpenPlayerFrame (fd);
	}
}
