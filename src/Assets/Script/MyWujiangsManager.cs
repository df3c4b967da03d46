/*
 * Drives the heroes screen: it holds the selected hero and soul, opens the training and soul
 * panels, and keeps two soul selections, one for upgrade material and one for recycling, whose
 * totals are shown as the player picks. The mode strings decide what the grids and labels show:
 * jianghunType goes to the grid loader in UpdateJianghuns and hides the level preview outside
 * upgrade mode. Actions go to the server through SGGameManager.SetAction2000. When an answer
 * changes the hero or soul records while this screen is active, SGGameManager's answer handler
 * calls Shuaxin.
 */
using System.Collections.Generic;
using UnityEngine;

// The heroes screen: the selected hero, its training panel, the shard view and the soul list.
public class MyWujiangsManager : MonoBehaviour
{
    public static MyWujiangsManager _instance;
    public Wujiang selectedWJ;
    public UILabel selectedWJname;
    public UILabel selectWjLv;
    public UILabel selectWjjie;
    public UILabel jinshengspnum;
    public UILabel jinshengorjiyilabel;
    public Suipian seletedSP;
    public UILabel selectedSPname;
    public UILabel spnum;
    public GameObject peiyang;
    public string peiyangType = string.Empty;
    public List<GameObject> peiyanglist = new List<GameObject>();
    public UILabel peiyangexp;
    public UILabel peiyanglv2;
    public UILabel peiyangneedgold;
    public Jianghun selectedJH;
    public string jianghunType = "equip";
    public UILabel jhqhlv2;
    public List<Jianghun> showlist = new List<Jianghun>();
    public GameObject jianghunInter;
    public GameObject jianghunGrid;
    public UILabel huishouget;
    public List<Jianghun> qianghualist = new List<Jianghun>();
    public List<Jianghun> huishoulist = new List<Jianghun>();

    void Awake()
    {
        // _instance is how SGGameManager reaches Shuaxin. The labels start at zero because no hero
        // or material is chosen yet.
        _instance = this;
        peiyangexp.text = "0/0";
        peiyangneedgold.text = "0";
    }

    void OnEnable()
    {
        SGManager._instance.UpdateShowMywujiangs(string.Empty);
    }

    public void OpenWujiangInfo()
    {
        SGManager._instance.wujianginfodesc.SetActive(true);
        WujiangInfoManager._instance.Init(selectedWJ);
    }

    // Training: "shengji" (level-up) or "shengxing" (star-up); the list shows the heroes that may be material.
    public void OpenPeiyang(string type)
    {
        peiyangType = type;
        peiyang.SetActive(true);
        // The loop starts at 1, so the first entry of peiyanglist keeps its state while the other
        // material slots are hidden for a fresh pick.
        for (int j = 1; j < peiyanglist.Count; j++)
        {
            peiyanglist[j].SetActive(false);
        }
        // The bar starts at 0 against the exp that GetExpByLevel gives for the hero's current
        // level and name, since no material has been added.
        peiyangexp.text = "0/" + SGManager._instance.GetExpByLevel(selectedWJ.level, selectedWJ.name);
        peiyanglv2.text = "Lv." + selectedWJ.level;
        peiyangneedgold.text = "0";
        SGManager._instance.JiazaiWujiangsStart(SGManager._instance.mywujiangsGrid, SGManager._instance.wujiangs, type);
    }

    public void PeiyangBack()
    {
        peiyang.SetActive(false);
        SGManager._instance.UpdateShowMywujiangs(SGManager._instance.currentur);
    }

    // After an answer that changed the player's heroes or souls: the selections follow the new records.
    public void Shuaxin()
    {
        SGManager sg = SGManager._instance;
        // The answer handler has rebuilt the hero and soul records, so the held references are
        // looked up again by id.
        selectedWJ = selectedWJ == null ? null : sg.GetWujiangById(selectedWJ.id);
        selectedJH = selectedJH == null ? null : sg.GetJianghunById(selectedJH.id);
        sg.UpdateShowMywujiangs(sg.currentur);
        if (jianghunInter.activeInHierarchy)
        {
            sg.JianghunZhengli();
        }
        if (sg.jianghuninfodesc.activeInHierarchy && selectedJH != null)
        {
            JianghunInfoManager._instance.UpdateShow(selectedJH);
        }
        if (sg.wujianginfodesc.activeInHierarchy)
        {
            WujiangInfoManager._instance.Init(selectedWJ);
        }
    }

