/*
 * Fills the detail popup for one Jianghun, and Update closes it on any left mouse release.
 * UpdateShow shows or hides the two action buttons and fills slot, stars, main and sub stats,
 * SGManager's set texts and the effect text. It also labels the buttons from equipid and level.
 * EquipOrXiexia later reads btn2t's text back to choose MyWujiangsManager's equip or remove call.
 */
using UnityEngine;
using System.Collections.Generic;

public class JianghunInfoManager : MonoBehaviour {

	public static JianghunInfoManager _instance;

	public Jianghun jianghun;

	public UILabel pos;

	public UILabel jhtypeandlevel;

	public List<UISprite> starlist = new List<UISprite>();

	public UILabel mpro;

	public UILabel mpron;

	public List<UILabel> pros = new List<UILabel>();

	public List<UILabel> prons = new List<UILabel>();

	public UILabel erjiantao;

	public UILabel sijiantao;

	public UILabel btn1t;

	public UILabel btn2t;

	public GameObject b1;

	public GameObject b2;

	public UILabel tx;

	public UILabel txdesc;

	public int index = 0;

		void Awake(){
			_instance = this;
		}

		void Start(){
			
		}
		
		void Update(){
		// Checked every frame while the popup is active, so any left-button release anywhere hides
		// jianghuninfodesc.
		if (Input.GetMouseButtonUp(0)){
			SGManager._instance.jianghuninfodesc.SetActive(false);
		}
		}

		public void UpdateShow(Jianghun jh,bool onlyread=false){
			if (onlyread){
				b1.SetActive(false);
				b2.SetActive(false);
			}else{
				b1.SetActive(true);
				b2.SetActive(true);
			}
			jianghun = jh;
			jhtypeandlevel.text = jianghun.type+(jianghun.level>0?"+"+jianghun.level:string.Empty);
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
			for (int i=0;i<starlist.Count;i++){
				if (i<jianghun.star){
					starlist[i].gameObject.SetActive(true);
				}else{
					starlist[i].gameObject.SetActive(false);
				}
			}

			mpro.text = jianghun.mpro;
			mpron.text = jianghun.GetPro("m");
			// index packs the present sub stats into the top rows. E.g. if only pro2n and pro4n
			// are positive, pro2 lands in row 0 and pro4 in row 1, and the loop below blanks rows
			// from 2 on. pros and prons need as many entries as there are positive stats.
			index = 0;
			if (jianghun.pro1n>0){
				pros[index].text = jianghun.pro1;
				prons[index].text = jianghun.GetPro("1");
				index++;
			}
			if (jianghun.pro2n>0){
				pros[index].text = jianghun.pro2;
				prons[index].text = jianghun.GetPro("2");
				index++;
			}
			if (jianghun.pro3n>0){
				pros[index].text = jianghun.pro3;
				prons[index].text = jianghun.GetPro("3");
				index++;
			}
			if (jianghun.pro4n>0){
				pros[index].text = jianghun.pro4;
				prons[index].text = jianghun.GetPro("4");
				index++;
			}
			for (int i=index;i<pros.Count;i++){
				pros[i].text = string.Empty;
				prons[i].text = string.Empty;
			}

			erjiantao.text = SGManager._instance.Get2jiantao(jianghun.type);
			sijiantao.text = SGManager._instance.Get4jiantao(jianghun.type);

			if (jianghun.equipid !=string.Empty){
				btn2t.text = "卸下";
			}else{
				btn2t.text = "装备";
			}

			// Levels below 15 give btn1 one caption, and 15 or more switch it to the other.
			if (jianghun.level<15){
				btn1t.text = "强化";
			}else{
				btn1t.text = "分享";
			}

			//特效
			if (jianghun.tx!=string.Empty){
				// tx is an underscore list whose second and third parts are shown, so it needs at
				// least three parts; "a_b_c" shows b and c.
				string[] strs = jianghun.tx.Split('_');
				tx.text = "特效  "+strs[1];
				txdesc.text = strs[2];
			}else{
				tx.text = string.Empty;
				txdesc.text = string.Empty;
			}
            
			if (jh.star == 1){
            	SGManager.ChangeColor(jhtypeandlevel,"N",false);
			}else if(jh.star<=3){
            	SGManager.ChangeColor(jhtypeandlevel,"R",false);
			}else if(jh.star<=5){
            	SGManager.ChangeColor(jhtypeandlevel,"SR",false);
			}else if(jh.star==6){
				if (jh.IsSp()){
					SGManager.ChangeColor(jhtypeandlevel,"SP",false);
				}else{
            		SGManager.ChangeColor(jhtypeandlevel,"SSR",false);
				}
			}
			
		}

		public void EquipOrXiexia(){
			if (btn2t.text=="装备"){
				MyWujiangsManager._instance.EquipJianghun();
			}else{
				MyWujiangsManager._instance.XiexiaJianghun();
			}
		}

}
