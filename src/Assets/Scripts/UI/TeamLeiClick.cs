/*
 * Reads the clicked location name and records it as currentlei. It then sets SGManager's
 * zhandoutype and piannow for that location and shows that many level entries via ShowCengs.
 */
using UnityEngine;

public class TeamLeiClick : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		string cl = transform.GetChild (0).GetComponent<UILabel> ().text;
		TeamManager._instance.currentlei = cl;
		// The four 祠 names use juexing with a progress index from userziyuan, and the other four
		// use jianghun with the count of a named item. piannow runs 1 to 4 within each group, and
		// an unknown name changes only currentlei.
		if(cl == "青龙祠"){
			SGManager._instance.zhandoutype = "juexing";
			SGManager._instance.piannow = 1;
			ShowCengs (SGManager._instance.userziyuan.qinglongIndex);
		}else if(cl == "白虎祠"){
			SGManager._instance.zhandoutype = "juexing";
			SGManager._instance.piannow = 2;
			ShowCengs (SGManager._instance.userziyuan.baihuIndex);
		}else if(cl == "朱雀祠"){
			SGManager._instance.zhandoutype = "juexing";
			SGManager._instance.piannow = 3;
			ShowCengs (SGManager._instance.userziyuan.zhuqueIndex);
		}else if(cl == "玄武祠"){
			SGManager._instance.zhandoutype = "juexing";
			SGManager._instance.piannow = 4;
			ShowCengs (SGManager._instance.userziyuan.xuanwuIndex);
		}else if(cl == "火神殿"){
			SGManager._instance.zhandoutype = "jianghun";
			SGManager._instance.piannow = 1;
			ShowCengs (SGManager._instance.GetDaojuNumByName("祝融"));
		}else if(cl == "娲皇宫"){
			SGManager._instance.zhandoutype = "jianghun";
			SGManager._instance.piannow = 2;
			ShowCengs (SGManager._instance.GetDaojuNumByName("女娲"));
		}else if(cl == "蚩尤城"){
			SGManager._instance.zhandoutype = "jianghun";
			SGManager._instance.piannow = 3;
			ShowCengs (SGManager._instance.GetDaojuNumByName("蚩尤"));
		}else if(cl == "盘古庙"){
			SGManager._instance.zhandoutype = "jianghun";
			SGManager._instance.piannow = 4;
			ShowCengs (SGManager._instance.GetDaojuNumByName("盘古"));
		}
	}

	public void ShowCengs(int ceng){
		for(int i = 0;i<TeamManager._instance.cengs.Count;i++){
			// Entries 0 through ceng inclusive are shown: ceng 2 shows three entries, and a
			// negative value hides all of them.
			if (i <= ceng) {
				TeamManager._instance.cengs [i].SetActive (true);
			} else {
				TeamManager._instance.cengs [i].SetActive (false);
			}
		}
	}
}