    // The soul view: "equip" (equip and take off), "qianghua" (material for selectedJH) or "huishou" (recycle).
    public void OpenJianghun(string type)
    {
        jianghunType = type;
        // Both selections are emptied and their isSelect flags cleared, so picks made in a
        // previous mode don't carry into the new one.
        QianghuaAllCancel();
        HuishouAllCancel();
        jianghunInter.SetActive(true);
        SGManager._instance.JianghunZhengli();
    }

    public void UpdateJianghuns(List<Jianghun> list)
    {
        SGManager._instance.JiazaiJianghunStart(jianghunGrid, list, jianghunType);
    }

    public void EquipJianghun()
    {
        // The server gets the soul id, then the hero id, separated by a comma.
        SGGameManager._instance.SetAction2000("equipjianghun", selectedJH.id + "," + selectedWJ.id);
    }

    public void XiexiaJianghun()
    {
        SGGameManager._instance.SetAction2000("xiexiajianghun", selectedJH.id);
    }

    public void QianghuaClick(Jianghun jh)
    {
        qianghualist.Add(jh);
        UpdateQianghua();
    }

    public void QianghuaCancel(Jianghun jh)
    {
        // List.Remove drops only the first matching entry.
        qianghualist.Remove(jh);
        UpdateQianghua();
    }

    public void QianghuaAllCancel()
    {
        foreach (Jianghun jh in qianghualist)
        {
            jh.isSelect = false;
        }
        qianghualist.Clear();
        UpdateQianghua();
    }

    // The level selectedJH would reach with the chosen material, shown in the upgrade view only.
    void UpdateQianghua()
    {
        // Without a target soul there is nothing to preview, and the label keeps its previous
        // text.
        if (selectedJH == null)
        {
            return;
        }
        // Example: a target at exp 30 with material giving 20 and 50 passes 100 to WillLvupNum.
        int exp = selectedJH.exp;
        foreach (Jianghun jh in qianghualist)
        {
            exp += jh.GetQianghuaExp();
        }
        // Outside "qianghua" mode the label is cleared, even though the exp is still summed.
        jhqhlv2.text = jianghunType == "qianghua" ? selectedJH.WillLvupNum(exp).ToString() : string.Empty;
    }

    public void HuishouClick(Jianghun jh)
    {
        huishoulist.Add(jh);
        UpdateHuishou();
    }

    public void HuishouCancel(Jianghun jh)
    {
        huishoulist.Remove(jh);
        UpdateHuishou();
    }

    public void HuishouAllCancel()
    {
        foreach (Jianghun jh in huishoulist)
        {
            // The flags are cleared before Clear, because after Clear the selected souls can no
            // longer be reached from this list.
            jh.isSelect = false;
        }
        huishoulist.Clear();
        UpdateHuishou();
    }

    // What the chosen souls give back when recycled.
    void UpdateHuishou()
    {
        int money = 0, canhun = 0, jinhun = 0, yuanhun = 0;
        foreach (Jianghun jh in huishoulist)
        {
            money += jh.GetHSMoney();
            canhun += jh.GetHSCanhun();
            jinhun += jh.GetHSJinhun();
            yuanhun += jh.GetHSYuanhun();
        }
        // Example: two souls returning 100 and 50 gold show 金币x150. With no soul picked the label
        // is blank rather than a line of zeros.
        huishouget.text = huishoulist.Count == 0 ? string.Empty : "金币x" + money + " 残魂x" + canhun + " 金魂x" + jinhun + " 原魂x" + yuanhun;
    }
}
