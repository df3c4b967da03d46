/*
 * Fills a hero detail panel of UILabels from one Wujiang object and shows up to six equipment-slot
 * prefabs for it. Init stores the Wujiang in wj, then refreshes the text labels and then the slot
 * list. OpenWujiangliuyan reads wj later, so Init must run before it. Awake puts the instance in a
 * static field, where other scripts reach the most recently awoken panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class WujiangInfoManager : MonoBehaviour {

    public static WujiangInfoManager _instance;//当前脚本的实例

    public UILabel lv, lvmax;//显示武将信息---等级上限
    public UILabel wjqbname;//显示武将信息---武将名字
    public UILabel wjqbur;//显示武将信息---武将稀有度
    public UILabel strlevel, hplevel, deflevel, spdlevel, crtlevel;//显示武将信息---武将属性等级
    public UILabel str, hp, def, spd, crt, crtd, hit, resist;//显示武将信息---武将属性
    public UILabel skill1name, skill1level;//显示武将信息---武将第1技能
    public UILabel skill2name, skill2level;//显示武将信息---武将第2技能
    public UILabel skill3name, skill3level;//显示武将信息---武将第3技能
    public UILabel skillspname, skillsplevel;//显示武将信息---武将觉醒技能
    public UILabel zhenying, zhiye;//武将职业&&阵营
    public List<JianghunEquipPref> jheplist = new List<JianghunEquipPref>();
    public UILabel power;

    public Wujiang wj;//当前玩家正在查看的武将

    // Use this for initialization
    void Awake () {
        _instance = this;
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}

    public void Init(Wujiang wujiang)
    {
        wj = wujiang;
        UpdateShowWujiangQingbao(wj);
        UpdateShowWujiangJianghun(wj);
    }

    //武将留言板: opened as FriendsManager.OpenMapliuyan opens the map's; its messages come with the answer to wujiangliuyan
    public void OpenWujiangliuyan()
    {
        // The type is set before the request is sent with wj's id. wj is null until Init has run.
        FriendsManager._instance.liuyanType = "wujiang";
        SGGameManager._instance.SetAction2000("wujiangliuyan", wj.wujiangid.ToString());
    }

    //武将情报页&更新
    public void UpdateShowWujiangQingbao(Wujiang wj) {
        wjqbname.text = wj.name;
        string[] zhenyingarray = wj.zhenying.Split(',');
        // Splits on commas and joins one to three parts with spaces, so "a,b" shows as "a b". Four
        // or more parts leave the label empty.
        zhenying.text = zhenyingarray.Length == 1 ? zhenyingarray[0] : (zhenyingarray.Length == 2 ? (zhenyingarray[0] + " " + zhenyingarray[1]) : (zhenyingarray.Length == 3 ? (zhenyingarray[0] + " " + zhenyingarray[1] + " " + zhenyingarray[2]) : string.Empty));
        zhiye.text = wj.pro;
        wjqbur.text =  wj.ur;
        SGManager.ChangeColor(wjqbur, wj.ur, true);
        lv.text = wj.level.ToString();
        // The level cap grows five per star. For example, star 3 gives 3*5+10 = 25.
        lvmax.text =  (wj.star * 5 + 10).ToString();

        SGManager.ChangeSlevelColor(strlevel, SGManager._instance.GetSLevel(wj, "str", wj.str, wj.level, wj.star));
        SGManager.ChangeSlevelColor(hplevel, SGManager._instance.GetSLevel(wj, "hp", wj.hp, wj.level, wj.star));
        SGManager.ChangeSlevelColor(deflevel, SGManager._instance.GetSLevel(wj, "def", wj.def, wj.level, wj.star));
        SGManager.ChangeSlevelColor(spdlevel, SGManager._instance.GetSLevel(wj, "spd", wj.spd, wj.level, wj.star));
        SGManager.ChangeSlevelColor(crtlevel, SGManager._instance.GetSLevel(wj, "crt", wj.crt, wj.level, wj.star));

        // The bonus is appended only when it is positive, so str 120 with jhstr 15 shows "120+15",
        // and jhstr 0 shows "120".
        str.text = wj.str + (wj.jhstr > 0 ? "+" + wj.jhstr : string.Empty);
        hp.text = wj.hp + (wj.jhhp > 0 ? "+" + wj.jhhp : string.Empty);
        def.text = wj.def + (wj.jhdef > 0 ? "+" + wj.jhdef : string.Empty);
        // The speed bonus is scaled down by 10000 and rounded. For example, jhspd 34000 shows
        // "+3". A positive bonus under 5000 still shows "+0".
        spd.text = wj.spd + (wj.jhspd > 0 ? "+" + Mathf.RoundToInt(wj.jhspd / 10000f) : string.Empty);
        // The percent sign is always written. With a bonus, the text is two percentages, such as
        // "12%+3%".
        crt.text = wj.crt + (wj.jhcrt > 0 ? "%+" + Mathf.RoundToInt(wj.jhcrt / 10000f) + "%" : "%");
        crtd.text = wj.crtd + (wj.jhcrtd > 0 ? "%+" + Mathf.RoundToInt(wj.jhcrtd / 10000f) + "%" : "%");
        hit.text = wj.hit + (wj.jhhit > 0 ? "%+" + Mathf.RoundToInt(wj.jhhit / 10000f) + "%" : "%");
        resist.text = wj.resist + (wj.jhresist > 0 ? "%+" + Mathf.RoundToInt(wj.jhresist / 10000f) + "%" : "%");
        power.text = wj.zhandouli + string.Empty;
        // skill1 must hold a '=' separating name from level. Without one, index [1] throws and the
        // rest of the panel is not updated.
        skill1name.text = wj.skill1.Split('=')[0];
        skill1level.text = wj.skill1.Split('=')[1];

        // An empty skill2 clears both labels. Otherwise the skill is shown only once isJuexing
        // reaches 1, and before that the label shows the locked text.
        if (wj.skill2 != string.Empty) {
            if (wj.isJuexing >= 1) {
                skill2name.text = wj.skill2.Split('=')[0];
                skill2level.text = wj.skill2.Split('=')[1];
            }
            else {
                skill2name.text = "未解锁";
                skill2level.text = string.Empty;
            }
        }
        else {
            skill2name.text = string.Empty;
            skill2level.text = string.Empty;
        }

        // skill3 has no emptiness check, so it needs the same "name=level" shape as skill1.
        skill3name.text = wj.skill3.Split('=')[0];
        skill3level.text = wj.skill3.Split('=')[1];

        // Same pattern as skill2, but this skill needs isJuexing of at least 2.
        if (wj.skillsp != string.Empty) {
            if (wj.isJuexing >= 2) {
                skillspname.text = wj.skillsp.Split('=')[0];
                skillsplevel.text = wj.skillsp.Split('=')[1];
            }
            else {
                skillspname.text = "未解锁";
                skillsplevel.text = string.Empty;
            }
        }
        else {
            skillspname.text =  string.Empty;
            skillsplevel.text =string.Empty;
        }
        
    }

    //显示武将精魂装备
    public void UpdateShowWujiangJianghun(Wujiang wj,bool isback = false)
    {
        //更新展示武将精魂
        for (int i = 0; i < 6; i++)
        {
            // Both wj.jianghunlist and jheplist need at least six entries. A null slot hides its
            // prefab instead of showing stale data.
            if (wj.jianghunlist[i] != null)
            {
                jheplist[i].gameObject.SetActive(true);
                jheplist[i].UpdateShow(wj.jianghunlist[i],true);
            }
            else
            {
                jheplist[i].gameObject.SetActive(false);
            }
        }



    }



}
