/*
 * Shows one Wujiang as a list item and turns its selection on or off when the item is clicked.
 * UpdateShow fills the labels and sprites and stores the Wujiang in wj, so it must run before
 * OnClick, which reads wj. OnClick checks which panel is active in a fixed order: chuzhan, then
 * team, then pvpteam, then peiyang, and otherwise the detail view. It then either fills a free
 * slot in that manager's list, keeping the slot in peiyangwj, or hides that slot again. Selection
 * is held in the shared Wujiang's isSelect flag, and selecticon mirrors it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyWujiangPref : MonoBehaviour {
	public UILabel lv;
	public UILabel jx;
	public UILabel wujiangname;
	public Wujiang wj;
	/// <summary>
	/// Slot GameObject filled by this item's last selection; the cancel paths hide it, so a select
	/// must have set it first.
	/// </summary>
	public GameObject peiyangwj;
	public UISprite selecticon;
	/// <summary>
	/// Star sprites in display order; sprite i gets the first sprite name when i is below the
	/// Wujiang's star count.
	/// </summary>
	public List<UISprite> star = new List<UISprite>();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void UpdateShow(Wujiang wujiang){
		// A null Wujiang hides the item and returns before wj is replaced.
		if (wujiang == null) {
			this.gameObject.SetActive (false);
			return;
		}
		this.gameObject.SetActive (true);
		if (wujiang.isSelect) {
			selecticon.gameObject.SetActive (true);
		} else {
			selecticon.gameObject.SetActive (false);
		}
		wj = wujiang;
		lv.text = wujiang.level.ToString ();
		if (wujiang.isJuexing > 0) {
			jx.color=new Color(1,1,1,1);
			jx.text="觉";
		} else {
			// The label stays in place but becomes fully transparent when isJuexing is zero or
			// less; its text is set only when isJuexing is positive.
			jx.color=new Color(1,1,1,0);
		      
		}
		wujiangname.text = wujiang.name;
		SGManager.ChangeColor (wujiangname,wujiang.ur,false);
		// update star show
		for (int i = 0; i < star.Count; i++) {
			// With star 3 and five sprites, indices 0–2 get the first sprite name and indices 3–4
			// get the second.
			if(i<wujiang.star){
				star[i].spriteName="气黄改";
			}else{
				star[i].spriteName="气灰改";
			}
		}
		}


	/// <summary>
	/// Takes the first inactive slot in chuzhanlist; if every slot is active, nothing changes and
	/// wj stays unselected.
	/// </summary>
	public void ChuzhanSelect(){
		for (int k=0;k<ChuzhanzhunbeiManager._instance.chuzhanlist.Count;k++){
			if(!ChuzhanzhunbeiManager._instance.chuzhanlist[k].activeInHierarchy){
				Debug.Log(k+""+wj.name);
				ChuzhanzhunbeiManager._instance.chuzhanlist[k].SetActive(true);
				ChuzhanzhunbeiManager._instance.chuzhanlist[k].GetComponent<ChuzhanShow>().UpdateShow(wj,this);
				peiyangwj = ChuzhanzhunbeiManager._instance.chuzhanlist[k];
				Debug.Log (peiyangwj);
				wj.isSelect = true; 
				selecticon.gameObject.SetActive(true);
				break;}}
		
	}
	public void ChuzhanCancel(){
		// Also hides the shared shuxing panel before hiding the slot that ChuzhanSelect stored.
		ChuzhanzhunbeiManager._instance.shuxing.SetActive (false);
		peiyangwj.SetActive (false);
		wj.isSelect = false;
		selecticon.gameObject.SetActive (false);
	}



	public void OnClick(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		if(SGManager._instance.chuzhan.activeInHierarchy){
			if(!wj.isSelect){
				ChuzhanSelect();	
			} 
			else{
                ChuzhanCancel();
			}
			
		}else if (SGGameManager._instance.team.activeInHierarchy) {
			if(!wj.isSelect){
				Debug.Log("1");
				// While isSending is true the click is ignored, and currentmwjp is not updated.
				if(!SGGameManager._instance.isSending){
					Debug.Log ("1..");
					TeamManager._instance.TeamChoose(wj.id);
					SGManager._instance.currentmwjp=this;
				}
			}else{
				Debug.Log("2");
				if(!SGGameManager._instance.isSending){
				Debug.Log ("2..");
				TeamManager._instance.TeamChooseCancel(wj.id);
				SGManager._instance.currentmwjp=this;
				}
			}
		}
		else if (SGGameManager._instance.pvpteam.activeInHierarchy) {
			if(!wj.isSelect){
				Debug.Log("1");
				if(!SGGameManager._instance.isSending){
					Debug.Log ("1..");
					// In PVP only picking is acted on; clicking an item that is already selected
					// only logs.
					if(PvpTeamManager._instance.IsCanpick(wj.id)){
				PvpTeamManager._instance.PvpPick(wj.id);
				SGManager._instance.currentmwjp=this;
				}
				}
			}else{
				Debug.Log("2");
				if(!SGGameManager._instance.isSending){
					Debug.Log ("2..");
				}
			}
				
		}
		else if (MyWujiangsManager._instance.peiyang.activeInHierarchy) {
			if(MyWujiangsManager._instance.peiyangType=="shengji"){
				if(!wj.isSelect){
					// Starts at j = 1, so slot 0 of peiyanglist is never filled here.
					for (int j=1;j<MyWujiangsManager._instance.peiyanglist.Count;j++){
						if(!MyWujiangsManager._instance.peiyanglist[j].activeInHierarchy){
							MyWujiangsManager._instance.peiyanglist[j].SetActive(true);
							MyWujiangsManager._instance.peiyanglist[j].GetComponent<PeiyangWujiangPref>().UpdateShow(wj,this);
							peiyangwj = MyWujiangsManager._instance.peiyanglist[j];
							// peiyangexp holds "current/needed". The part before '/' is raised by
							// GetPeiyangExp and the needed part is recomputed from selectedWJ. For
							// example, "100/500" with 40 exp becomes "140/500", and gold rises by
							// 40/4 = 10 under integer division.
							MyWujiangsManager._instance.peiyangexp.text = (int.Parse(MyWujiangsManager._instance.peiyangexp.text.Split(new char[]{'/'})[0])+wj.GetPeiyangExp())+"/"+SGManager._instance.GetExpByLevel(MyWujiangsManager._instance.selectedWJ.level,MyWujiangsManager._instance.selectedWJ.name);
							MyWujiangsManager._instance.peiyanglv2.text = "Lv."+MyWujiangsManager._instance.selectedWJ.WillLvupNum(int.Parse(MyWujiangsManager._instance.peiyangexp.text.Split(new char[]{'/'})[0]));
							MyWujiangsManager._instance.peiyangneedgold.text = (wj.GetPeiyangExp()/4+int.Parse(MyWujiangsManager._instance.peiyangneedgold.text)).ToString();
							wj.isSelect = true;
							selecticon.gameObject.SetActive(true);
							break;
						}
					}
				}else{
					peiyangwj.SetActive(false);	
					// Undoes the select step by subtracting the same exp and a quarter of it from
					// gold.
					MyWujiangsManager._instance.peiyangexp.text = (int.Parse(MyWujiangsManager._instance.peiyangexp.text.Split(new char[]{'/'})[0])-wj.GetPeiyangExp())+"/"+SGManager._instance.GetExpByLevel(MyWujiangsManager._instance.selectedWJ.level,MyWujiangsManager._instance.selectedWJ.name);
					MyWujiangsManager._instance.peiyanglv2.text = "Lv."+MyWujiangsManager._instance.selectedWJ.WillLvupNum(int.Parse(MyWujiangsManager._instance.peiyangexp.text.Split(new char[]{'/'})[0]));
					MyWujiangsManager._instance.peiyangneedgold.text = (-wj.GetPeiyangExp()/4+int.Parse(MyWujiangsManager._instance.peiyangneedgold.text)).ToString();
					wj.isSelect = false;
					selecticon.gameObject.SetActive(false);
				}
			}else{
				
				if(!wj.isSelect){
					// The loop also stops once j is greater than wj.star, so a Wujiang with star 2
					// can only take slot 1 or 2.
					for (int j=1;j<MyWujiangsManager._instance.peiyanglist.Count;j++){if(j>wj.star){break;}
						if(!MyWujiangsManager._instance.peiyanglist[j].activeInHierarchy){
							MyWujiangsManager._instance.peiyanglist[j].SetActive(true);
							MyWujiangsManager._instance.peiyanglist[j].GetComponent<PeiyangWujiangPref>().UpdateShow(wj,this);
							peiyangwj = MyWujiangsManager._instance.peiyanglist[j];
							// Gold is replaced, not added to: star 3 gives 30000.
							MyWujiangsManager._instance.peiyangneedgold.text = (wj.star*10000).ToString();
							wj.isSelect = true;
							selecticon.gameObject.SetActive(true);
							break;
						}
					}
				}else{
					peiyangwj.SetActive(false);	
					wj.isSelect = false;
					selecticon.gameObject.SetActive(false);
				}
			}
		}
		else{
		// No other panel is active, so the click fills the detail view for this Wujiang.
		MyWujiangsManager._instance.selectedWJname.text = wujiangname.text;
		MyWujiangsManager._instance.selectedWJ = wj;
		MyWujiangsManager._instance.selectWjLv.text = "Lv."+MyWujiangsManager._instance.selectedWJ.level;
		int jienumber = 1;
		// An empty skillsp means stage 1; otherwise the stage is the integer after the first '='.
		if(MyWujiangsManager._instance.selectedWJ.skillsp==string.Empty){
			MyWujiangsManager._instance.selectWjjie.text=jienumber+"阶";
		}else{
		jienumber = int.Parse(MyWujiangsManager._instance.selectedWJ.skillsp.Split(new char[]{'='})[1]);
		MyWujiangsManager._instance.selectWjjie.text=jienumber+"阶";
		}
		if (MyWujiangsManager._instance.selectedWJ.zhenying != string.Empty && MyWujiangsManager._instance.selectedWJ.skillsp != string.Empty) {
			int jie=int.Parse (MyWujiangsManager._instance.selectedWJ.skillsp.Split (new char[]{'='}) [1]);
			// Stage 4 needs 0 fragments and other stages need stage × 50, so stage 2 shows
			// owned/100.
			int num=jie==4?0:(jie*50);
			MyWujiangsManager._instance.jinshengspnum.text = "碎片 " + SGManager._instance.GetSuipianById (wj.wujiangid.ToString ()).num+"/"+num;
			} else {
			MyWujiangsManager._instance.jinshengspnum.text = "碎片 " + SGManager._instance.GetSuipianById (wj.wujiangid.ToString ()).num+"/"+0;
		}
		// Stage 4 sets one button label and every other stage sets the other.
		if (jienumber == 4) {
			MyWujiangsManager._instance.jinshengorjiyilabel.text="回收记忆";
			} else {
			MyWujiangsManager._instance.jinshengorjiyilabel.text="晋升";
				}
		}
	}

}
