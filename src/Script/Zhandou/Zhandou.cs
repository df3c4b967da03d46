/*
 * Simulates a turn-based fight between units parsed from an underscore-separated string, recording
 * each event as a ZhandouAction in actionlists for later playback. The constructor stores itself
 * in the static _instance and calls ZhandouStart, which builds the unit list, applies
 * start-of-fight effects, records a "gamestart" action and calls ZhandouContinue. ZhandouContinue
 * uses NextAt to advance action bars, runs Ai for units with teamcode 10 or more, and stops when a
 * unit below 10 may act, handing actionlists to ZhandouManager. SendExcute then applies that
 * unit's chosen skill and resumes the loop. In "pve" the sides split at teamcode 10; any other
 * type compares teamcodes 1 and 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Zhandou  {

	/// <summary>
	/// Set by the constructor, so it refers to the most recently built fight; methods here add
	/// actions through it.
	/// </summary>
	public static  Zhandou _instance;
	public List<ZhandouWujiang> wujiangs = new List<ZhandouWujiang>();
	public List<ZhandouWujiang> atList = new List<ZhandouWujiang>(); 
	/// <summary>
	/// Kept between 0 and 8 by the DeTeamCp and AdTeamCp methods.
	/// </summary>
	public int team1cp=0;
	public int team2cp=0;

	public List<ZhandouAction> actionlists = new List<ZhandouAction>();
	/// <summary>
	/// "pve" makes every side test use the teamcode-10 split; any other value uses teamcodes 1 and
	/// 2, and IsVic then returns false.
	/// </summary>
	public string zhandoutype="pve";
	public string zhandoutypeinfo=string.Empty;
	/// <summary>
	/// Parsed from the second underscore field and removed from the current map on victory.
	/// </summary>
	public int dijunid=0;

	/// <summary>
	/// Incremented once per resolved turn in ZhandouContinue and passed to RoundUp on victory.
	/// </summary>
	public int liangcao = 0;
	public string initinfo;

	public Zhandou(string s){
		_instance = this;
		ZhandouStart(s);
	}

	/// <summary>
	/// Floors at 0, so removing 5 from 2 leaves 0 rather than -3.
	/// </summary>
	public void DeTeamCp1(int i){
		team1cp-=i;
		if(team1cp<0){
			team1cp=0;
		}

	}
	public void DeTeamCp2(int i){
		team2cp-=i;
		if(team2cp<0){
			team2cp=0;
		}

	}

	/// <summary>
	/// Caps at 8, so adding 3 to 7 gives 8.
	/// </summary>
	public void AdTeamCp1(int i){
		team1cp+=i;
		if(team1cp>8){
			team1cp=8;
		}
	}
	public void AdTeamCp2(int i){
		team2cp+=i;
		if(team2cp>8){
			team2cp=8;
		}
	}
	public void AddZhandouAction(ZhandouAction za){
		actionlists.Add(za);
	}
	public void RemoveZWJByCode(int posc){
		for (int i = 0; i < wujiangs.Count; i++)
		{
			if(wujiangs[i].poscode==posc){
				wujiangs.Remove(wujiangs[i]);
			}
		}
	}
	/// <summary>
	/// Smallest NeedTimeToAt among units with status "normal"; returns the 1000000 sentinel when
	/// none are normal, which NextAt treats as a reason to stop advancing.
	/// </summary>
	public int GetMinTimeToAt(){
		int tmp = 1000000;
		foreach (ZhandouWujiang zw in wujiangs)
		{
			if(zw.status!="normal"){
				continue;
			}
			int time = zw.NeedTimeToAt();
			if(time<tmp){
				tmp = time;
			}

		}
		return tmp;
	}
	/// <summary>
	/// Seeds with the first unit whatever its status, then switches only to normal units with a
	/// strictly higher atbar, so the first unit is returned when no normal unit beats it, and null
	/// when the list is empty.
	/// </summary>
	public ZhandouWujiang GetNextZW(){
		ZhandouWujiang zw = null;
		foreach (ZhandouWujiang item in wujiangs)
		{
			if(zw==null){
				zw=item;
			}else{
				if(item.atbar>zw.atbar&&item.status=="normal"){
					zw = item;
				}
			}
		}
		return zw;
	}
	/// <summary>
	/// Passes the same elapsed time to every normal unit, so all bars advance together by the gap
	/// to the nearest turn.
	/// </summary>
	public void TimeToNextAt(){
		int mintime = GetMinTimeToAt();
		Debug.Log(mintime);
		foreach (ZhandouWujiang zw in wujiangs)
		{
			if(zw.status=="normal"){
			zw.AtChange(mintime);
			}
		}
	}
	/// <summary>
	/// The 999000 threshold marks a bar as ready to act.
	/// </summary>
	public bool CheckListIsCanAt(){
		bool r = false;
		foreach (var item in wujiangs)
		{
			if(item.status=="normal"&&item.atbar>999000){
				Debug.Log(item.name);
				r = true;
				break;
			}
		}
		return r;
	}
	/// <summary>
	/// Recurses, advancing time on each call, until a normal bar exceeds 999000, the minimum wait
	/// is 0, or no normal unit remains. It then takes the normal unit with the highest atbar;
	/// because of &gt;=, ties go to the later unit. With no normal unit it falls back to
	/// wujiangs[0].
	/// </summary>
	public ZhandouWujiang NextAt(){
		TimeToNextAt();
		if(CheckListIsCanAt()||GetMinTimeToAt()==0||GetMinTimeToAt()==1000000){
		ZhandouWujiang nextzw = wujiangs[0];
		int maxatbar = 0;
		foreach (ZhandouWujiang w in wujiangs)
		{
			if(w.status!="normal"){
				continue;
			}
			if(w.atbar>=maxatbar){
				nextzw = w;
				maxatbar = nextzw.atbar;
			}
		}
		return nextzw;

		}else{
			return NextAt();
		}
	}

	/// <summary>
	/// Returns living teammates of zdwj, excluding zdwj by poscode, ordered by hpnow/hp from
	/// lowest. Each pass picks the lowest remaining ratio, with ties going to the earliest. For
	/// ratios 0.5, 0.2 and 0.9 the order is second, first, third.
	/// </summary>
	public List<ZhandouWujiang> GetMinHpList(ZhandouWujiang zdwj){
		List<ZhandouWujiang> hplist = new List<ZhandouWujiang>();
		List<ZhandouWujiang>  r = new List<ZhandouWujiang>();

		foreach (ZhandouWujiang z in wujiangs)
		{
			if(z.IsTeamMate(zdwj)&&z.status=="normal"&&zdwj.poscode!=z.poscode){
				hplist.Add(z);
			}
		}
		while(hplist.Count>0){
			// Starts at 2 so any ratio up to 1 is picked on the first comparison.
			float min = 2;
			int mindex = 0;
			for (int i = 0; i < hplist.Count; i++)
			{
				float tmphp = (float)hplist[i].hpnow/hplist[i].hp;
				if(tmphp<min){
					min = tmphp;
					mindex = i;
				}
			}
				r.Add(hplist[mindex]);
				hplist.Remove(hplist[mindex]);

		}
		return r;
	}
	/// <summary>
	/// Clears the previous 救主 marks on every normal teammate before reassigning, so repeated calls
	/// don't stack. Marks are then added in ascending hp-ratio order with w's poscode.
	/// </summary>
	public void AdJiuzhu(ZhandouWujiang w){
		foreach (ZhandouWujiang wj in wujiangs)
		{
			if(wj.IsTeamMate(w)&&wj.status=="normal"){
				wj.Dejiuzhu();
			}
		}

		foreach (ZhandouWujiang wj in GetMinHpList(w))
		{
			wj.Adjiuzhu(w.poscode);
		}
	}
	/// <summary>
	/// The input is "type_enemyId_unit_unit..." and fields from index 2 onward each build one unit.
	/// The lists are cleared first so a restarted fight keeps no old units or actions.
	/// </summary>
	public void ZhandouStart(String s){
		wujiangs.Clear();
		actionlists.Clear();
		atList.Clear();
		initinfo = s;

		string[] sl = s.Split('_');
		zhandoutypeinfo=sl[0];
		dijunid = int.Parse(sl[1]);
		for (int i = 2; i < sl.Length; i++)
		{
			ZhandouWujiang wj= new ZhandouWujiang(sl[i]);
			wj.buffs.Clear();
			wj.status = "normal";
			wj.cp=0;
			wujiangs.Add(wj);
		}
		ZhandouWujiang youlin1 = null;
		ZhandouWujiang youlin2 = null;
		ZhandouWujiang nvwa1 = null;
		ZhandouWujiang nvwa2 = null;
		ZhandouWujiang shanmou1 = null;
		ZhandouWujiang shanmou2 = null;
		bool jj = false;
		bool jj1 = false;
		// Start-of-fight passives, each applied once per unit in list order.
		foreach (ZhandouWujiang wj in wujiangs)
		{
			if(wj.skill2.skillname=="救主"){
				// jj and jj1 limit 救主 to the first qualifying unit on each side, using the
				// teamcode-10 split in pve and teamcodes 1 and 2 otherwise.
				if(zhandoutype=="pve"){
					if(wj.teamcode<10&&!jj){
						AdJiuzhu(wj);
						jj =true;
					}
					if(wj.teamcode>=10&&!jj1){
						AdJiuzhu(wj);
						jj1 =true;
					}
				}else{
					if(wj.teamcode==1&&!jj){
						AdJiuzhu(wj);
						jj =true;
					}
					if(wj.teamcode==2&&!jj1){
						AdJiuzhu(wj);
						jj1 =true;
					}
				}
				
			}else if(wj.skill2.skillname=="识破"){
				wj.AdShipo(1);
			}
			// Certain special-skill smalltypes, or any ending in '!', start the unit at cp 3
			// instead of 0.
			if(wj.skillsp.smalltype=="strover"||wj.skillsp.smalltype=="2duann50over"){
				wj.cp=3;
			}
			if(wj.skillsp.skillname!=string.Empty&&wj.skillsp.smalltype[wj.skillsp.smalltype.Length-1]=='!'){
				wj.cp=3;
			}
			// At most two shanmou units gain 3 cp: the first found, and the first later one that
			// is not its teammate.
			if(wj.skill2.smalltype == "shanmou"){
				if(shanmou1==null){
					shanmou1 = wj;
					wj.CPUp(3);
				}else if(!wj.IsTeamMate(shanmou1)){
					if(shanmou2==null){
						shanmou2 = wj;
						wj.CPUp(3);
					}
				}
			}
			// Same one-per-side rule for "幼麟"; the chosen units are also reported in the gamestart
			// action.
			if(wj.jianghun=="幼麟"){
				if(youlin1==null){
					youlin1 = wj;
					wj.CPUp(3);
				}else if(!wj.IsTeamMate(youlin1)){
					if(youlin2==null){
						youlin2 = wj;
						wj.CPUp(3);
					}else{
						continue;
					}
				}
			}else if(wj.jianghun=="女娲"){
				// The first "女娲" on each side calls DizangDun on each normal teammate.
				if(nvwa1==null){
					nvwa1 = wj;
					foreach (ZhandouWujiang w in wujiangs)
					{
						if(w.IsTeamMate(wj)&&w.status=="normal"){
							wj.DizangDun(w);
						}
					}
				}else if(!wj.IsTeamMate(nvwa1)){
					if(nvwa2==null){
						nvwa2 = wj;
						foreach (ZhandouWujiang w in wujiangs)
						{
							if(w.IsTeamMate(wj)&&w.status=="normal"){
								wj.DizangDun(w);
							}
						}
					}else{
						continue;
					}
				}
			}
		}
		ZhandouAction za = new ZhandouAction("gamestart","1","1");
		// Payload is four '|'-separated slots of "poscode+jianghun" for youlin1, youlin2, nvwa1
		// and nvwa2, empty when absent. For example, "3+幼麟||5+女娲|".
		za.bposanddmgandres=(youlin1==null?string.Empty:youlin1.poscode.ToString()+"+"+youlin1.jianghun)+"|"+(youlin2==null?string.Empty:youlin2.poscode+"+"+youlin2.jianghun)+"|"+(nvwa1==null?string.Empty:nvwa1.poscode+"+"+nvwa1.jianghun)+"|"+(nvwa2==null?string.Empty:nvwa2.poscode+"+"+nvwa2.jianghun);
		AddZhandouAction(za);
		// Runs immediately, so enemy turns before the first player turn are resolved inside the
		// constructor.
		ZhandouContinue();
	}
	public void CheckFuhuo(){
	}

	/// <summary>
	/// Pre-turn effects for the acting unit zdwj: a tongxin buff heals by its str, buffs tick,
	/// fubing teammates heal it, 救援 cleanses, and 伏龙 may add cp. An "atbefore" action closes the
	/// step.
	/// </summary>
	public void AtbeforeAction(ZhandouWujiang zdwj){
		Buff tmpbf = zdwj.GetBuffByType("tongxin");
		if(tmpbf!=null){
			zdwj.HuifuAction(zdwj,tmpbf.str,"同心");
		}
		zdwj.AtBeforeBuffDetime();
		foreach (ZhandouWujiang z in wujiangs)
		{
			if(z.status!="normal"){
				continue;
			}
			if(zdwj.IsTeamMate(z)){
				if(z.skill2.smalltype=="fubing"){
					// Heal is dmg percent of the healer's own hpmaxnow, in integer math. With dmg
					// 5 and hpmaxnow 2000 this gives 100; a crit at GetCrd 150 makes 150, and 神农
					// then makes 180, before GetHuifu adjusts it.
					int addhp = z.skill2.dmg*z.hpmaxnow/100;
					bool iscd = false;
					if(UnityEngine.Random.Range(0,100)<z.GetCrt()){
						addhp = addhp*z.GetCrd()/100;
                        iscd = true;
					}
					if(z.jianghun=="神农"){
						addhp = addhp * 12 / 10;
					}
					addhp = z.GetHuifu(addhp, zdwj);
					z.Huifu(addhp,zdwj);
					string r = zdwj.poscode + "+" + addhp;
					ZhandouAction za = new ZhandouAction("huifudanti", "1", z.skill2.skillname, z.poscode, r, "1");
					_instance.AddZhandouAction(za);
				}
			}
		}

		if(zdwj.skill2.skillname=="救援"){
			List<ZhandouWujiang> tmpwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang wj in wujiangs)
			{
				if(wj.status=="normal"&&zdwj.IsTeamMate(wj)){
					tmpwjs.Add(wj);
				}
			}
			// Two independent random picks, so the same teammate can be cleansed twice.
			for (int i = 0; i < 2; i++)
			{
			zdwj.Qusan(90,1,tmpwjs[UnityEngine.Random.Range(0,tmpwjs.Count)]);
			}
		}

		bool isfulong = false;
		if(zdwj.jianghun=="伏龙"){
			// 50% chance; when it fires, the jianghun is put in the atbefore payload so playback
			// can show it.
			if(UnityEngine.Random.Range(0,100)<50){
				isfulong = true;
				zdwj.CPUp(2);
			}
		}

		ZhandouAction tmpza = new ZhandouAction("atbefore","1","1",zdwj.poscode);
		if(isfulong){
			tmpza.bposanddmgandres=zdwj.jianghun;
		}
		AddZhandouAction(tmpza);
	}

	/// <summary>
	/// Only one skill2.smalltype branch runs per turn.
	/// </summary>
	public void AtafterAction(ZhandouWujiang zdwj){

		if(zdwj.skill2.smalltype=="kuangnu"){
			if(UnityEngine.Random.Range(0, 100)<50){
				zdwj.AdNuqi(1,0);
			}
		}else if(zdwj.skill2.smalltype=="yuxi"){
			zdwj.AdYuxi(1, zdwj.skill2.dmg);
		}else if(zdwj.skill2.smalltype=="yongguan"){
			if(UnityEngine.Random.Range(0, 100) < 30){
				zdwj.AdYongguan();	
			}

		}else if(zdwj.skill2.smalltype=="shensu"){
			if (UnityEngine.Random.Range(0, 100) < 30)
			{
				// shensu adds 300000 to the bar on top of the reset, so the next turn comes
				// sooner, and heals a tenth of hpmaxnow.
				zdwj.atbar+=300000;
				zdwj.HuifuAction(zdwj,zdwj.hpmaxnow/10,"");
			}
		}
		ZhandouAction za = new ZhandouAction("atafter","1","1",zdwj.poscode);
		AddZhandouAction(za);

		// The 20% 冢虎 roll happens after the "atafter" action, so the extra atbefore entry shows up
		// as a new turn.
		if(zdwj.jianghun=="冢虎"){
			if(UnityEngine.Random.Range(0, 100) < 20){
				AtToFirst(zdwj);
				ZhandouAction za1 = new ZhandouAction("atbefore","1","1",zdwj.poscode);
				za1.bposanddmgandres=zdwj.jianghun;
				AddZhandouAction(za1);
			}
		}
	}
	/// <summary>
	/// Moves zw ahead of the current leader. If the leader's bar is 1200000, zw becomes 1200001; if
	/// the leader is below 1000000, zw is set to exactly 1000000.
	/// </summary>
	public void AtToFirst(ZhandouWujiang zw){
		ZhandouWujiang zw1 = GetNextZW();
		if(zw1.atbar>=1000000){
		zw.atbar = zw1.atbar + 1;
		}else{
		zw.atbar = 1000000;
		}
	}


	///<summary>
	/// 战斗循环，直到战斗结束或轮到玩家操作
	///</summary>
	public void ZhandouContinue(){
		// Caps each call at 200 iterations, logging "200" and leaving the loop, so an endless run
		// of turns that take no step cannot hang the caller.
		int breakNum = 200;
		while (!isOver())
		{
			breakNum--;
			if(breakNum<=0){
				Debug.Log("200");
				break;
			}
			
			// Per-iteration resets of turn flags, plus recalculation of the 临危不乱 and 威震淮汝 buffs
			// from missing hp.
			foreach (ZhandouWujiang item in wujiangs)
			{
				if(item.skill2.skillname=="救主"){
					item.isJiuzhu=false;
				}
				item.iszhenlong=false;
				item.qinglongnum = 2;
				item.hunshennum = 2;
				if(item.status=="normal"&&item.skill2.skillname=="临危不乱"){
					ZhandouWujiang minTmp = GetHpminSelf(item);
					if(minTmp!=null){
						// Measures missing percent of the lowest-ratio living teammate (self
						// included) in 20% steps. With hpmaxnow 1000 and hpnow 350, that is 65 /
						// 20 = 3, then multiplied by skill2.dmg.
						int addnum = (minTmp.hpmaxnow-minTmp.hpnow)*100/minTmp.hpmaxnow/20;
						Buff tmpBf = item.GetBuffByType("spdlw");
						bool cf = false;
						if(tmpBf!=null){
							// The buff is reapplied and a "buff" action recorded only when the
							// value changes, or when there is no buff yet and the value is
							// positive.
							if(tmpBf.str!=addnum*item.skill2.dmg){
                                cf = true;
							}
						}else{
							if(addnum * item.skill2.dmg>0){
                                cf = true;
							}
						}
						if(cf){
						item.AdLinweiSpd(addnum*item.skill2.dmg);
						ZhandouAction zdc = new ZhandouAction("buff","1",item.skill2.skillname,item.poscode,string.Empty,"1");
						_instance.AddZhandouAction(zdc);

						}
					}
				}
				if(item.status == "normal"&&item.skill2.skillname=="威震淮汝"){
						// Same 20%-step formula, but from the unit's own hp.
						int addnum = (item.hpmaxnow-item.hpnow)*100/item.hpmaxnow/20;
						Buff tmpBf = item.GetBuffByType("defwz");
						bool cf = false;
						if(tmpBf!=null){
							if(tmpBf.str!=addnum*item.skill2.dmg){
                                cf = true;
							}
						}else{
							if(addnum * item.skill2.dmg>0){
                                cf = true;
							}
						}
						if(cf){
						item.AdWeizhenDef(addnum*item.skill2.dmg);
						ZhandouAction zdc = new ZhandouAction("buff","1",item.skill2.skillname,item.poscode,string.Empty,"1");
						_instance.AddZhandouAction(zdc);

						}
				}
			}

			ZhandouWujiang zd = NextAt();
			liangcao ++;
			// haoqi cleanses itself before any turn logic, even when the unit cannot act.
			if(zd.skill2.smalltype=="haoqi"){
				zd.Qusan(100,10,zd);
			}
			Debug.Log(zd.name+"|"+zd.IsCanAt()+"|"+zd.teamcode+"|"+breakNum+"|"+zd.status);
			// AI-side turn: cp gain, buff tick, pre-turn effects, bar reset, Ai choice, then
			// post-turn effects.
			if(zd.IsCanAt()&&zd.teamcode>=10){
				zd.CPUp();
				zd.ZhenhuiheAtBeforeBuffDetime();
				AtbeforeAction(zd);
				zd.atbar = 0;
				Ai(zd);
				TrueTurnAfterAction(zd);
				AtafterAction(zd);
			}else if(zd.IsCanAt()&&zd.teamcode<10){
				zd.CPUp();
				zd.ZhenhuiheAtBeforeBuffDetime();
				AtbeforeAction(zd);
				ZhandouManager._instance.zdactionList = actionlists;
				ZhandouManager._instance.isCanExcute = true;
				break;
			}else{
				// A disabled unit loses its turn: the bar resets and buffs tick. Taunted units
				// attack their taunter, and confused ones use HunluanAttack; other cases take no
				// step in this iteration.
				if(zd.IsBeShuimian()||zd.IsBeXuanyun()||zd.Iskuilei()){
					zd.CPUp();
					zd.ZhenhuiheAtBeforeBuffDetime();
					AtbeforeAction(zd);
						zd.atbar =0;
						zd.BuffDeTime();
						TrueTurnAfterAction(zd);
						AtafterAction(zd);
				}else if(zd.IsBeChaofeng()){
					zd.CPUp();
					zd.ZhenhuiheAtBeforeBuffDetime();
					AtbeforeAction(zd);
					zd.atbar=0;
                    ZhandouWujiang tmpwj = GetWJByPoscode(zd.ChaofengPosc());
					zd.NormalAttack(tmpwj);
					TrueTurnAfterAction(zd);
					AtafterAction(zd);
				}else if(zd.IsBeHunluan()){
					
					zd.CPUp();
					zd.ZhenhuiheAtBeforeBuffDetime();
					AtbeforeAction(zd);
					zd.atbar = 0;
					zd.HunluanAttack(null);
					TrueTurnAfterAction(zd);
					AtafterAction(zd);
				}
			}


		}
		if(isOver()){
			if(IsVic()){
			// Victory applies map rewards, removes the beaten enemy group and rounds up with the
			// turn count. It also sets isfightover when the node's first enemy has non-empty dia2
			// text.
			Node nd = SGManager._instance.currentMap.GetCurrentNode();
				SGManager._instance.currentMap.FightVicGetExpAndGold();
				ZhandouMapManager._instance.zhandouoverpa = nd.enemylist[0].dia2;
				string over2dia = nd.enemylist[0].dia2;
				SGManager._instance.currentMap.RemoveDijunById(dijunid);
				if(over2dia!=string.Empty){
					ZhandouMapManager._instance.isfightover =true;
				}
				SGManager._instance.currentMap.RoundUp(liangcao);
				bool isbreak = false;
				// A "村庄" node is converted once and counted; a "城池" node sets isbreak in chapter 5
				// when all cities are over, and in other chapters when the node has no enemies
				// left.
				if(nd.name=="村庄"){
					if(nd.type=="村庄"){
						nd.type="被拯救的村庄";
						SGManager._instance.currentMap.zhengjiucunzhuangnum++;
					}
				}else if(nd.type=="城池"){
					if(SGManager._instance.currentMap.zhangjieId==5){
						if(SGManager._instance.currentMap.IsAllchengchiOver()){
							isbreak = true;        
						}
					}else if(nd.enemylist.Count==0){
						isbreak = true;
					}

				}
						// Player-side units with bars reset are joined by '_' and sent to
						// UpdateZhujue.
						string strzj = string.Empty;
			foreach (ZhandouWujiang item in wujiangs)
			{
				if(item.teamcode<10){
					item.atbar = 0;
					if(strzj==string.Empty){
						strzj = item.ZdwjToString();
					}else{
						strzj = strzj+"_"+item.ZdwjToString();
					}
				}

			}
			SGManager._instance.currentMap.UpdateZhujue(strzj);
			SGManager._instance.currentMap.Podiup();
				
			// The third field is "2" when isbreak was set, otherwise "1".
			ZhandouAction za = new ZhandouAction("end","vic",isbreak?"2":"1");
			AddZhandouAction(za);
			}else{
				ZhandouAction za = new ZhandouAction("end","def","1");
			AddZhandouAction(za);

				 ZhandouManager._instance.zdactionList  = actionlists;
		}
	}
	}

	///<summary>
	/// 执行玩家返回播放动画
	///</summary>
	public void SendExcute(string s){
		// Input is "actorPos+skillName+targetPos". Clearing first means the playback list starts
		// from this player action.
		actionlists.Clear();
		string[] ss = s.Split('+');
		ZhandouWujiang z = GetWJByPoscode(int.Parse(ss[0]));
		z.atbar = 0;
		ZhandouWujiang z1 =GetWJByPoscode(int.Parse(ss[2]));
		z.SkillUse(ss[1],z1);
		// Post-turn effects are skipped when the skill ends the fight; ZhandouContinue still runs
		// to add the "end" action.
		if(!isOver()){
		TrueTurnAfterAction(z);
		AtafterAction(z);
		}
		ZhandouContinue();

	}
	/// <summary>
	/// Runs after each unit that acted: refreshes 救主 marks or adds one 识破 stack.
	/// </summary>
	public void TrueTurnAfterAction(ZhandouWujiang z){
		if(z.skill2.skillname=="救主"){
			AdJiuzhu(z);
		}else if(z.skill2.skillname=="识破"){
			z.AdShipo(1);
		}
	}
	/// <summary>
	/// A side counts as present while any member is not dead, or is dead but still has buffs.
	/// </summary>
	public bool HasTeamcode10Member(){
		bool hasmember = false;
		foreach(var item in wujiangs){
			if(item.teamcode>=10&&item.status!="dead"){
				hasmember = true;
				break;
			}else{
				if(item.teamcode>=10&&item.status=="dead"&&item.buffs.Count>0){
					hasmember = true;
					break;
				}
			}
		}
		return hasmember;
	}
	public bool HasTeamcodeu10Member(){
		bool hasmember = false;
		foreach(var item in wujiangs){
			if(item.teamcode<10&&item.status!="dead"){
				hasmember = true;
				break;
			}else{
				if(item.teamcode<10&&item.status=="dead"&&item.buffs.Count>0){
					hasmember = true;
					break;
				}
			}
		}
		return hasmember;
	}
	/// <summary>
	/// Same test for teamcode 1; this loop does not break on a living match, but the result is the
	/// same.
	/// </summary>
	public bool HasTeamcode1Member(){
		bool hasmember = false;
		foreach(var item in wujiangs){
			if(item.teamcode==1&&item.status!="dead"){
				hasmember = true;
			}else{
				if(item.teamcode==1&&item.status=="dead"&&item.buffs.Count>0){
					hasmember = true;
					break;
				}
			}
		}
		return hasmember;
	}
	public bool HasTeamcode2Member(){
		bool hasmember = false;
		foreach(var item in wujiangs){
			if(item.teamcode==2&&item.status!="dead"){
				hasmember = true;
			}else{
				if(item.teamcode==2&&item.status=="dead"&&item.buffs.Count>0){
					hasmember = true;
					break;
				}
			}
		}
		return hasmember;
	}

	/// <summary>
	/// Victory is only possible in pve, when no member with teamcode 10 or more remains.
	/// </summary>
	public bool IsVic(){
		if(zhandoutype=="pve"){
			if(!HasTeamcode10Member()){
				return true;
			}else{
				return false;
			}
		}else{
			return false;
		}
	}
	/// <summary>
	/// Over when either side has no member left.
	/// </summary>
	public bool isOver(){

		if(zhandoutype=="pve"){
			if(!HasTeamcode10Member()||!HasTeamcodeu10Member()){
				return true;
			}else{
				return false;
			}
		}else{
			if(!HasTeamcode1Member() || !HasTeamcode2Member()){
				return true;
			}else{
				return false;
			}
		}
	}
	/// <summary>
	/// Chooses a skill by cp. Below 2, skill3 is used on the lowest-ratio ally if it needs at most
	/// 1 cp; otherwise skill1 hits a random enemy. At cp 2 or 3, skill3 is used if affordable, with
	/// a target picked by its type. A cp above 3 matches no branch.
	/// </summary>
	public void Ai(ZhandouWujiang zdwj){
		if(zdwj.cp<2){
			if(zdwj.skill3.needcp<=1){
				ZhandouWujiang hpminm = GetHpminSelf(zdwj);
				zdwj.SkillUse(zdwj.skill3.skillname,hpminm);
			}else{
				ZhandouWujiang z = GetARandomEnemy(zdwj);
				zdwj.SkillUse(zdwj.skill1.skillname,z);
			}
		}else{
			if(zdwj.cp==2){
				Debug.Log(1);
				if(zdwj.skill3.needcp<=2){
					Debug.Log(1);
					if(zdwj.skill3.type=="aoedmg"||zdwj.skill3.type=="dantidmg"){
						Debug.Log(1);
						ZhandouWujiang z = GetARandomEnemy(zdwj);
						zdwj.SkillUse(zdwj.skill3.skillname,z);
					}else if(zdwj.skill3.type=="huifu"){
						ZhandouWujiang hpminm = GetHpminSelf(zdwj);
						zdwj.SkillUse(zdwj.skill3.skillname,hpminm);
					}else if(zdwj.skill3.type=="fuhuo"){
						// A taiping revive targets a dead ally and falls back to skill1 on an
						// enemy when none exists.
						if(zdwj.skill3.smalltype=="taiping"){
							ZhandouWujiang target = GetDeadSelf(zdwj);
							if(target!=null){
							zdwj.SkillUse(zdwj.skill3.skillname,target);
							}else{
								target = GetARandomEnemy(zdwj);
								zdwj.SkillUse(zdwj.skill1.skillname,target);
							}
						}
					}else if(zdwj.skill3.type=="latiao"){
						zdwj.SkillUse(zdwj.skill3.skillname,zdwj);
					}else if(zdwj.skill3.type=="buff"){
						zdwj.SkillUse(zdwj.skill3.skillname,zdwj);
					}
				}else{
					Debug.Log(1);
					ZhandouWujiang z = GetARandomEnemy(zdwj);
					zdwj.SkillUse(zdwj.skill1.skillname,z);
				}
			}else if(zdwj.cp==3){
				Debug.Log(1);
				if(zdwj.skill3.needcp<=3){
					Debug.Log(1);
					if(zdwj.skill3.type=="aoedmg"||zdwj.skill3.type=="dantidmg"){
						Debug.Log(1);
						ZhandouWujiang z = GetARandomEnemy(zdwj);
						zdwj.SkillUse(zdwj.skill3.skillname,z);
					}else if(zdwj.skill3.type=="huifu"){
						if(zdwj.skill3.skillname == "人中吕布"){
							// "人中吕布" heals only below 30% hp, for example under 300 of 1000;
							// otherwise it attacks with skill1.
							if(zdwj.hpnow<zdwj.hpmaxnow*3/10){
						ZhandouWujiang hpminm = GetHpminSelf(zdwj);
						zdwj.SkillUse(zdwj.skill3.skillname,hpminm);
							}else{
						ZhandouWujiang z = GetARandomEnemy(zdwj);
						zdwj.SkillUse(zdwj.skill1.skillname,z);
							}
						}else{
							
						ZhandouWujiang hpminm = GetHpminSelf(zdwj);
						zdwj.SkillUse(zdwj.skill3.skillname,hpminm);
						}
					}else if(zdwj.skill3.type=="fuhuo"){
						if(zdwj.skill3.smalltype=="taiping"){
							ZhandouWujiang target = GetDeadSelf(zdwj);
							if(target!=null){
							zdwj.SkillUse(zdwj.skill3.skillname,target);
							}else{
								target = GetARandomEnemy(zdwj);
								zdwj.SkillUse(zdwj.skill1.skillname,target);
							}
						}
					}else if(zdwj.skill3.type=="latiao"){
						zdwj.SkillUse(zdwj.skill3.skillname,zdwj);
					}else if(zdwj.skill3.type=="buff"){
						zdwj.SkillUse(zdwj.skill3.skillname,zdwj);
					}
				}else{
					ZhandouWujiang z = GetARandomEnemy(zdwj);
					zdwj.SkillUse(zdwj.skill1.skillname,z);
				}
			}
		}
	}

	/// <summary>
	/// Dead teammate with the lowest hpnow/hpmaxnow. The threshold starts at 1, so only ratios
	/// strictly below 1 qualify; null when none.
	/// </summary>
	public ZhandouWujiang GetDeadSelf(ZhandouWujiang z){
		ZhandouWujiang wj = null;
		if(z.teamcode>=10){
			List<ZhandouWujiang> hpwjlist = new List<ZhandouWujiang>();
			foreach(ZhandouWujiang tmp in wujiangs){
				if(tmp.status=="dead"&&tmp.teamcode>=10){
					hpwjlist.Add(tmp);
				}
			}
			float tmphp = 1;
			foreach (ZhandouWujiang hpwj in hpwjlist)
			{
				float tmphp2 = (float)hpwj.hpnow/hpwj.hpmaxnow;
				if(tmphp2<tmphp){
					tmphp = tmphp2;
					wj =hpwj;
				}
			}
		}else{
			List<ZhandouWujiang> hpwjlist = new List<ZhandouWujiang>();
			foreach(ZhandouWujiang tmp in wujiangs){
				if(zhandoutype=="pve"){
				if(tmp.status=="dead"&&tmp.teamcode<10){
					hpwjlist.Add(tmp);
				}
				}else{
					if(tmp.status=="dead"&&tmp.teamcode==z.teamcode){
						hpwjlist.Add(tmp);
					}
				}
			}
			float tmphp = 1;
			foreach (ZhandouWujiang hpwj in hpwjlist)
			{
				float tmphp2 = (float)hpwj.hpnow/hpwj.hpmaxnow;
				if(tmphp2<tmphp){
					tmphp = tmphp2;
					wj =hpwj;
				}
			}
		}
		return wj;
	}
	
	/// <summary>
	/// Non-dead teammate, self included, with the lowest hp ratio. Starting at 2 lets any living
	/// unit qualify, and ties keep the earliest.
	/// </summary>
	public ZhandouWujiang GetHpminSelf(ZhandouWujiang z){
		ZhandouWujiang wj = null;
		if(z.teamcode>=10){
			List<ZhandouWujiang> hpwjlist = new List<ZhandouWujiang>();
			foreach(ZhandouWujiang tmp in wujiangs){
				if(tmp.status!="dead"&&tmp.teamcode>=10){
					hpwjlist.Add(tmp);
				}
			}
			float tmphp = 2;
			foreach (ZhandouWujiang hpwj in hpwjlist)
			{
				float tmphp2 = (float)hpwj.hpnow/hpwj.hpmaxnow;
				if(tmphp2<tmphp){
					tmphp = tmphp2;
					wj =hpwj;
				}
			}
		}else{
			List<ZhandouWujiang> hpwjlist = new List<ZhandouWujiang>();
			foreach(ZhandouWujiang tmp in wujiangs){
				if(zhandoutype=="pve"){
				if(tmp.status!="dead"&&tmp.teamcode<10){
					hpwjlist.Add(tmp);
				}
				}else{
					if(tmp.status!="dead"&&tmp.teamcode==z.teamcode){
						hpwjlist.Add(tmp);
					}
				}
			}
			float tmphp = 2;
			foreach (ZhandouWujiang hpwj in hpwjlist)
			{
				float tmphp2 = (float)hpwj.hpnow/hpwj.hpmaxnow;
				if(tmphp2<tmphp){
					tmphp = tmphp2;
					wj =hpwj;
				}
			}
		}
		return wj;
	}
	/// <summary>
	/// Random normal unit on the other side, or null when none; units with teamcode 10 or more
	/// always target teamcode below 10.
	/// </summary>
	public ZhandouWujiang GetARandomEnemy(ZhandouWujiang z){
		if(z.teamcode>=10){
			List<ZhandouWujiang> ezwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang zd in wujiangs)
			{
				if(zd.status=="normal"&&zd.teamcode<10){
					ezwjs.Add(zd);
				}
			}
			return ezwjs.Count>0?ezwjs[UnityEngine.Random.Range(0,ezwjs.Count)]:null;
		}else{
			List<ZhandouWujiang> ezwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang zd in wujiangs)
			{
				if(zhandoutype=="pve"){
				if(zd.status=="normal"&&zd.teamcode>=10){
					ezwjs.Add(zd);
				}}else{
					if(zd.status=="normal"&&zd.teamcode!=z.teamcode){
						ezwjs.Add(zd);
					}
				}
			}
			return ezwjs.Count>0?ezwjs[UnityEngine.Random.Range(0,ezwjs.Count)]:null;
		}
		
	}
	/// <summary>
	/// containself decides whether z itself can be drawn; null when the pool is empty.
	/// </summary>
	public ZhandouWujiang GetARandomSelf(ZhandouWujiang z,bool containself=false){
		if(z.teamcode>=10){
			List<ZhandouWujiang> selfwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang zd in wujiangs)
			{
				if(zd.status=="normal"&&zd.teamcode>=10){
				if(containself){
				selfwjs.Add(zd);
				}else if(zd.poscode!=z.poscode){
				selfwjs.Add(zd);

				}
				}
			}
			return selfwjs.Count>0?selfwjs[UnityEngine.Random.Range(0,selfwjs.Count)]:null;
		}else{
			List<ZhandouWujiang> selfwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang zd in wujiangs)
			{
				if(zhandoutype=="pve"){
				if(zd.status=="normal"&&zd.teamcode<10){
					if(containself){
				selfwjs.Add(zd);
				}else if(zd.poscode!=z.poscode){
				selfwjs.Add(zd);

				}
				}}else{
					if(zd.status=="normal"&&zd.teamcode==z.teamcode){
						if(containself){
				selfwjs.Add(zd);
				}else if(zd.poscode!=z.poscode){
				selfwjs.Add(zd);

				}
					}
				}
			}
			return selfwjs.Count>0?selfwjs[UnityEngine.Random.Range(0,selfwjs.Count)]:null;
		}
	}
		/// <summary>
		/// Dead teammates only, never z itself.
		/// </summary>
		public ZhandouWujiang GetARandomDeadSelf(ZhandouWujiang z){
		if(z.teamcode>=10){
			List<ZhandouWujiang> selfwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang zd in wujiangs)
			{
				if(zd.status=="dead"&&zd.teamcode>=10&&zd.poscode!=z.poscode){
				selfwjs.Add(zd);
				}
			}
			return selfwjs.Count>0?selfwjs[UnityEngine.Random.Range(0,selfwjs.Count)]:null;
		}else{
			List<ZhandouWujiang> selfwjs = new List<ZhandouWujiang>();
			foreach (ZhandouWujiang zd in wujiangs)
			{
				if(zhandoutype=="pve"){
				if(zd.status=="dead"&&zd.teamcode<10&&zd.poscode!=z.poscode){
					selfwjs.Add(zd);
				}
				}else{
					if(zd.status=="dead"&&zd.teamcode==z.teamcode&&zd.poscode!=z.poscode){
					selfwjs.Add(zd);
					}
				}
			}
			return selfwjs.Count>0?selfwjs[UnityEngine.Random.Range(0,selfwjs.Count)]:null;
		}
	}

	/// <summary>
	/// Returns the first unit with the given poscode, or null.
	/// </summary>
	public ZhandouWujiang GetWJByPoscode(int code){
		foreach (var item in wujiangs)
		{
			if(item.poscode==code){
				return item;
			}
		}
		return null;
	}
	
}
