/*
 * Shows one message row with sender, level, agree count and content. Agree sends the recipient id
 * and msgid, choosing the map or wujiang action from FriendsManager.liuyanType.
 */
using UnityEngine;

public class MapliuyanPref : MonoBehaviour {

	public Message msg;
	public UILabel fn;
	public UILabel agreenum;
	public UILabel content;

	void Start(){
		
	}
	
	void Update(){
		
	}


	public void UpdateShow(Message message){
		msg = message;
		fn.text = msg.fromUserName+" Lv."+msg.lv;
		agreenum.text = msg.agreenum+string.Empty;
		content.text = message.content;
	}

	public void Agree(){
		if (FriendsManager._instance.liuyanType=="map"){
			SGGameManager._instance.SetAction2000("mapliuyanagree",msg.toUserId+","+msg.msgid);
		}else{
			SGGameManager._instance.SetAction2000("wujiangliuyanagree",msg.toUserId+","+msg.msgid);
		}
	}
	
}
