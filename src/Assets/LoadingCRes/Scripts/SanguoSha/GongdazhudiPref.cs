/*
 * Fills one row of a target list from a '+'-separated record and handles clicks on it. UpdateShow
 * stores uid and picks a look from the fifth field. Gongda later reads that state back from
 * gongdal's text, and only the third-branch text hands uid to SGManager and swaps the sggame view
 * for chuzhan.
 */
using UnityEngine;

public class GongdazhudiPref : MonoBehaviour {

	public string uid;

	public UILabel lv;
	public UILabel uname;
	public UILabel star;
	public UILabel gongdal;

	void Start(){
		
	}
	
	void Update () {
	
	}

	//uid+name+star+level+state
	public void UpdateShow(string info){
		// info needs at least five '+' parts or the index reads throw; e.g. "a+b+5+30+0" gives uid
		// "a", star 5, level 30 and state 0.
		string[] strs = info.Split('+');
		uid = strs[0];
		uname.text = strs[1];
		star.text = "星级"+strs[2];
		lv.text = "lv"+strs[3];
		if (strs[4]=="1"){
			gongdal.text = "已击破";
			gongdal.color = new Color(1,0,0);
			uname.color = new Color(0.2f,0.2f,0.2f);
			lv.color = new Color(0.2f,0.2f,0.2f);
			star.color = new Color(0.2f,0.2f,0.2f);
		}else if(strs[4]=="2"){
			gongdal.text = "失败";
			gongdal.color = new Color(1,0,0);
			uname.color = new Color(0.2f,0.2f,0.2f);
			lv.color = new Color(0.2f,0.2f,0.2f);
			star.color = new Color(0.2f,0.2f,0.2f);
		}else{
			gongdal.text = "攻打";
			gongdal.color = new Color(1,0.70f,0f);
			lv.color = new Color(1f,1f,1f);
			star.color = new Color(1f,1f,1f);
			// Reached for any state other than "1" and "2". Star 5 gives a red name, 3 or 4
			// orange, and lower values white; a non-numeric strs[2] throws here.
			if (int.Parse(strs[2])>4){
				uname.color = new Color(1f,0f,0f);
			}else if(int.Parse(strs[2])>2){
				uname.color = new Color(1f,0.70f,0f);
			}else{
				uname.color = new Color(1f,1f,1f);
			}
		}
	}

	public void Gongda(){
		if (gongdal.text=="攻打"){
			SGManager._instance.targetid = uid;
			SGManager._instance.zhunbeiType = "zhandou";
			//战斗准备页面
			SGManager._instance.sggame.SetActive(false);
			SGManager._instance.chuzhan.SetActive(true);
		}else if(gongdal.text=="失败"){
			AllSTipManager._instance.Add("无法再次挑战");
		}else{
			AllSTipManager._instance.Add("已击破");
		}
	}

}
