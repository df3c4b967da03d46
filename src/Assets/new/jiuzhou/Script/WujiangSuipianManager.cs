/*
 * Shows one fragment as a list entry: its name, a colour, and a "count/maximum" text, where the
 * maximum depends on ur. OnClick copies the stored fragment into MyWujiangsManager's selection.
 * Updateshow must run first, or suipian is null.
 */
using UnityEngine;

public class WujiangSuipianManager : MonoBehaviour {

    public Suipian suipian;

    public UILabel suipiannameL;
    public UILabel suipiannumL;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //显示碎片信息刷新
    public void Updateshow(Suipian sp) {
        suipian = sp;

        suipiannameL.text = sp.name;
        // An ur outside SSR, SR, R and N leaves maxnum at 0, so the text reads "num/0".
        int maxnum = 0;
        if (sp.ur == "SSR") {
            maxnum = 50;
            suipiannameL.color = new Color(1f, 0.56f, 0f);
        }
        else if (sp.ur == "SR") {
            maxnum = 40;
            suipiannameL.color = new Color(0.8f, 0f, 1f);
        }
        else if (sp.ur == "R") {
            maxnum = 30;
            suipiannameL.color = new Color(0f, 0.38f, 1f);
        }
        else if (sp.ur == "N") {
            maxnum = 25;
            suipiannameL.color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
        }
        // This runs after the chain for every ur, so any colour it assigns replaces the one set
        // above.
        SGManager.ChangeColor(suipiannameL, sp.ur, false);
        suipiannumL.text = suipian.num + "/" + maxnum;
    }

    //碎片被点击--切换下方信息
    public void OnClick() {
        //玩家选择碎片后同步选择图标
        MyWujiangsManager._instance.seletedSP = suipian;
        MyWujiangsManager._instance.selectedSPname.text = suipian.name + "碎片";
        // Shows neednum, not the ur-based maximum used in the list entry, so the two counts can
        // differ.
        MyWujiangsManager._instance.spnum.text = suipian.num + "/" + suipian.neednum;
    }

}
