/*
 * Fills an enemy detail panel from a ZhandouWujiang and rebuilds its buff and skill grids from
 * prefabs. The panel shows the name, HP values, stats, action bar, damage-taken percentage and
 * jianghun type. Next cycles through battle positions 1 to 10 via
 * ZhandouManager._instance.GetZDWJMByPoscode, wrapping from 10 to 1 and skipping empty positions.
 * Back hides the panel. The static _instance, set in Awake, lets EnemySkillPref rows write into
 * desc.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyInfoDescManager : MonoBehaviour
{
    public static EnemyInfoDescManager _instance;
    public ZhandouWujiang wj;
    public UILabel wujiangName;
    public UILabel hp;
    public UILabel desc;
    public UILabel strl;
    public UILabel defl;
    public UILabel spdl;
    public UILabel crtl;
    public UILabel crtdl;
    public UILabel hitl;
    public UILabel resistl;
    public UILabel at;
    public UILabel zhesun;

    public UILabel jhtype;

    public GameObject bufGrid;
    public GameObject bufPref;
    public GameObject skillGrid;
    public GameObject skillPref;

    /// <summary>
    /// Battle position of the unit on show; Next starts searching at the position after it.
    /// </summary>
    public int enemypos = 6;
	// Use this for initialization
    private void Awake()
    {
        _instance = this;
    }

	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateShow(ZhandouWujiang wujiang)
    {
        enemypos = wujiang.poscode;
        wj=wujiang;
        wujiangName.text=wj.name;
        // Shows current HP, current maximum and base HP, separated by slashes.
        hp.text=wj.hpnow+"/"+wj.hpmaxnow+"/"+wj.hp;

        strl.text = wj.GetStr() + "";
        defl.text = wj.GetDef() + "";
        spdl.text = wj.GetSpd() + "";
        hitl.text = wj.GetHit() + "%";
        resistl.text = wj.GetResist() + "%";
        crtl.text = wj.GetCrt() + "%";
        crtdl.text = wj.GetCrd() + "%";

        // atbar is scaled by 0.0001, so an atbar of 500000 shows as 50%.
        at.text = wj.atbar * 0.0001 + "%";
        // Integer percentage of base HP lost: hp 1000 with hpnow 250 shows 75%. An hp of zero
        // throws DivideByZeroException.
        zhesun.text =(wj.hp - wj.hpnow) * 100 / wj.hp + "%";
        jhtype.text = wj.jianghun;

        // Old rows are removed before new ones are added; Destroy takes effect at the end of the
        // frame.
        for (int i = bufGrid.transform.childCount-1; i >=0; i--)
        {
            Destroy(bufGrid.transform.GetChild(i).gameObject);
        }

        foreach (Buff b in wj.buffs)
        {
            GameObject go = NGUITools.AddChild(bufGrid, bufPref);
            go.GetComponent<EnemyBufPref>().UpdateShow(b);
        }
        bufGrid.GetComponent<UIGrid>().repositionNow = true;

        for (int i = skillGrid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(skillGrid.transform.GetChild(i).gameObject);
        }
        List<ZhandouSkill> zlist = new List<ZhandouSkill>();
        zlist.Add(wj.skill1);
        zlist.Add(wj.skill2);
        zlist.Add(wj.skill3);
        zlist.Add(wj.skillsp);

        foreach (ZhandouSkill zs in zlist)
        {
            // An empty skill name marks an unused slot and gets no row.
            if (zs.skillname == string.Empty)
                continue;
            GameObject go = NGUITools.AddChild(skillGrid, skillPref);
            go.GetComponent<EnemySkillPref>().UpdateShow(zs);
        }
        skillGrid.GetComponent<UIGrid>().repositionNow = true;

        // The panel opens on the first skill's description; clicking a skill row replaces it.
        desc.text = wj.skill1.desc;
    }

    public void Next()
    {
        enemypos ++;
        if (enemypos > 10)
            enemypos = 1;
        // If no position from 1 to 10 holds a unit, this loop never ends.
        while (ZhandouManager._instance.GetZDWJMByPoscode(enemypos) == null)
        {
            enemypos++;
            if (enemypos > 10)
                enemypos = 1;
        }
        UpdateShow(ZhandouManager._instance.GetZDWJMByPoscode(enemypos).zdwj);
    }

    public void Back()
    {
        ZhandouManager._instance.enemeyinfoDesc.SetActive(false);
    }
}
