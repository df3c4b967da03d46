/*
 * Represents one chat message, filled from a comma-separated server record or from values given
 * for a new outgoing message. Since the record is split on ',', a content field that contains a
 * comma shifts every later field.
 */
using UnityEngine;
using System;

public class Message {

	public string fromUserId;
	public string fromUserName;
	public string toUserName;
	public string toUserId;
	public string content;
	public DateTime sendTime;
	public string messageType;
	public int lv;
	public bool isread;

    public int agreenum;
    public string msgid;

    /// <summary>
    /// Ten-field form: adds agreenum and msgid after the eight fields of the other parser; the bool
    /// only selects this overload.
    /// </summary>
    public Message(string info,bool ismaply)
    {
        string[] strs = info.Split(',');
        fromUserId = strs[0];
        fromUserName = strs[1];
        toUserName = strs[2];
        toUserId = strs[3];
        content = strs[4];
        messageType = strs[5];
        sendTime = SGManager.GetDateTime(strs[6]);
        lv = int.Parse(strs[7]);
        agreenum = int.Parse(strs[8]);
        msgid = strs[9];
    
    }
	/// <summary>
	/// Eight-field form; agreenum stays 0, msgid null and isread false. In the record the receiver
	/// name comes before the receiver id.
	/// </summary>
	public Message(string info)
	{
	string[] strs =info.Split(',');
		fromUserId =strs[0];
		fromUserName = strs[1];
        toUserName = strs[2];
        toUserId = strs[3];
		content = strs[4];
		messageType = strs[5];
		sendTime = SGManager.GetDateTime(strs[6]);
		lv = int.Parse(strs[7]);


	}
	//  fromUserId,fromUserName,toUserId,toUserName,content,messageType,sendTime,lv
	public Message(string fid, string fname, string tid,string tname, string c, string tp, int l)
	{
	fromUserId =fid;
	fromUserName =fname;
    toUserId = tid;
		toUserName=tname;
		content=c;
		messageType = tp;
		sendTime = SGManager.GetNowTime();
		lv = l;

	}

}
