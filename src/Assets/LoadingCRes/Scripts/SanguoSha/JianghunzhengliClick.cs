/*
 * Filters or sorts the Jianghun list by the text of the clicked button's first child. It first
 * clears any pending qianghua or huishou selection and stores the text in jianghunzhenglitype. It
 * then shows the unequipped items of one slot or one type, or sorts the whole list by a stat name.
 */
using UnityEngine;

public class JianghunzhengliClick : MonoBehaviour  {

	void Start(){
		
	}

	void Update(){
		
	}

	public void OnClick(){
		//回复之前的状态
		if (MyWujiangsManager._instance.jianghunType=="qianghua"){
			MyWujiangsManager._instance.QianghuaAllCancel();
		}else if(MyWujiangsManager._instance.jianghunType=="huishou"){
			MyWujiangsManager._instance.HuishouAllCancel();
		}

		string s = transform.GetChild(0).GetComponent<UILabel>().text;
		SGManager._instance.jianghunzhenglitype = s;
		int i = 0;
		// A numeral becomes a slot number, e.g. 三 gives 3; other text leaves i at 0, which only
		// the slot branch reads.
		if (s=="一"){
		i = 1;
		}if (s=="二"){
		i = 2;
		}if (s=="三"){
		i = 3;
		}if (s=="四"){
		i = 4;
		}if (s=="五"){
		i = 5;
		}if (s=="六"){
		i = 6;
		}
		if (s=="一"||s=="二"||s=="三"||
			s=="四"||s=="五"||s=="六"){
			MyWujiangsManager._instance.showlist.Clear();
			foreach (Jianghun jh in SGManager._instance.jianghuns){
				if (jh.pos == i&&jh.equipid == string.Empty){
					MyWujiangsManager._instance.showlist.Add(jh);
				}
			}
			SGManager._instance.JianghunListSort(MyWujiangsManager._instance.showlist);
			MyWujiangsManager._instance.UpdateJianghuns(MyWujiangsManager._instance.showlist);
		}else if(s=="攻击"||s=="攻击加成"||s=="防御"||s=="防御加成"||s=="兵力"||s=="兵力加成"||
				 s=="暴击"||s=="暴击伤害"||s=="谋略命中"||s=="谋略抵抗"||s=="速度"){
			// Sorts SGManager.jianghuns in place and shows it unfiltered, so equipped items appear
			// too and showlist is left as it was.
			SGManager._instance.JianghunListSortBycon(SGManager._instance.jianghuns,s);
			MyWujiangsManager._instance.UpdateJianghuns(SGManager._instance.jianghuns);
		}else{

			MyWujiangsManager._instance.showlist.Clear();
			foreach (Jianghun jh in SGManager._instance.jianghuns){
				if (jh.type == s&&jh.equipid == string.Empty ){
					MyWujiangsManager._instance.showlist.Add(jh);
				}
			}
			SGManager._instance.JianghunListSort(MyWujiangsManager._instance.showlist);
			MyWujiangsManager._instance.UpdateJianghuns(MyWujiangsManager._instance.showlist);
		}
	}



}
