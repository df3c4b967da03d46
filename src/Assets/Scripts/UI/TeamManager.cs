/*
 * Singleton controller of the team screens: the location and level list, team building, matching,
 * the team waiting room, the wj selection screen and invitations. Most button handlers return
 * early while FriendsManager reports its interface active; otherwise they send a named action with
 * a string argument through SGGameManager.SetAction2000. The UpdateShow methods redraw the screens
 * from SGManager.currenTeam. Update runs three one-second polls for matching, waiting and
 * choosing, and each poll sends one action and then stops until its flag is set again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the slot and list click scripts reach the controller through this field.
	/// </summary>
	public static TeamManager _instance;


	public GameObject main;
	public GameObject buildteamInter;
	public GameObject teamInter;
	public GameObject choosewj;

	public GameObject leigrid;
	public GameObject leipref;
	public GameObject matchLabel;
	public UILabel currentmapL;
	public UILabel matchl1;
	public UILabel matchl2;
	public List<GameObject> cengs = new List<GameObject>();
	public string currentlei;
	public string currentceng;

	public GameObject matchBtn;
	public GameObject buildBtn;


	public UILabel teaminterMapl;
	public UILabel teamType;
	public UILabel zborstart;
	public GameObject swteamleader;
	/// <summary>
	/// Slot i is drawn from teammate i of currenTeam; chooseIndex is an index into this list, or -1
	/// when nothing is selected.
	/// </summary>
	public List<TeamClick> teamclicks = new List<TeamClick> ();
	public List<ChooseWjPlayer> choosewjplayers = new List<ChooseWjPlayer> ();
	public int chooseIndex = -1;

	public List<TeamChuzhanShow> teamchuzhanlist = new List<TeamChuzhanShow> ();

	public List<UILabel> pnames = new List<UILabel> ();
	public List<UILabel> pzbs = new List<UILabel> ();
	public List<GameObject> diaFrames = new List<GameObject> ();
	public List<UILabel> dias = new List<UILabel> ();

	public UIToggle tmtype;
	public UILabel buildteammap;

	public bool ismatching = false;
	public float matchingTimer = 0;
	public UILabel matchorno;

	public UILabel liangcao;

	public bool iswaiting;
	public float waitingTimer;

	public GameObject choosewjGrid;
	public GameObject choosewjPref;

	public bool ischoosing;
	public float choosingTimer;

	/// <summary>
	/// Offset added to DateTime.Now for both countdowns; CalChazhi sets it.
	/// </summary>
	public TimeSpan chazhi;

	public UILabel minutes;
	public UILabel secondes;
	public UILabel cmini;
	public UILabel csec;

	//invite
	public GameObject inviteGrid;
	public GameObject invitePref;
	public GameObject invitelist;

	void Awake(){
		_instance = this;
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (ismatching) {
			matchingTimer += Time.deltaTime;
			// The label gains a dot every third of a second. At one second the poll sends
			// teammatching once and clears ismatching, so polling resumes only when the flag is
			// set again, as StartMatching does.
			if (matchingTimer < 0.33f) {
				matchl1.text = "正在寻找队伍。";
			} else if (matchingTimer < 0.66f) {
				matchl1.text = "正在寻找队伍。。";
			} else {
				matchl1.text = "正在寻找队伍。。。";
			}
			if (matchingTimer >= 1.0f) {
				matchingTimer = 0;
				ismatching = false;
				Matching ();
			}
		}
		if (iswaiting) {
			// The 120-second waiting countdown from currenTeam.waitTime is redrawn every frame,
			// while teamwaiting is sent after one second and the flag is then cleared.
			UpdateWaitShengyuTime (120);
			waitingTimer += Time.deltaTime;
			if (waitingTimer >= 1.0f) {
				waitingTimer = 0;
				iswaiting = false;
				Waiting ();
			}
		}
		if (ischoosing) {
			// Same pattern, with a 60-second countdown and the teamchoosing action.
			UpdateChooseShengyuTime (60);
			choosingTimer += Time.deltaTime;
			if (choosingTimer >= 1.0f) {
				choosingTimer = 0;
				ischoosing = false;
				Choosing ();
			}
		}
	}

	public void ShowDiaChooseWj(Message m){
		// Finds the sender's index among the teammate uids and shows the message in the bubble at
		// that same index.
		for(int i = 0;i< SGManager._instance.currenTeam.teammateUids.Length;i++){
			if (m.fromUserId == SGManager._instance.currenTeam.teammateUids [i]) {
				_instance.choosewjplayers [i].ShowDia (m.content);
			}
		}
	}


	public void ShowDiaTeamInter(Message m){
		for(int i = 0;i< SGManager._instance.currenTeam.teammateUids.Length;i++){
			if (m.fromUserId == SGManager._instance.currenTeam.teammateUids [i]) {
				_instance.teamclicks [i].ShowDia (m.content);
			}
		}
	}

	public void Invite(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		string s = string.Empty;
		// The ids of checked friends are joined with underscores, e.g. "12_34"; when none is
		// checked, an empty string is still sent.
		for(int i = 0;i<inviteGrid.transform.childCount;i++){
			if (inviteGrid.transform.GetChild (i).GetComponent<InvitePref> ().toggle.value) {
				if (s == string.Empty) {
					s = inviteGrid.transform.GetChild (i).GetComponent<InvitePref> ().fd.friendId;
				} else {
					s = s+"_"+inviteGrid.transform.GetChild (i).GetComponent<InvitePref> ().fd.friendId;
				}
			}
		}
		invitelist.SetActive (false);
		SGGameManager._instance.SetAction2000("teaminvite",s);
	}

	public void InviteCancel(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		invitelist.SetActive (false);
	}

	public void OnClickInvite(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		SGGameManager._instance.SetAction2000 ("getcaninvitelist",string.Empty);
	}

	public void UpdateShowInviteList(List<Friend> list){
		// Children are removed from last to first before the new list is added, and repositionNow
		// asks the grid to lay itself out again.
		for(int i = inviteGrid.transform.childCount-1;i>=0;i--){
			Destroy (inviteGrid.transform.GetChild(i).gameObject);
		}
		foreach(Friend f in list){
			NGUITools.AddChild (inviteGrid,invitePref).GetComponent<InvitePref> ().UpdateShow (f);
		}
		inviteGrid.GetComponent<UIGrid> ().repositionNow = true;
	}

	public void UpdateChooseShengyuTime(int alltimes){
		// The remaining time is waitTime plus alltimes seconds, minus the offset-adjusted now.
		// Only the Minutes and Seconds parts are shown, each padded to two digits, so 1 min 5 s
		// shows 01 and 05.
		DateTime shengyutime = SGManager._instance.currenTeam.waitTime.AddSeconds (alltimes);
		DateTime nowtime = DateTime.Now.Add (chazhi);
		int m = (shengyutime - nowtime).Minutes;
		int se = (shengyutime - nowtime).Seconds;
		if (m < 10) {
			cmini.text = "0"+m;
		} else {
			cmini.text = string.Empty+m;
		}
		if (se < 10) {
			csec.text = "0"+se;
		} else {
			csec.text = string.Empty+se;
		}
	}

	public void UpdateWaitShengyuTime(int alltimes){
		DateTime shengyutime = SGManager._instance.currenTeam.waitTime.AddSeconds (alltimes);
		DateTime nowtime = DateTime.Now.Add (chazhi);
		int m = (shengyutime - nowtime).Minutes;
		int se = (shengyutime - nowtime).Seconds;
		if (m < 10) {
			minutes.text = "0"+m;
		} else {
			minutes.text = string.Empty+m;
		}
		if (se < 10) {
			secondes.text = "0"+se;
		} else {
			secondes.text = string.Empty+se;
		}
	}
	/// <summary>
	/// 准备倒数读秒的时差
	/// </summary>
	public void CalChazhi(string bztimechuo){
		// The argument is parsed as milliseconds since 1970, and multiplying by 10000 gives
		// 100-nanosecond ticks, so "1500" becomes 1.5 seconds after the epoch. chazhi is the time
		// from that moment to SGManager.GetNowTime(). A non-numeric string makes long.Parse throw.
		long ticks = long.Parse (bztimechuo) * 10000;
		DateTime oldtime = new DateTime (1970, 1, 1).Add (new TimeSpan (ticks));
		DateTime nowtime = SGManager.GetNowTime ();
		chazhi = nowtime - oldtime;
	}

	public void UpdateShowChooseWjMp(){
		Team cur = SGManager._instance.currenTeam;
		for(int i = 0;i<choosewjGrid.transform.childCount;i++){
			MyWujiangPref mp = choosewjGrid.transform.GetChild (i).GetComponent<MyWujiangPref> ();
			if (mp.wj == null) {
				continue;
			}
			// Shows the select icon on each loaded entry whose wj id the team has chosen and hides
			// it on the others; entries without a wj are skipped.
			if (!cur.IsChoose (mp.wj.id)) {
				mp.selecticon.gameObject.SetActive (false);
			} else {
				mp.selecticon.gameObject.SetActive (true);
			}
		}
	}

	public void TeamChooseQuit(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		SGGameManager._instance.SetAction2000 ("teamchoosequit",string.Empty);
	}

	public void TeamChooseSure(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		SGGameManager._instance.SetAction2000 ("teamchoosesure",string.Empty);
	}

	public void TeamChoose(string s){
		SGGameManager._instance.SetAction2000 ("teamchoose",s);
	}

	public void TeamChooseCancel(string s){
		SGGameManager._instance.SetAction2000 ("teamchoosecancel",s);
	}

	public void OpenChooseWj(){
		teamInter.SetActive (false);
		choosewj.SetActive (true);
		InitChooseWj ();
	}

	public void InitChooseWj(){
		// All five slots are hidden, and the wj list is sorted and loaded into the grid.
		// UpdateShowChooseWj then shows every slot again with current data.
		foreach(TeamChuzhanShow tm in teamchuzhanlist){
			tm.gameObject.SetActive (false);
		}
		SGManager._instance.WujiangListSort (SGManager._instance.wujiangs,string.Empty,true);
		SGManager._instance.JiazaiWujiangsStart (choosewjGrid, SGManager._instance.wujiangs,string.Empty);
		UpdateShowChooseWj();
	}

	public void UpdateShowChooseWj(){
		Team t = SGManager._instance.currenTeam;
		for(int i = 0;i<3;i++){
			choosewjplayers [i].UpdateShow (new Friend(t.teammateUids[i],t.nicknames[i],t.teammatelv[i]),t.teammatestatus[i]);
		}

		for(int i = 0;i<5;i++){
			// A slot whose wj uid has no position is shown blank; otherwise it shows the name and
			// the position plus one, so position 0 shows 1P.
			int pos = t.GetwjPos (t.wjuid [i]);
			if(pos == -1){
				teamchuzhanlist [i].gameObject.SetActive (true);
				teamchuzhanlist [i].UpdateShow (string.Empty, string.Empty);
			}else{
				teamchuzhanlist [i].gameObject.SetActive (true);
				teamchuzhanlist[i].UpdateShow(t.wjnames[i],(pos+1)+"P");
			}
		}
	}



	public void StartOrZhunbei(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		// The button text decides the action: UpdateShowTeamWait sets 开始 for the leader and 准备 for
		// others, so a non-leader sends teamzhunbei and the leader sends teamstart.
		if (zborstart.text == "准备") {
			Zhunbei ();
		} else {
			SGGameManager._instance.SetAction2000 ("teamstart",string.Empty);
		}
	}

	public void LeaderChange(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		// Three guards each show a tip and stop: no slot is selected, the selected slot is the
		// local player, or the slot is empty. Only after all three pass is the chosen uid sent.
		if (chooseIndex < 0) {
			AllSTipManager._instance.Add ("选择一个目标");
			return;
		}
		if (SGManager._instance.currenTeam.teammateUids [chooseIndex] == SGManager._instance.id) {
			AllSTipManager._instance.Add ("已经是队长");
			return;
		}
		if (SGManager._instance.currenTeam.teammateUids [chooseIndex] == string.Empty) {
			AllSTipManager._instance.Add ("选择一个目标");
			return;
		}
		swteamleader.SetActive (false);
		SGGameManager._instance.SetAction2000 ("teamleaderchange",SGManager._instance.currenTeam.teammateUids[chooseIndex]);
	}

	public void Zhunbei(){
		SGGameManager._instance.SetAction2000 ("teamzhunbei",string.Empty);
	}

	public void TeamInterBackMain(){
		teamInter.SetActive (false);
		main.SetActive (true);
	}

	public void ChooseWjBackMain(){
		choosewj.SetActive (false);
		main.SetActive (true);
	}


	public void Quit(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		SGGameManager._instance.SetAction2000("teamquit",string.Empty);
	}

	public void Choosing(){
		SGGameManager._instance.SetAction2000("teamchoosing",string.Empty);
	}

	public void Waiting(){
		SGGameManager._instance.SetAction2000("teamwaiting",string.Empty);
	}

	public void StartMatching(){
		ismatching = true;
		matchorno.text = "取消";
	}

	public void OverMatching(){
		ismatching = false;
		matchl1.text = string.Empty;
		matchl2.text = string.Empty;
		matchorno.text = "匹配";
	}

	public void Matching(){
		SGGameManager._instance.SetAction2000 ("teammatching",string.Empty);
	}

	///匹配
	public void Match(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		string ss = string.Empty;
		// The argument is built from a prefix, piannow, a bar and zhangjienow, so jianghun with
		// piannow 3 and zhangjienow 5 gives "jh3|5"; any other zhandoutype leaves the prefix
		// empty.
		if (SGManager._instance.zhandoutype == "jianghun") {
			ss = "jh";
		} else if (SGManager._instance.zhandoutype == "juexing") {
			ss = "jx";
		}
		ss = ss + SGManager._instance.piannow + "|" + SGManager._instance.zhangjienow;
		// The button label tracks the state: StartMatching sets it to 取消 and OverMatching sets it
		// back to 匹配, so a second press sends the cancel action with the same argument.
		if (matchorno.text == "匹配") {
			SGGameManager._instance.SetAction2000 ("teammatch",ss);
		} else {
			SGGameManager._instance.SetAction2000 ("teammatchcancel",ss);
		}
	}

	public void OpenTeamBuildInTer(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		main.SetActive (false);
		buildteamInter.SetActive (true);
		// The build screen repeats the map text chosen on the main screen.
		buildteammap.text = currentmapL.text;
	}

	public void TeamBuildBack(){
		buildteamInter.SetActive (false);
		main.SetActive (true);
	}


	/// <summary>
	/// 建队
	/// </summary>
	public void TeamBuild(){
		string ss = string.Empty;
		if (SGManager._instance.zhandoutype == "jianghun") {
			ss = "jh";
		} else if (SGManager._instance.zhandoutype == "juexing") {
			ss = "jx";
		}
		ss = ss + SGManager._instance.piannow + "|" + SGManager._instance.zhangjienow;
		// The toggle appends the team type, giving for example "jx2|4,open" or "jx2|4,close".
		if (tmtype.value) {
			ss = ss+ ",open";
		} else {
			ss = ss + ",close";
		}
		SGGameManager._instance.SetAction2000 ("teambuild",ss);
	}

	public void OpenMatachTeamInter(){
		buildteamInter.SetActive (false);
		// Unlike OpenTeamInter, this also hides the main screen and the wj selection screen.
		choosewj.SetActive (false);
		main.SetActive (false);
		teamInter.SetActive (true);
		swteamleader.SetActive(false);
		invitelist.SetActive (false);
		// Clears any jh objects left active by an earlier leader selection.
		for(int i = 0;i< 3;i++){
			teamclicks [i].jh.SetActive (false);
		}
		UpdateShowTeamWait ();
	}

	public void OpenTeamInter(){
		buildteamInter.SetActive (false);
		teamInter.SetActive (true);
		swteamleader.SetActive(false);
		invitelist.SetActive (false);
		for(int i = 0;i< 3;i++){
			teamclicks [i].jh.SetActive (false);
		}
		UpdateShowTeamWait ();
	}

	public void UpdateShowTeamWait(){
		Team team = SGManager._instance.currenTeam;
		if (team.teamtype == "open") {
			teamType.text = "公开";
		} else {
			teamType.text = "不公开";
		}
		if (team.teamleaderUid == SGManager._instance.id) {
			zborstart.text = "开始";
		} else {
			zborstart.text = "准备";
		}
		teaminterMapl.text = team.GetMapname();
		for(int i = 0;i < 3;i++){
			// A bubble still inside its five-second window stays visible through the redraw.
			if (!teamclicks [i].isShowDia) {
				teamclicks [i].diaframe.SetActive (false);
			}
			teamclicks [i].uname.text = team.nicknames [i];
			teamclicks [i].lv.text = "Lv." + team.teammatelv [i];
			// Level 0 blanks the level label, and the leader's slot shows 队长 in place of any ready
			// text.
			if (team.teammatelv [i] == 0) {
				teamclicks [i].lv.text = string.Empty;
			}
			if (team.teammatestatus [i] == 1) {
				teamclicks [i].zb.text = "准备";
			} else {
				teamclicks [i].zb.text = string.Empty;
			}
			if (team.teammateUids [i] == team.teamleaderUid) {
				teamclicks [i].zb.text = "队长";
			}
		}
	}


	public void UpdateShowLeis(){
		string leis = "青龙祠,白虎祠,朱雀祠,玄武祠,娲皇宫,蚩尤城,火神殿,盘古庙";
		string[] larr = leis.Split (',');
		for(int i = leigrid.transform.childCount-1;i >= 0;i--){
			Destroy (leigrid.transform.GetChild(i).gameObject);
		}
		DateTime now = SGManager.GetNowTime ();
		foreach(string name in larr){
			// Locations are filtered by weekday. Monday keeps 青龙祠, 玄武祠 and 火神殿, Sunday keeps the
			// four 祠 and 盘古庙, and each other day keeps its own three.
			if(now.DayOfWeek == DayOfWeek.Monday){
				if(name != "青龙祠" && name !="玄武祠" && name != "火神殿"){
					continue;
				}
			}else if(now.DayOfWeek == DayOfWeek.Tuesday){
				if(name != "白虎祠" && name !="朱雀祠" && name != "娲皇宫"){
					continue;
				}
			}else if(now.DayOfWeek == DayOfWeek.Wednesday){
				if(name != "青龙祠" && name !="玄武祠" && name != "蚩尤城"){
					continue;
				}
			}else if(now.DayOfWeek == DayOfWeek.Thursday){
				if(name != "白虎祠" && name !="朱雀祠" && name != "火神殿"){
					continue;
				}
			}else if(now.DayOfWeek == DayOfWeek.Friday){
				if(name != "青龙祠" && name !="玄武祠" && name != "娲皇宫"){
					continue;
				}
			}else if(now.DayOfWeek == DayOfWeek.Saturday){
				if(name != "白虎祠" && name !="朱雀祠" && name != "蚩尤城"){
					continue;
				}
			}else if(now.DayOfWeek == DayOfWeek.Sunday){
				if(name != "白虎祠" && name !="朱雀祠" && name != "青龙祠" && name !="玄武祠" && name!="盘古庙"){
					continue;
				}
			}
			GameObject pref = NGUITools.AddChild (leigrid,leipref);
			pref.transform.GetChild (0).GetComponent<UILabel> ().text = name;
		}
		leigrid.GetComponent<UIGrid> ().repositionNow = true;
		// Clears the selected map, the match text and the level entries, and hides both buttons
		// until TeamCengClick shows them again.
		currentmapL.text = string.Empty;
		matchl1.text = string.Empty;
		matchl2.text = string.Empty;
		matchBtn.SetActive (false);
		buildBtn.SetActive (false);
		foreach(GameObject g in cengs){
			g.SetActive (false);
		}
		// Shows junliang over a cap of 120 plus 10 per 粮仓 item, so 2 items give a cap of 140.
		liangcao.text = SGManager._instance.userziyuan.junliang.ToString()+"/"+(120+SGManager._instance.GetDaojuNumByName("粮仓")*10);
	}
}
