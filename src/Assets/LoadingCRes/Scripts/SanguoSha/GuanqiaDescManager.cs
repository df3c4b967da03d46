/*
 * Shows the detail panel for one stage before battle. UpdateShow takes a comma list and fills the
 * level and output labels. It then reads SGManager's zhandoutype, piannow and zhangjienow to set
 * titles, cost and daily-count labels for the three handled modes, and GetSTr turns the chapter
 * number into a numeral. For any other zhandoutype the titles keep their previous text. Chuzheng
 * and Back hand control back to SGManager: one calls ZhuxianChuzhan and the other hides
 * guanqiaDesc.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuanqiaDescManager : MonoBehaviour {

	public static GuanqiaDescManager _instance;

	public UILabel pianL;
	public UILabel zhangjiename;
	public UILabel zhangjieIndex;
	public List<UILabel> chanchus;
	public UILabel needlv;
	public UILabel needliangcao;
	public UILabel youshipro;
	public UILabel meiricishu;

	void Awake(){
		_instance = this;
	}

	void Start(){
		
	}

	void Update(){
		
	}

	/// <summary>
	/// Maps 1 to 10 onto single numerals; any other value, including 0 and 11, yields an empty
	/// string, so the chapter label would show only its prefix and suffix.
	/// </summary>
	public string GetSTr(int n){
		string str = string.Empty;
		if (n==1){
			str = "一";
		}else if(n==2){
			str = "二";
		}else if(n==3){
			str = "三";
		}else if(n==4){
			str = "四";
		}else if(n==5){
			str = "五";
		}else if(n==6){
			str = "六";
		}else if(n==7){
			str = "七";
		}else if(n==8){
			str = "八";
		}else if(n==9){
			str = "九";
		}else if(n==10){
			str = "十";
		}
		return str;
	}

//needlv,chanchu1,chanchu2...
	public void UpdateShow(string info){
		string[] strs = info.Split(',');
		// An empty first field, as in ",a,b", displays 0 instead of a blank.
		needlv.text = strs[0]==string.Empty?"0":strs[0];
		for (int i=0;i<chanchus.Count;i++){
			// Field i+1 feeds label i, and labels past the supplied fields are blanked; e.g.
			// "10,a" fills only the first label and clears the rest.
			if (i<strs.Length-1){
				chanchus[i].text = strs[i+1];
			}else{
				chanchus[i].text = string.Empty;
			}
		}
		if (SGManager._instance.zhandoutype=="zhuxian"){
			if (SGManager._instance.piannow==1){
				pianL.text = "黄巾篇";
			}else if(SGManager._instance.piannow==2){
				pianL.text = "董卓篇";
			}else if(SGManager._instance.piannow==3){
				pianL.text = "群雄篇";
			}else if(SGManager._instance.piannow==4){
				pianL.text = "荆州篇";
			}
			zhangjieIndex.text = "第"+GetSTr(SGManager._instance.zhangjienow)+"章";
			youshipro.text = string.Empty;
			needliangcao.text = "20";
			meiricishu.text = string.Empty;
		}else if(SGManager._instance.zhandoutype=="juexing"){
			pianL.text = "神兽祠";
			zhangjieIndex.text = "第"+GetSTr(SGManager._instance.zhangjienow)+"层";
			// In this mode the required level is derived instead of taken from info, overwriting
			// the value set above; e.g. floor 3 gives 3*5+10 = 25.
			needlv.text = SGManager._instance.zhangjienow*5+10+string.Empty;
			if (SGManager._instance.piannow==1){
				zhangjiename.text = "青龙祠";
			}else if(SGManager._instance.piannow==2){
				zhangjiename.text = "白虎祠";
			}else if(SGManager._instance.piannow==3){
				zhangjiename.text = "朱雀祠";
			}else if(SGManager._instance.piannow==4){
				zhangjiename.text = "玄武祠";
			}
			youshipro.text = string.Empty;
			needliangcao.text = "20";
			meiricishu.text = SGManager._instance.GetDaojuNumByName("觉醒每日")+string.Empty;
		}else if(SGManager._instance.zhandoutype=="jianghun"){
			pianL.text = "上古之地";
			zhangjieIndex.text = "第"+GetSTr(SGManager._instance.zhangjienow)+"层";
			needlv.text = SGManager._instance.zhangjienow*5+10+string.Empty;
			if (SGManager._instance.piannow==1){
				zhangjiename.text = "火神殿";
				youshipro.text = string.Empty;
			}else if(SGManager._instance.piannow==2){
				zhangjiename.text = "娲皇宫";
				youshipro.text = "策 弓";
			}else if(SGManager._instance.piannow==3){
				zhangjiename.text = "蚩尤城";
				youshipro.text = "剑 枪";
			}else if(SGManager._instance.piannow==4){
				zhangjiename.text = "盘古庙";
				youshipro.text = "骑";
			}
			needliangcao.text = "30";
			meiricishu.text = SGManager._instance.GetDaojuNumByName("将魂每日")+string.Empty;
		}
	}

	public void Chuzheng(){
		SGManager._instance.ZhuxianChuzhan();
	}

	public void Back(){
		SGManager._instance.guanqiaDesc.SetActive(false);
	}

}
