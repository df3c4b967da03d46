/*
 * Fills one shop row from a Task. It colors the name by rarity, splits the task's dot-separated
 * status into cost labels, and adds a purchase-limit line or a countdown line. On click it opens
 * the shared shop popup for the same Task, which SGShopItemWindow.UpdateShow then fills; a click
 * is ignored while that popup is already open.
 */
using System;
using UnityEngine;

public class SGShopItem : MonoBehaviour {

    public Task task;
    public UILabel itemname;
    public UILabel tebiedesc;
    public UILabel needzy;
    public UILabel zynum;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void UpdateShow(Task t)
    {
        task = t;
        itemname.text = task.name;
        // A matching Suipian colors the name by its ur value first; the fixed-name checks below
        // can then override that color.
        Suipian su = SGManager._instance.GetSuipianByName(task.name);
        if (su!=null)
        {
            SGManager.ChangeColor(itemname, su.ur, false);
        }
        if (task.name == "粮草x120" ||task.name == "将印"|| task.name == "将印x10" || task.name == "金币120万" || task.name == "残魂x50" || task.name=="百炼校尉碎片"|| task.name == "4星精英校尉" || task.name == "5星将魂")
        {
            SGManager.ChangeColor(itemname, "SR", false);
        }
        else if (task.name == "兵符" || task.name == "兵符x10" || task.name == "校尉")
        {
            SGManager.ChangeColor(itemname, "N", false);
        }
        else if (task.name == "精英校尉" || task.name == "兵符x10" || task.name == "金币11万" || task.name == "校尉")
        {
            SGManager.ChangeColor(itemname, "R", false);
        }
        else if (task.name == "金魂x50" || task.name == "金魂x10" || task.name == "关羽碎片" || task.name == "5星精英校尉" || task.name == "百炼校尉" || task.name == "6星将魂")
        {
            SGManager.ChangeColor(itemname, "SSR", false);
        }
        else if (task.name == "原魂x50" || task.name == "稀有将魂")
        {
            SGManager.ChangeColor(itemname, "SP", false);
        }
       
        
        // status is dot-separated and needs at least two fields: field 0 goes to needzy, field 1
        // to zynum, and any further fields drive the limit text below.
        string[] aa = task.status.Split('.');
        needzy.text = aa[0];
        zynum.text = aa[1];

        if (task.name == "粮草x120")
        {
            // Price rises with purchases: tasknum 0 costs 40, then 60, 100 and 150, and 200 from
            // the fifth purchase on.
            zynum.text = GetNeedBaoshi(t.tasknum) + string.Empty;
        }

        if (task.name == "粮仓扩建")
        {
            // Cost grows linearly with purchases: tasknum 2 gives (2+1)*150 = 450.
            zynum.text = ((t.tasknum+1)*150) + string.Empty;
        }

        // Limit text appears only when tasknummax is positive; otherwise the description is
        // cleared.
        if (t.tasknummax > 0)
        {
            // With three fields, field 2 is a period word: 日, 周 and 月 get a 本 prefix, while an
            // empty field and 年 show the bare count, and any other word leaves tebiedesc
            // unchanged.
            if (aa.Length == 3)
            {

                if (aa[2] == string.Empty)
                {
                    tebiedesc.text = "限购(" + t.tasknum + "/" + t.tasknummax + ")";
                }
                else if (aa[2] == "日")
                {
                    tebiedesc.text = "本" + aa[2] + "限购(" + t.tasknum + "/" + t.tasknummax + ")";
                }
                else if (aa[2] == "月")
                {
                    tebiedesc.text = "本" + aa[2] + "限购(" + t.tasknum + "/" + t.tasknummax + ")";
                }
                else if (aa[2] == "周")
                {
                    tebiedesc.text = "本" + aa[2] + "限购(" + t.tasknum + "/" + t.tasknummax + ")";
                }
                else if (aa[2] == "年")
                {
                    tebiedesc.text = "限购(" + t.tasknum + "/" + t.tasknummax + ")";
                }
            }
            else if (aa.Length == 7)
            {

                // With seven fields, fields 2 to 5 are year, month, day and hour, and field 6 adds
                // hours, so hour 10 plus 48 ends two days later at 10:00; the label shows days,
                // hours and minutes left from SGManager.GetNowTime.
                DateTime dt = new DateTime(int.Parse(aa[2]), int.Parse(aa[3]), int.Parse(aa[4]), int.Parse(aa[5]), 0, 0).AddHours(int.Parse(aa[6]));
                TimeSpan tp = dt - SGManager.GetNowTime();
                tebiedesc.text = "余" + tp.Days + "天" + tp.Hours + "时" + tp.Minutes + "分";
            }
        }
        else
        {
            tebiedesc.text = string.Empty;
        }
    }

    /// <summary>
    /// Same table as SGShopItemWindow.GetNeedBaoshi; any n above 3, or below 0, yields 200.
    /// </summary>
    public int GetNeedBaoshi(int n)
    {
        if (n == 0)
        {
            return 40;
        }
        else if (n == 1)
        {
            return 60;
        }
        else if (n == 2)
        {
            return 100;
        }
        else if(n == 3)
        {
            return 150;
        }
        else
        {
            return 200;
        }
    }

    public void OnClick()
    {
        // The popup opens only when it is closed, so clicking another row cannot replace the task
        // of an open popup.
        if (SGGameManager._instance.shopWindow.activeInHierarchy)
        {
            return;
        }
        SGGameManager._instance.shopWindow.SetActive(true);
        SGShopItemWindow._instance.UpdateShow( task);
    }

}
