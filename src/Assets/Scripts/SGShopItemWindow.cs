/*
 * Runs the single shop purchase popup opened by SGShopItem.OnClick: UpdateShow stores the Task and
 * picks one of two layouts, and Buy later acts on that stored Task. Tasks whose bonus is 将魂 use
 * the second layout, where ZlAd/ZlDe cycle a type from SGManager.jianghuntypeinfo and WzAd/WzDe
 * cycle one of six positions; Buy sends both choices with the id. Other tasks show name,
 * description and cost, and ids 301 to 306 go to an in-app purchase instead of a server action.
 * _instance is set in Awake, so callers depend on this component having awoken.
 */
using System;
using UnityEngine;

public class SGShopItemWindow : MonoBehaviour {

    /// <summary>
    /// Set in Awake; SGShopItem reaches the popup through this static.
    /// </summary>
    public static SGShopItemWindow _instance;
    public Task task;
    public GameObject window1;
    public GameObject window2;
    public UILabel window1Name;
    public UILabel window1Desc;
    public UILabel window1Needzy;
    public UILabel window1Zynum;

    public UILabel window2Name;
    public UILabel window2Needzy;
    public UILabel window2Zynum;
    public UILabel window2Zhonglei;
    public UILabel window2Weizhi;
    /// <summary>
    /// Label texts shown when the second layout opens, before any cycling.
    /// </summary>
    public string morenzhonglei = "应龙";
    public string morenweizhi = "一";

    /// <summary>
    /// Indexes into the type list and the six positions; UpdateShow resets both to 0.
    /// </summary>
    public int zlindex = 0;
    public int wzindex = 0;

    void Awake()
    {
        _instance = this;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    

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
        else if (n == 3)
        {
            return 150;
        }
        else
        {
            return 200;
        }
    }

    public void UpdateShow(Task t)
    {
        task = t;
        if (t.bonus != "将魂")
        {
            window1.SetActive(true);
            window2.SetActive(false);
            window1Name.text = t.name;
            window1Desc.text = t.desc;
            string[] spstr = t.status.Split('.');
            window1Needzy.text = spstr[0];
            // Cost for these two names is computed from tasknum the same way as in SGShopItem, so
            // the row and the popup show the same number; other names take status field 1.
            if (window1Name.text == "粮草x120")
            {
                window1Zynum.text = GetNeedBaoshi(t.tasknum)+string.Empty;
            }
            else if (window1Name.text == "粮仓扩建")
            {
                window1Zynum.text = ((t.tasknum+1)*150) + string.Empty;
            }
            else
            {
                window1Zynum.text = spstr[1];   
            }
        }
        else
        {
            // Both indexes restart at 0 while the labels show morenzhonglei and morenweizhi, so
            // the first ZlAd or WzAd moves to entry 1.
            zlindex = 0;
            wzindex = 0;
            window1.SetActive(false);
            window2.SetActive(true);
            window2Name.text = t.name;

            string[] spstr = t.status.Split('.');
            window2Needzy.text = spstr[0];
            window2Zynum.text = spstr[1];
	
            string[] sp3str = SGManager._instance.jianghuntypeinfo.Split(',');
            window2Zhonglei.text =morenzhonglei;
            window2Weizhi.text = morenweizhi;
        }
    }

    public void Buy()
    {
        // Ignored while a friend interaction is active, as in Cancel.
        if(FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }
        if (task.bonus != "将魂")
        {
            // Ids 301 to 306 each map to one fixed product id passed to the purchase call; no
            // server buy action is sent for them.
            if (task.id >= 301 && task.id <=306)
            {
                string trade = string.Empty;
                if (task.id == 301)
                {
                    trade = "welridor.sanguotunshitiandi.hunshix6";
                }
                else if (task.id == 302)
                {
                    trade = "welridor.sanguotunshitiandi.hunshix30";
                }
                else if (task.id == 303)
                {
                    trade = "welridor.sanguotunshitiandi.hunshix68";
                }
                else if (task.id == 304)
                {
                    trade = "welridor.sanguotunshitiandi.hunshix128";
                }
                else if (task.id == 305)
                {
                    trade = "welridor.sanguotunshitiandi.hunshix328";
                }
                else if (task.id == 306)
                {
                    trade = "welridor.sanguotunshitiandi.hunshix648";
                }
                AppStore.BuySomething(trade, "AppStore", string.Empty, "1");
            }
            else
            {
                // Ordinary items send only the id as the buy payload.
                SGGameManager._instance.SetAction2000("buy", task.id + string.Empty);
            }
        }
        else
        {
            // The 将魂 payload is the id, type and position joined by commas, taken from the label
            // texts rather than the indexes.
            SGGameManager._instance.SetAction2000("buy", task.id+ "," + window2Zhonglei.text+ "," + window2Weizhi.text);
        }
    }

    public void Cancel()
    {
        if(FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }
        SGGameManager._instance.shopWindow.SetActive(false);
    }

    public void ZlAd()
    {
        // The list is re-split on every press, so changes to jianghuntypeinfo take effect at once;
        // with three entries, index 2 wraps to 0.
        string[] sp3str = SGManager._instance.jianghuntypeinfo.Split(',');
        zlindex++;
        if (zlindex > sp3str.Length - 1)
        {
            zlindex = 0;
        }
        window2Zhonglei.text = sp3str[zlindex];
    }

    public void ZlDe()
    {
        string[] sp3str = SGManager._instance.jianghuntypeinfo.Split(',');
        // Stepping below 0 wraps to the last entry.
        zlindex--;
        if (zlindex < 0)
        {
            zlindex = sp3str.Length - 1;
        }
        window2Zhonglei.text = sp3str[zlindex];
    }

    public void WzAd()
    {
        string weizhistr = string.Empty;
        // Six fixed positions; index 5 steps forward to 0.
        weizhistr = "一,二,三,四,五,六";
        string[] sp3str = weizhistr.Split(',');
        wzindex++;
        if (wzindex > sp3str.Length - 1)
        {
            wzindex = 0;
        }
        window2Weizhi.text = sp3str[wzindex];
    }

    public void WzDe()
    {
        string weizhistr = string.Empty;
        weizhistr = "一,二,三,四,五,六";
        string[] sp3str = weizhistr.Split(',');
        // Stepping below 0 wraps to index 5.
        wzindex--;
        if (wzindex < 0)
        {
            wzindex = sp3str.Length - 1;
        }
        window2Weizhi.text = sp3str[wzindex];
    }
}
