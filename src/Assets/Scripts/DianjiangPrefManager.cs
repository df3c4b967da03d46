/*
 * Shows one selectable fragment entry, with its name, rarity colour and bonus text parsed from a
 * comma-separated string. Faguang tints the sprite gold for a moment and clears the highlight on
 * every other unselected entry in SGGameManager._instance.dianjianglist, so only one glows at a
 * time. Stop marks the entry as chosen and keeps it gold. It then either passes the bonus amount
 * to DianjiangMore or sets wTimer to 1.
 */
using UnityEngine;

public class DianjiangPrefManager : MonoBehaviour
{
    public UILabel suipianname;//碎片名称
    public UILabel bunos;//补偿
    public string spname;
    public string spur;
    public string bu;//补偿信息  ； A 加时间给行动力，B 扣时间给金币， 数值对应增加 扣除的 时间  
    public bool isfaguang;//当前发光
    public bool isup;//是否是up属性碎片
    /// <summary>
    /// Seconds the gold highlight has been showing; Update resets the colour once this passes 0.2.
    /// </summary>
    public float cTimer = 0;

    public bool isSelect;//是否已经被选中
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isfaguang)
        {
            GetComponent<UISprite>().color = new Color(1, 0.8f, 0, 1);
            // The highlight runs on frame time and lasts just over 0.2 seconds, after which the
            // sprite turns white and the flag drops.
            cTimer += Time.deltaTime;
            if (cTimer > 0.2f)
            {
                cTimer = 0;
                GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                isfaguang = false;
            }
        }
    }

    public void UpdateShow(string info)
    {

        isSelect = false;
        GetComponent<UISprite>().color = new Color(1, 1, 1, 1);

        // info is "name,rarity" or "name,rarity,bonus"; with fewer than two fields, ss[1] throws.
        string[] ss=info.Split(',');
        spname = ss[0];
        spur = ss[1];
        if (ss.Length > 2)
            bu = ss[2];
        else
            bu = string.Empty;
        suipianname.text = spname;

        bunos.text = bu;
        SGManager.ChangeColor(suipianname, spur, false);
    }

    public void Faguang()
    {
        isfaguang = true;
        foreach (DianjiangPrefManager dp in SGGameManager._instance.dianjianglist)
        {
            if (dp != this)
            {
                if (!dp.isSelect)
                {
                    dp.BuFaguang();
                }
            }
        }

    }

    public void BuFaguang()
    {
        if (isfaguang)
        {
            isfaguang = false;
            cTimer = 0;
            
        }
        GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
    }

    public void Stop()
    {
        // A second Stop on a chosen entry only sets wTimer, so the bonus is never granted twice.
        if (isSelect)
        {
            SGGameManager._instance.wTimer = 1;
            return;
        }

        isSelect = true;

        if (isfaguang)
        {
            isfaguang = false;
            cTimer = 0;

        }
        GetComponent<UISprite>().color = new Color(1, 0.8f, 0, 1);

        //加钱减时间 补正 发补正
        if (bu != string.Empty)
        {
            if (bu[0] == 'A')
            {
                // Only the last character is parsed, so "A3" passes 3 and "A12" passes 2; a
                // non-digit last character throws FormatException.
                SGGameManager._instance.DianjiangMore(int.Parse(bu[bu.Length - 1] + ""));
            }
            else if (bu[0] == 'B')
            {
                // A "B" code passes the value negated, so "B2" sends -2.
                SGGameManager._instance.DianjiangMore(-int.Parse(bu[bu.Length - 1] + ""));
            }
            else
                SGGameManager._instance.wTimer = 1;
        }
        else
        {
            SGGameManager._instance.wTimer = 1;
        }
    }
}
