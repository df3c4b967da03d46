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
