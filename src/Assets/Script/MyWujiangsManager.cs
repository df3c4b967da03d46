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
    public string jianghunType = string.Empty;
    public UILabel jhqhlv2;
    public List<Jianghun> showlist = new List<Jianghun>();

    void Awake()
    {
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
        for (int j = 1; j < peiyanglist.Count; j++)
        {
            peiyanglist[j].SetActive(false);
        }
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

    public void UpdateJianghuns(List<Jianghun> list)
    {
    }

    public void EquipJianghun()
    {
    }

    public void XiexiaJianghun()
    {
    }

    public void QianghuaClick(Jianghun jh)
    {
    }

    public void QianghuaCancel(Jianghun jh)
    {
    }

    public void QianghuaAllCancel()
    {
    }

    public void HuishouClick(Jianghun jh)
    {
    }

    public void HuishouCancel(Jianghun jh)
    {
    }

    public void HuishouAllCancel()
    {
    }
}
