/*
 * Draws one Jianghun tile and reacts to clicks on it. UpdateShow hides the tile for null;
 * otherwise it shows level, type, slot numeral, star icons and a star-based tint. OnClick branches
 * on whether mywujiangs is open and, if it is, on MyWujiangsManager.jianghunType. The equip mode
 * opens the editable info panel and records selectedJH. The qianghua and huishou modes toggle
 * isSelect, report the change to MyWujiangsManager, then show the read-only panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class JianghunEquipPref : MonoBehaviour {

	public Jianghun jianghun;

	public UILabel pos;
	//强化等级
	public UILabel qianghua;
	//类型
	public UILabel jhtype;

	public List<UISprite> starlist = new List<UISprite>();

	public GameObject starpos;

	public GameObject selecticon;

	public Vector3 oldpos;//获取点击开始的位置

	bool isOld = false;

		void Start(){
			
		}
		
		void Update(){
			
		}

		public void UpdateShow(Jianghun jh,bool isequip=false){
			if (jh == null){
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);

			// A selected item always shows its mark, but an unselected one clears it only when
			// isequip is false, so with isequip the reused tile keeps whatever mark it had.
			if (jh.isSelect){
			selecticon.SetActive(true);
			}else if(!isequip){
			selecticon.SetActive(false);
			}

			jianghun = jh;
			qianghua.text = jianghun.level>0?"+"+jianghun.level:string.Empty;
			jhtype.text = jianghun.type;
			// Star value picks the tint: 1 grey, 2–3 blue, 4–5 purple, 6 red or orange depending
			// on IsSp. A value of 0 or above 6 leaves the previous tint and text colour.
			if (jh.star == 1){
            	SGManager.ChangeColor(jhtype,"N",false);
            	GetComponent<UISprite>().color = new Color(0.6f,0.6f,0.6f);
			}else if(jh.star<=3){
            	SGManager.ChangeColor(jhtype,"R",false);
            	GetComponent<UISprite>().color = new Color(0.01f,0.38f,1f);
			}else if(jh.star<=5){
            	SGManager.ChangeColor(jhtype,"SR",false);
            	GetComponent<UISprite>().color = new Color(0.8f,0,1);
			}else if(jh.star==6){
				if (jh.IsSp()){
					SGManager.ChangeColor(jhtype,"SP",false);
            		GetComponent<UISprite>().color = new Color(1,0,0);
				}else{
            		SGManager.ChangeColor(jhtype,"SSR",false);
            		GetComponent<UISprite>().color = new Color(1,0.56f,0);
				}

			}

			// Slots 1 to 6 map to numerals; any other slot leaves the previous text on a reused
			// tile.
			if (jh.pos==1){
				pos.text = "一";
			}if (jh.pos==2){
				pos.text = "二";
			}if (jh.pos==3){
				pos.text = "三";
			}if (jh.pos==4){
				pos.text = "四";
			}if (jh.pos==5){
				pos.text = "五";
			}if (jh.pos==6){
				pos.text = "六";
			}

			// Turns on the first star icons up to jianghun.star; e.g. star 4 with six icons shows
			// four and hides two.
			for (int i=0;i<starlist.Count;i++){
				if (i<jianghun.star){
					starlist[i].gameObject.SetActive(true);
				}else{
					starlist[i].gameObject.SetActive(false);
				}
			}

		}

		public void OnClick(){
			Debug.Log(jianghun.id);
			if (!SGManager._instance.mywujiangs.activeInHierarchy){
				SGManager._instance.jianghuninfodesc.SetActive(true);
				JianghunInfoManager._instance.UpdateShow(jianghun,true);
			}else{
			//武将页面
				//装备和卸下
				if (MyWujiangsManager._instance.jianghunType=="equip"){
					SGManager._instance.jianghuninfodesc.SetActive(true);
					JianghunInfoManager._instance.UpdateShow(jianghun);
					MyWujiangsManager._instance.selectedJH = jianghun;
				}else if(MyWujiangsManager._instance.jianghunType=="qianghua"){//选择强化
					if (!jianghun.isSelect){//设置为选中
						// The cap is read from the displayed jhqhlv2 label: once it reads "15",
						// new picks are refused with no change to selection or panel.
						if (MyWujiangsManager._instance.jhqhlv2.text=="15"){//选择材料满了
							return;
						}
						selecticon.SetActive(true);
						jianghun.isSelect = true;
						MyWujiangsManager._instance.QianghuaClick(jianghun);
					}else{//设置为不选中
						selecticon.SetActive(false);
						jianghun.isSelect = false;
						MyWujiangsManager._instance.QianghuaCancel(jianghun);
					}

					SGManager._instance.jianghuninfodesc.SetActive(true);
					JianghunInfoManager._instance.UpdateShow(jianghun,true);


				}else if(MyWujiangsManager._instance.jianghunType=="huishou"){//选择回收
					if (!jianghun.isSelect){//设置为选中
						selecticon.SetActive(true);
						jianghun.isSelect = true;
						MyWujiangsManager._instance.HuishouClick(jianghun);
					}else{//设置为不选中
						selecticon.SetActive(false);
						jianghun.isSelect = false;
						MyWujiangsManager._instance.HuishouCancel(jianghun);
					}

					SGManager._instance.jianghuninfodesc.SetActive(true);
					JianghunInfoManager._instance.UpdateShow(jianghun,true);
				}
			}
		}

		public void OnPress(bool b=false){
			if (!b){
			}
		}

}
