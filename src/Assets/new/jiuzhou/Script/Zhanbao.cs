using UnityEngine;

public class ZhanbaoPref : MonoBehaviour {
    
    public Zhanbao zb;

    //攻击方名字，攻击等级，是否成功，时间，随机种子
    public UILabel jingongname;//攻击方名字
    public UILabel isvic;//成功 or 失败
    public UILabel time;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void UpdateShow(Zhanbao zhanbao) {
        zb = zhanbao;
        jingongname.text = zb.jingongname+" Lv." + zb.lv;
        // Only isvic == 1 counts as success; any other value shows 失败 in red.
        isvic.text = zb.isvic == 1 ? "成功" : "失败";
        if (zb.isvic == 1) {
            isvic.color = Color.green;
        }
        else {
            isvic.color = Color.red;
        }
        time.text = zb.GetTimeInfo();
    }

    //按钮被点击进行回放
    public void Huifang() {
        // Replays from the stored init and action strings.
        SGManager._instance.OpenPvpZhandou(zb.initstr, zb.actionstr, true);
    }

}
