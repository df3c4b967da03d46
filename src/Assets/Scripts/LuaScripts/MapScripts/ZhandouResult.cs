/*
 * Fills and closes the result screen shown after a map ends. ZhandouResultManager.UpdateShow,
 * called from ZhandouMapManager.CheckMapOver, sets the win or loss header and the rating text,
 * then rebuilds two grids: one ZhandouResultExpManager row per hero of the player's side and one
 * ZhandouResultItem cell for gold and for each entry of currentMap.items. Rarity colours pass
 * through SGManager.ChangeColor as the tier strings "N", "R", "SR", "SSR" or "SP". Fanhui closes
 * the screen and refreshes whichever game panel is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// One hero row on the result screen showing level, awakening mark, rarity-coloured name, stars and
/// experience.
/// </summary>
public class ZhandouResultExpManager : MonoBehaviour
{
    public UILabel lv;
    public UILabel jx;
    public UILabel wujiangname;
    public Wujiang wj;
    public UILabel exp;
    public UILabel addexp;
    public UISprite selecticon;
    public List<UISprite> star = new List<UISprite>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void UpdateShow(Wujiang wujiang,int adexp)
    {
      
        wj = wujiang;
        lv.text = wujiang.level + "";
        // jx is hidden by zero alpha, not deactivated, when isJuexing is not positive.
        if (wujiang.isJuexing > 0)
        {
            jx.color = new Color(1, 1, 1, 1);
            jx.text = "觉";
        }
        else
        {
            jx.color = new Color(1, 1, 1, 0);
        }
        wujiangname.text = wujiang.name;
        // The name gets a tier colour here and is then passed to ChangeColor with the same tier;
        // any other ur leaves the label's previous colour.
        if (wujiang.ur == "SSR")
        {
            wujiangname.color = new Color(1f, 0.56f, 0f);
            SGManager.ChangeColor(wujiangname, wj.ur, false);
        }
        else if (wujiang.ur == "SR")
        {
            wujiangname.color = new Color(0.8f, 0f, 1f);
            SGManager.ChangeColor(wujiangname, wj.ur, false);
        }
        else if (wujiang.ur == "R")
        {
            wujiangname.color = new Color(0f, 0.38f, 1f);
            SGManager.ChangeColor(wujiangname, wj.ur, false);
        }
        else if (wujiang.ur == "N")
        {
            wujiangname.color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
            SGManager.ChangeColor(wujiangname, wj.ur, false);
        }
        // The first wujiang.star sprites are lit: star 3 on five sprites gives three "气黄改" and two
        // "气灰改".
        for (int i = 0; i < star.Count; i++)
        {
            if (i < wujiang.star)
            {
                star[i].spriteName = "气黄改";
            }
            else
            {
                star[i].spriteName = "气灰改";
            }
        }
        exp.text = wujiang.exp + "/" + SGManager._instance.GetExpByLevel(wj.level,wj.name);
        // From level 40 up the experience ratio is replaced by "-/-".
        if (wujiang.level >= 40)
        {
            exp.text = "-/-";
        }

        addexp.text ="EXP+"+ adexp;
    }
}


/// <summary>
/// One reward cell; jh is set only for Jianghun rewards and decides whether a click opens their
/// detail.
/// </summary>
public class ZhandouResultItem : MonoBehaviour
{
    public UILabel itemname;
    public UILabel num;
    public Jianghun jh;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 展示其他战斗奖励
    /// </summary>
    /// <param name="numstr"></param>
    /// <param name="n"></param>
    public void UpdateShow(string numstr, string n)
    {
        itemname.text = n;
        num.text = numstr;
    }
    /// <summary>
    /// 展示金币，魂魄的奖励
    /// </summary>
    /// <param name="n"></param>
    /// <param name="_num"></param>
    /// <param name="j"></param>
    public void UpdateShow(string n, int _num,Jianghun j)
    {
        jh = j;
        itemname.text = n;
        // A count of 1 is hidden, so a single reward shows only its name.
        if(_num==1)
        {
            num.text = "";
        }
        else
        {
            num.text = _num + "";
        }
        if (j != null)
        {
            // Star tiers map to colours: 6 to SP or SSR depending on IsSp, 4–5 to SR, 2–3 to R, 1
            // to N; other star values leave the colour unchanged.
            if (jh.star == 6)
            {
                if(jh.IsSp())
                {
                    SGManager.ChangeColor(itemname, "SP", false);
                }
                else
                {
                    SGManager.ChangeColor(itemname, "SSR", false);
                }              
            }
            else if (jh.star == 5 || jh.star == 4)
            {
                SGManager.ChangeColor(itemname, "SR", false);
            }
            else if (jh.star == 2 || jh.star == 3)
            {
                SGManager.ChangeColor(itemname, "R", false);
            }
            else if (jh.star == 1)
            {
                SGManager.ChangeColor(itemname, "N", false);
            }
        }
        else
        {
            // Without a Jianghun the tier comes from the name; the two if-chains are checked
            // separately, and a name in neither keeps its current colour.
            if (n == "高级龙鳞" || n == "高级龟壳" || n == "高级虎爪" || n == "高级凤羽")
            {
                SGManager.ChangeColor(itemname, "SR", false);
            }
            else if (n == "中级龙鳞" || n == "中级龟壳" || n == "中级虎爪" || n == "中级凤羽")
            {
                SGManager.ChangeColor(itemname, "R", false);
            }
            else if (n == "低级龙鳞" || n == "低级龟壳" || n == "低级虎爪" || n == "低级凤羽")
            {
                SGManager.ChangeColor(itemname, "N", false);
            }
            if (n == "青龙之心" || n == "白虎之心" || n == "朱雀之心" || n == "玄武之心" || n == "青龙之魂" || n == "白虎之魂" || n == "朱雀之魂" || n == "玄武之魂" || n == "金魂")
            {
                SGManager.ChangeColor(itemname, "SSR", false);
            }
            else if (n == "驻地卷")
            {
                SGManager.ChangeColor(itemname, "R", false);
            }
            else if (n == "兵符")
            {
                SGManager.ChangeColor(itemname, "N", false);
            }
            else if (n == "粮草" || n == "将印" || n == "点将卷" || n == "残魂")
            {
                SGManager.ChangeColor(itemname, "SR", false);
            }
            else if (n == "原魂")
            {
                SGManager.ChangeColor(itemname, "SP", false);
            }
        }

    }
    public void OnClick()
    {
        // Only Jianghun cells open the info panel.
        if (jh != null)
        {
            SGManager._instance.jianghuninfodesc.SetActive(true);
            JianghunInfoManager._instance.UpdateShow(jh, true);
        }
    }

}
public class ZhandouResultManager : MonoBehaviour
{
    public static ZhandouResultManager _instance;

    public UILabel vicordef;

    public GameObject wjgrid;
    public GameObject wjpref;

    public GameObject itemgrid;
    public GameObject itempref;

    public GameObject def;

    public UILabel pingjia;
    public UILabel pingjiajc;
    public UILabel pingjiasp;
    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 更新胜利失败结果
    /// </summary>
    /// <param name="isvic"></param>
    public void UpdateShow(bool isvic = true)
    {
        if (isvic)
        {
            vicordef.text = "胜利";
            def.SetActive(false);
        }
        else
        {
            vicordef.text = "失败";
            def.SetActive(true);
        }

        pingjia.text = SGManager._instance.zhandoupingjia;
       
        SGManager.ChangeSlevelColor(pingjia,pingjia.text);
        // Grade bonus: C 10%, B 15%, A 20%, S 25%; D shows no bonus line and any other grade shows
        // the 10% default.
        string add = "10%";
        if (pingjia.text == "C")
        {
           add = "10%";
        }
        else if (pingjia.text == "B")
        {
            add = "15%";
        }
        else if (pingjia.text == "A")
        {
            add = "20%";
        }
        else if (pingjia.text == "S")
        {
            add = "25%";
        }
        if(pingjia.text=="D")
        {
            pingjiajc.text = "";
        }
        else
        {
            pingjiajc.text = "经验和金币及将魂额外增加" + add;
        }


        pingjiasp.text = "";
        for (int i = wjgrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(wjgrid.transform.GetChild(i).gameObject);
        }
        for (int i = itemgrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(itemgrid.transform.GetChild(i).gameObject);
        }
        foreach (ZhandouWujiang z in SGManager._instance.currentMap.zhujues)
        {
            // When a battle manager exists, heroes of another teamcode are skipped; otherwise
            // every hero in zhujues gets a row, each with the same currentMap.exp.
            if(ZhandouManager._instance!=null)
            {
                if (ZhandouManager._instance.teamcode != z.teamcode)
                {
                    continue;
                }
            }
            
            Wujiang w = SGManager._instance.GetWujiangById(z.id);
            GameObject cell = NGUITools.AddChild(wjgrid, wjpref);
            cell.GetComponent<ZhandouResultExpManager>().UpdateShow(w,SGManager._instance.currentMap.exp);
        }
        wjgrid.GetComponent<UIGrid>().repositionNow = true;

        // Gold gets a cell only when positive; through the overload a gold of exactly 1 shows no
        // count.
        if (SGManager._instance.currentMap.gold > 0)
        {
            GameObject gcell = NGUITools.AddChild(itemgrid, itempref);
            gcell.GetComponent<ZhandouResultItem>().UpdateShow("金币", SGManager._instance.currentMap.gold,null);
        }

        foreach (string s in SGManager._instance.currentMap.items)
        {
            // Each item string is "name,count,kind" with an optional fourth field; "A,3,other"
            // shows A with count 3 and no Jianghun, while kind "jianghun" builds a Jianghun from
            // the fourth field. At least three fields are needed, and int.Parse throws if the
            // count is not a whole number.
            string[] s1 = s.Split(new char[] { ',' });
            GameObject icell = NGUITools.AddChild(itemgrid, itempref);
            icell.GetComponent<ZhandouResultItem>().UpdateShow(s1[0], int.Parse(s1[1]),s1[2]=="jianghun"?new Jianghun(s1[3]):null);
        }

        itemgrid.GetComponent<UIGrid>().repositionNow = true;
    }
    public void Fanhui()
    {
        SGManager._instance.zhandouresult.SetActive(false);
        SGManager._instance.sggame.SetActive(true);
        SGManager._instance.guanqiaDesc.SetActive(false);
        // The zhudi panel is refreshed only when it is open and userzhudi.AllOver is true.
        if(SGGameManager._instance.gongdazhudi.activeInHierarchy && SGManager._instance.userzhudi.AllOver())
        {
            SGGameManager._instance.UpdateGongdazhudi();
        }
        // From the team panel, currenTeam is cleared and control returns to team selection,
        // skipping the refreshes below.
        if(SGGameManager._instance.team.activeInHierarchy)
        {
            SGManager._instance.currenTeam = null;
            TeamManager._instance.ChooseWjBackMain();
            return;
        }
        else if(SGGameManager._instance.zhuxian.activeInHierarchy)
        {
            SGGameManager._instance.UpdateZhangjie();
        }
        if (SGGameManager._instance.jianghun.activeInHierarchy)
        {
            // piannow 1–4 picks which refresh runs, and the juexing branch below works the same
            // way; any other value refreshes nothing.
            if(SGManager._instance.piannow==1)
            {
                SGGameManager._instance.Zhurong();
            }
            else if (SGManager._instance.piannow == 2)
            {
                SGGameManager._instance.Nvwa();
            }
            else if (SGManager._instance.piannow == 3)
            {
                SGGameManager._instance.Chiyou();
            }
            else if (SGManager._instance.piannow == 4)
            {
                SGGameManager._instance.Pangu();
            }
        }
        if (SGGameManager._instance.juexing.activeInHierarchy)
        {
            if (SGManager._instance.piannow == 1)
            {
                SGGameManager._instance.Qinglong();
            }
            else if (SGManager._instance.piannow == 2)
            {
                SGGameManager._instance.Baihu();
            }
            else if (SGManager._instance.piannow == 3)
            {
                SGGameManager._instance.Zhuque();
            }
            else if (SGManager._instance.piannow == 4)
            {
                SGGameManager._instance.Xuanwu();
            }
        }
    }

}
