/*
 * Runs the pre-battle and defence lineup screen as a scene-wide singleton. Whenever it is enabled,
 * it clears the lineup slots, sorts and reloads the owned wujiang list into the grid, and restores
 * either the last battle lineup or the saved defence lineup. Selection lives in each Wujiang's
 * isSelect flag, which the slots, the grid entries and the send methods all read and reset.
 * Chuzheng and Shoubei build comma-separated id strings from those flags and hand them to
 * SGGameManager. ChuzhanShow calls back into ShowShuxing to show the attribute panel for a slotted
 * wujiang.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChuzhanzhunbeiManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other components can reach this screen only after it has been awakened
    /// once.
    /// </summary>
    public static ChuzhanzhunbeiManager _instance;
    /// <summary>
    /// Lineup slot objects, each carrying a ChuzhanShow. An inactive slot counts as free.
    /// </summary>
    public List<GameObject> chuzhanlist = new List<GameObject>();
    public UILabel lv, lvmax, exp, str, hp, def, spd, crt,hit;
    public UILabel strlevel, hplevel, deflevel, spdlevel, crtlevel;
    public UILabel resist;
    public UILabel crtd, skill1name, skill1level, skill2name, skill2level, skill3name, skill3level, skillspname, skillsplevel,needjl;
    public GameObject grid, pref, shuxing;
    public GameObject chuzhanbtn,shoubeibtn;
    public List<MyWujiangPref> mwjs = new List<MyWujiangPref>();
	/// <summary>
	/// Ids that were selected at the last departure. Updateshow reselects them whenever the screen
	/// opens in battle mode.
	/// </summary>
	public List<string> lastwjids = new List<string>();

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Rebuilds the whole screen each time it becomes active, so selections left from a previous
    /// visit are reapplied from lastwjids or the saved defence list.
    /// </summary>
    void OnEnable()
    {

        Updateshow();
    }

    public void Updateshow()
    {
        // Every slot and the attribute panel start hidden; the restore steps below then switch on
        // only what they fill.
        for (int i = 0; i < chuzhanlist.Count; i++)
        {
            chuzhanlist[i].SetActive(false);
        }
        shuxing.SetActive(false);

        // The list is sorted before the grid is filled, so grid order follows the "能力" sort.
        SGManager._instance.WujiangListSort(SGManager._instance.wujiangs, "能力");
        SGManager._instance.JiazaiWujiangsStart(grid, SGManager._instance.wujiangs, "chuzhan"); 

		string[] needs = SGManager._instance.needjlinfo.Split(',');
		needjl.text = needs [SGManager._instance.GetZhangjieIndex ()];
        if (SGManager._instance.GetZhangjieIndex() < 100)
            needjl.text = "20";
        // This branch runs after the chapter-based lookup and overwrites it: the shown cost ends
        // up as 30 for jianghun, 0 for gongdazhudi and 20 for every other type.
        if (SGManager._instance.zhandoutype == "jianghun")
        {
            needjl.text = "30";
        }
        else if (SGManager._instance.zhandoutype == "gongdazhudi")
        {
            needjl.text = "0";
        }
        else
        {
            needjl.text = "20";
        }

        // In battle mode, only the depart button is shown and the previous departure lineup is
        // restored. In every other mode, only the defence button is shown and the stored defence
        // ids are restored.
        if (SGManager._instance.zhunbeiType == "zhandou")
        {
            chuzhanbtn.SetActive(true);
            shoubeibtn.SetActive(false);
            if (lastwjids.Count > 0)
            {
                foreach (string s in lastwjids)
                {
                    Wujiang wj = SGManager._instance.GetWujiangById(s);
                    // Ids with no matching owned wujiang are skipped.
                    if (wj == null)
                        continue;

                    // When the wujiang has a grid entry, selection goes through that entry's own
                    // click handler. Otherwise it is placed directly into the first free slot.
                    MyWujiangPref mwjp = GetPrefByWujiangId(s);
                    if (mwjp != null)
                    {
                        mwjp.OnClick();
                    }
                    else
                    {
                        // Takes the first inactive slot; if all slots are active, the wujiang is
                        // not placed and stays unselected.
                        for (int i = 0; i < _instance.chuzhanlist.Count; i++)
                        {
                            if (_instance.chuzhanlist[i].activeInHierarchy)
                            {
                                continue;
                            }
                            else
                            {
                                _instance.chuzhanlist[i].SetActive(true);
                                _instance.chuzhanlist[i].GetComponent<ChuzhanShow>().UpdateShow(wj);
                                wj.isSelect = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            chuzhanbtn.SetActive(false);
            shoubeibtn.SetActive(true);
            //获取守备武将
            Userziyuan uziyuan = SGManager._instance.userziyuan;
            // An empty defence string means no saved defence lineup, so nothing is restored.
            if (uziyuan.shoubei != string.Empty)
            {
                string[] shoubeiids = uziyuan.shoubei.Split(',');
                foreach (string s in shoubeiids)
                {
                    Wujiang wj = SGManager._instance.GetWujiangById(s);
                    if (wj == null)
                        continue;
                    MyWujiangPref mwjp = GetPrefByWujiangId(s);
                    if (mwjp != null)
                    {
                        mwjp.OnClick();
                    }
                    else
                    {
                        for (int i = 0; i < _instance.chuzhanlist.Count; i++)
                        {
                            if (_instance.chuzhanlist[i].activeInHierarchy)
                            {
                                continue;
                            }
                            else
                            {
                                _instance.chuzhanlist[i].SetActive(true);
                                _instance.chuzhanlist[i].GetComponent<ChuzhanShow>().UpdateShow(wj);
                                wj.isSelect = true;
                                break;
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Linear search over the grid's children by wujiang id. It returns null when no entry matches,
    /// and every child is expected to carry a MyWujiangPref.
    /// </summary>
    public MyWujiangPref GetPrefByWujiangId(string id)
    {
        foreach (Transform t in grid.GetComponent<UIGrid>().GetChildList())
        {
            if (t.GetComponent<MyWujiangPref>().wj.id == id)
                return t.GetComponent<MyWujiangPref>();
        }
        return null;
    }

    /// <summary>
    /// Called by ChuzhanShow.UpdateShow whenever a slot is filled.
    /// </summary>
    public void ShowShuxing(Wujiang wj)
    {
        shuxing.SetActive(true);
        UpdateShowWujiangQingbao(wj);

    }

    /// <summary>
    /// Fills the attribute panel for one wujiang, showing each stat with its bonus, plus rating
    /// colours and skill names and levels.
    /// </summary>
    public void UpdateShowWujiangQingbao(Wujiang wj)
    {
        lv.text = wj.level.ToString();
        // The level cap grows by 5 per star. Example: star 3 gives 3*5+10 = 25.
        lvmax.text = (wj.star * 5 + 10).ToString();
        exp.text = wj.exp + "/" + SGManager._instance.GetExpByLevel(wj.level, wj.name);
        SGManager.ChangeSlevelColor(strlevel, SGManager._instance.GetSLevel(wj, "str", wj.str, wj.level, wj.star));
        SGManager.ChangeSlevelColor(hplevel, SGManager._instance.GetSLevel(wj, "hp", wj.hp, wj.level, wj.star));
        SGManager.ChangeSlevelColor(deflevel, SGManager._instance.GetSLevel(wj, "def", wj.def, wj.level, wj.star));
        SGManager.ChangeSlevelColor(spdlevel, SGManager._instance.GetSLevel(wj, "spd", wj.spd, wj.level, wj.star));
        SGManager.ChangeSlevelColor(crtlevel, SGManager._instance.GetSLevel(wj, "crt", wj.crt, wj.level, wj.star));

        // Attack, troops and defence bonuses are shown as raw numbers. The speed and percentage
        // bonuses below are stored scaled by 10000 and rounded for display. Example: jhcrt 52000
        // shows "%+5%".
        str.text = wj.str.ToString() + (wj.jhstr > 0 ? "+" + wj.jhstr : string.Empty);
        hp.text = wj.hp.ToString() + (wj.jhhp > 0 ? "+" + wj.jhhp : string.Empty);
        def.text = wj.def.ToString() + (wj.jhdef > 0 ? "+" + wj.jhdef : string.Empty);
        spd.text = wj.spd.ToString() + (wj.jhspd > 0 ? "+" + Mathf.RoundToInt(wj.jhspd / 10000f) : string.Empty);
        crt.text = wj.crt.ToString() + (wj.jhcrt > 0 ? "%+" + Mathf.RoundToInt(wj.jhcrt / 10000f) + "%" : "%");
        crtd.text = wj.crtd.ToString() + (wj.jhcrtd > 0 ? "%+" + Mathf.RoundToInt(wj.jhcrtd / 10000f) + "%" : "%");
        hit.text = wj.hit.ToString() + (wj.jhhit > 0 ? "%+" + Mathf.RoundToInt(wj.jhhit / 10000f) + "%" : "%");
        resist.text = wj.resist.ToString() + (wj.jhresist > 0 ? "%+" + Mathf.RoundToInt(wj.jhresist / 10000f) + "%" : "%");
        // Skill strings use the form "name=level"; skill1 and skill3 must contain '=' or indexing
        // [1] throws.
        skill1name.text = wj.skill1.Split('=')[0];
        skill1level.text = wj.skill1.Split('=')[1];
        // The second skill unlocks at awakening level 1 and the special skill at level 2. An empty
        // skill string blanks both labels.
        if (wj.skill2 != string.Empty)
        {
            if (wj.isJuexing >= 1)
            {
                skill2name.text = wj.skill2.Split('=')[0];
                skill2level.text = wj.skill2.Split('=')[1];
            }
            else
            {
                skill2name.text = "未解锁";
                skill2level.text = string.Empty;
            }
        }
        else
        {
            skill2name.text = string.Empty;
            skill2level.text = string.Empty;
        }
        skill3name.text = wj.skill3.Split('=')[0];
        skill3level.text = wj.skill3.Split('=')[1];

        if (wj.skillsp != string.Empty)
        {
            if (wj.isJuexing >= 2)
            {
                skillspname.text = wj.skillsp.Split('=')[0];
                skillsplevel.text = wj.skillsp.Split('=')[1];
            }
            else
            {
                skillspname.text = "未解锁";
                skillsplevel.text = string.Empty;
            }
        }
        else
        {
            skillspname.text = string.Empty;
            skillsplevel.text = string.Empty;
        }
    }

    /// <summary>
    /// Saves the current selection as the defence lineup and clears every selection flag.
    /// </summary>
    public void Shoubei()
    {
        string ids = string.Empty;
        foreach (Wujiang w in SGManager._instance.wujiangs)
        {
            if (w.isSelect)
            {
                // Each id is prefixed with a comma, so the string starts with one. Example:
                // selected ids 3 and 7 give ",3,7".
                ids += ("," + w.id);
                w.isSelect = false;

            }
        }
        SGGameManager._instance.SetAction2000("shoubei", ids);
    }

	/// <summary>
	/// Snapshots the selected ids into lastwjids. It must run before the send code below clears the
	/// isSelect flags, or the next Updateshow has nothing to restore.
	/// </summary>
	public void SetLastWjids()
	{
		lastwjids.Clear ();
		foreach (Wujiang w in SGManager._instance.wujiangs) {
			if (w.isSelect) {
				lastwjids.Add (w.id);
			}
		}
	}

    /// <summary>
    /// Starts a battle for the current zhandoutype. Each type checks its food cost, records the
    /// lineup and sends a comma-separated request to SGGameManager.ChuzhengGo. A type not matched
    /// here does nothing.
    /// </summary>
    public void Chuzheng()
    {
        Debug.Log(1);
        Userziyuan uziyuan = SGManager._instance.userziyuan;
        if (SGManager._instance.zhandoutype == "zhuxian")
		{
            Debug.Log(2);
            // With less than the 20 food needed, a tip is shown, the screen is cancelled and
            // nothing is sent.
            if (uziyuan.junliang < 20)
            {
                AllSTipManager._instance.Add("粮草不足");
                Cancel();
                return;
            }
			SetLastWjids ();
            string info = SGManager._instance.piannow + "," + SGManager._instance.zhangjienow;
            // When the "教学" item count is 0, the lineup is filled automatically from the sorted
            // list, ignoring the player's choice and leaving selection flags untouched.
            if (SGManager._instance.GetDaojuNumByName("教学") == 0)
            {
                foreach (Wujiang w in SGManager._instance.wujiangs)
                {
                    // Stops once the string has five comma fields, the two chapter fields plus
                    // three ids. Example: "1,4" grows to "1,4,a,b,c".
                    if (info.Split(',').Length >= 5)
                    {
                        break;
                    }
                    info += "," + w.id;

                }
            }
            else
            {
                // Otherwise only the player's selected wujiang are sent, and each selection flag
                // is cleared as it is added.
                foreach (Wujiang w in SGManager._instance.wujiangs)
                {
                    if (w.isSelect)
                    {
                        info += ("," + w.id);
                        w.isSelect = false;

                    }
                }
            }
            SGGameManager._instance.ChuzhengGo(info);
        }
        else if (SGManager._instance.zhandoutype == "juexing")
        {
            Debug.Log(3);
            if (uziyuan.junliang < 20)
            {
                AllSTipManager._instance.Add("粮草不足");
                Cancel();
                return;
            }
			SetLastWjids ();
            // Awakening battles prefix the chapter fields with "jx". Example: piannow 1,
            // zhangjienow 4 and selected 12 and 15 give "jx1,4,12,15".
            string info = "jx" + SGManager._instance.piannow + "," + SGManager._instance.zhangjienow;
            foreach (Wujiang w in SGManager._instance.wujiangs)
            {
                if (w.isSelect)
                {
                    info += ("," + w.id);
                    w.isSelect = false;

                }
            }
            SGGameManager._instance.ChuzhengGo(info);
        }
        else if (SGManager._instance.zhandoutype == "jianghun")
        {
            Debug.Log(4);
            // This mode costs 30 food instead of 20.
            if (uziyuan.junliang < 30)
            {
                AllSTipManager._instance.Add("粮草不足");
                Cancel();
                return;
            }
			SetLastWjids ();
            string info = "jh" + SGManager._instance.piannow + "," + SGManager._instance.zhangjienow;
            foreach (Wujiang w in SGManager._instance.wujiangs)
            {
                if (w.isSelect)
                {
                    info += ("," + w.id);
                    w.isSelect = false;

                }
            }
            SGGameManager._instance.ChuzhengGo(info);
        }
        else if (SGManager._instance.zhandoutype == "gongdazhudi")
        {
            Debug.Log(5);
			SetLastWjids ();
            // This mode has no food check and sends the target id in place of chapter fields.
            string info = "zd," + SGManager._instance.targetid;
            foreach (Wujiang w in SGManager._instance.wujiangs)
            {
                if (w.isSelect)
                {
                    info += ("," + w.id);
                    w.isSelect = false;

                }
            }
            SGGameManager._instance.ChuzhengGo(info);
        }
    }

    public void Cancel()
    {
        SGManager._instance.ChuzhanCancel();
    }


}
