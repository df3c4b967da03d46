/*
 * Shows a Wujiang's name tinted by its ur value. A click opens the info panel for it unless that
 * panel is already active.
 */
using UnityEngine;

public class MingpianwujiangPref : MonoBehaviour {

	public Wujiang wj;
	public UILabel wjname;

	void Start(){
		
	}

	void Update(){
		
	}

	public void Init(Wujiang wujiang){
		wj = wujiang;
		wjname.text = wj.name;
		SGManager.ChangeColor(wjname,wj.ur,false);
	}

	public void OnClick(){
        if (FriendsManager._instance.wujianginfoInter.activeInHierarchy){
            return;
        }
		FriendsManager._instance.wujianginfoInter.SetActive(true);
        WujiangInfoManager._instance.Init(wj);
	}

}
