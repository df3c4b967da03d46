/*
 * Runs the map-exploration screen: a cross of node prefabs around the hero's current node, a
 * full-grid overview, a message console, a timed dialogue queue and an item panel, all reading
 * SGManager._instance.currentMap. The string field status works as a mode lock ("dia" while
 * dialogue plays, "daoju" while the item panel is open, "" when idle), and the button handlers
 * return early unless it is empty. MapInit must run for each map: it clears old prefabs and lists,
 * fills the labels, builds the node cross and starts the map's opening dialogue. When a dialogue
 * queue runs out, ParseDialogue may open a pending battle, check for map end and send "checknode".
 * Player choices leave through SGGameManager.SetAction2000 with a string key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
public class ZhandouMapManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other classes reach the most recently awakened instance through it.
    /// </summary>
    public static ZhandouMapManager _instance;

    public GameObject nodeInter;//node地图界面
    public GameObject smallmapInter;//大地图界面
    //-------------------------------node地图界面---------------------------
    public GameObject nodes;//node父物体
    public GameObject pref;//mapnodeprefab
    public GameObject zhujue;//主角prefab，category为object
    public MapNodePref currentmpnp;//当前节点
    public GameObject c;
    public GameObject l;//左节点
    public GameObject r;//右节点
    public GameObject u;//上节点
    public GameObject d;//下节点

    //-------------------------------大地图界面---------------------------
    public GameObject smallmap;//大地图父物体
    public GameObject smallmapnode;//大地图节点prefab
    public GameObject smallmapman;//大地图人物prefab

    public UILabel viccon;
    public UILabel defcon;
    public UILabel podi;
    public UILabel zuobiao;
    public UILabel round;

    public List<MapNodePref> nodelist = new List<MapNodePref>();
    /// <summary>
    /// Mode lock read by Update, ParseDialogue and the button handlers; the code here writes only
    /// "dia", "daoju" or "".
    /// </summary>
    public string status = "";
    /// <summary>
    /// Set to "fight" by Fight; when the dialogue queue ends, ParseDialogue sees it, opens the
    /// battle through DelayFight and clears it.
    /// </summary>
    public string diastatus = "";

    public GameObject msggrid;
    public GameObject msgpref;
    /// <summary>
    /// Kept in step with the children of msggrid; AddMsg deletes from both by the same indexes.
    /// </summary>
    public List<string> msgs = new List<string>();
    public string vicordef = "";


    public GameObject dia;
    public GameObject diaGrid;
    public UILabel diaName;
    /// <summary>
    /// Queue of "name:text" lines still to show, read from diaindex onward; dialogues2 holds only
    /// the lines in the current on-screen block.
    /// </summary>
    public List<string> dialogues = new List<string>();
    public List<string> dialogues2 = new List<string>();
    /// <summary>
    /// Index of the next line in dialogues; it returns to 0 only when the queue is used up.
    /// </summary>
    public int diaindex;
    /// <summary>
    /// "vic" or "def" makes CheckMapOver end the map; any other value does nothing.
    /// </summary>
    public string mapoverstr = "";

    public GameObject anzhi;

    public GameObject daoju;
    public GameObject daojuGrid;
    public GameObject daojupref;
    public GameObject daojudescg;
    public UILabel daojudesc;
    public MapDaoju currentdaoju;
    /// <summary>
    /// Argument handed to SGManager.OpenZhandou once the pre-battle dialogue finishes.
    /// </summary>
    public string delaypa = "";
    public float diaTimer=0;
    public GameObject tiaoguo;

    /// <summary>
    /// When set, Update waits until waitfightingTimer passes one second, then clears the flag and
    /// calls TeamWaitFighting once.
    /// </summary>
    public bool isteamwaitfighting = false;
    public float waitfightingTimer=0;
    public GameObject restbtn;
    public GameObject chetuibtn;
    public GameObject mapliuyanbtn;
    public UILabel daojunum;
    public string delayaction = "";
    public string zhandouoverpa = "";
    /// <summary>
    /// When true at the end of a dialogue, ParseDialogue clears it and asks for a "checknode"
    /// action.
    /// </summary>
    public bool isfightover = false;


    public GameObject smallmapcenter;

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
        if (status == "dia")
        {
            // Lines advance on their own every 2 seconds; SetDialogue does not reset diaTimer, so
            // the first automatic step after a new dialogue can come sooner.
            diaTimer += Time.deltaTime;
            if (diaTimer >= 2)
            {
                diaTimer = 0;
                ParseDialogue();
            }

        }
        if(isteamwaitfighting)
        {
            waitfightingTimer += Time.deltaTime;
            if(waitfightingTimer>1)
            {
                waitfightingTimer = 0;
                isteamwaitfighting = false;
                TeamWaitFighting();
            }
        }
    }
    void OnEnable()
    {
        // The withdraw and map-message buttons are shown only while the player holds at least one
        // "教学" item.
        if(SGManager._instance.GetDaojuNumByName("教学")==0)
        {
            chetuibtn.SetActive(false);
            mapliuyanbtn.SetActive(false);
        }
        else
        {
            chetuibtn.SetActive(true);
            mapliuyanbtn.SetActive(true);
        }
        UpdateShow();
    }
    /// <summary>
    /// 组队战斗需要合理的时间间隔
    /// </summary>
    public void TeamWaitFighting()
    {
        SGGameManager._instance.SetAction2000("teamwaitfighting", "");
    }

    /// <summary>
    /// 跳过对话
    /// </summary>
    public void Tiaoguo()
    {
        // Each call shows one line; the call after the last line takes the end branch and sets
        // status to "", so this plays every remaining line and all end-of-dialogue actions in one
        // frame.
        while (status == "dia")
        {
            ParseDialogue();
        }
    }

    /// <summary>
    /// 每张地图初始化
    /// </summary>
    public void MapInit()
    {
        for (int i = msggrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(msggrid.transform.GetChild(i).gameObject);
        }
        // Old node prefabs are destroyed and the list emptied before InitNodes rebuilds the cross
        // for the new map.
        for (int i = nodelist.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(nodelist[i].gameObject);
        }
        nodelist.Clear();
        dialogues.Clear();
        dialogues2.Clear();
        msgs.Clear();
        mapoverstr = "";
        status = "";
        diastatus = "";
        vicordef = "";
        Init();
        InitNodes();


        // The opening dialogue's first line is shown at once; Update then advances the rest.
        SetDialogue(SGManager._instance.currentMap.startdia);
        ParseDialogue();
    }
    public void OnClickDaoju()
    {
        // Ignored while the friend interface is open or while a dialogue or the item panel holds
        // status.
        if (FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }
        if (status != "")
        {
            return;
        }

        anzhi.SetActive(true);
        tiaoguo.SetActive(false);
        daoju.SetActive(true);
        daojudescg.SetActive(false);
        UpdateDaoju();
    }
    public void UpdateDaoju()
    {
        // Entries with id "nomap" are left out of both the count and the grid; the label reads as
        // count out of 80, so 12 items show "12/80".
        int num = 0;
        foreach (MapDaoju j in SGManager._instance.daojus)
        {
            if (j.id == "nomap")
            {
                continue;
            }
            num++;
        }
        daojunum.text = num + "/80";
        for (int i = daojuGrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(daojuGrid.transform.GetChild(i).gameObject);
        }

        // Holding status at "daoju" blocks the other map buttons until DaojuBack resets it.
        status = "daoju";

        foreach (MapDaoju j in SGManager._instance.daojus)
        {
            if (j.id == "nomap")
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(daojuGrid, daojupref);
            go.GetComponent<MapDaojuClick>().UpdateShow(j);
        }
        daojuGrid.GetComponent<UIGrid>().repositionNow = true;
    }
    public void DaojuBack()
    {
        status = "";
        daoju.SetActive(false);
        anzhi.SetActive(false);
    }
    public void SetDialogue(string s)
    {
        anzhi.SetActive(true);
        // Only the on-screen block is cleared; dialogues is not, so new lines are appended after
        // any still queued.
        dialogues2.Clear();
        for (int i = diaGrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(diaGrid.transform.GetChild(i).gameObject);
        }

        status = "dia";
        dia.SetActive(true);
        // The skip button appears only when the player's chapter index is past this map's
        // zhangjieId and a "教学" item is held.
        if (SGManager._instance.userziyuan.GetZhangjieIndex() > SGManager._instance.currentMap.zhangjieId)
        {
            Debug.Log(SGManager._instance.userziyuan.GetZhangjieIndex() + "|" + SGManager._instance.currentMap.zhangjieId);

            if (SGManager._instance.GetDaojuNumByName("教学") == 0)
            {
                tiaoguo.SetActive(false);
            }
            else
            {
                tiaoguo.SetActive(true);
            }
        }
        else
        {
            tiaoguo.SetActive(false);
        }


        // Lines are separated by ';', so "A:hi;B:yo" queues two lines.
        string[] s1 = s.Split(new char[] { ';' });

        foreach (string s2 in s1)
        {
            dialogues.Add(s2);
        }
    }

    /// <summary>
    /// 检查地图是否结束
    /// </summary>
    public void CheckMapOver()
    {
        if (mapoverstr == "vic")
        {
            SGManager._instance.MapOver();
            ZhandouResultManager._instance.UpdateShow(true);
        }
        else if (mapoverstr == "def")
        {
            SGManager._instance.MapOver();
            ZhandouResultManager._instance.UpdateShow(false);
        }
    }
    /// <summary>
    /// 主角移动后选择节点，触发对话，关卡战斗等
    /// </summary>
    public void ParseDialogue()
    {
        if (status != "dia")
        {
            return;
        }
        // When every line has been shown, the panel closes and, in order, a pending battle opens,
        // the map-end check runs and a pending "checknode" is sent.
        if (diaindex >= dialogues.Count)
        {
            diaindex = 0;
            status = "";
            dialogues.Clear();
            dia.SetActive(false);
            if (diastatus == "fight")
            {
                DelayFight();
                diastatus = "";
            }
            anzhi.SetActive(false);


            CheckMapOver();

            if(isfightover)
            {
                isfightover = false;
                if (GetCurrentNodePref() != null)
                {
                    // "checknode" goes out only when a current node prefab exists and the player
                    // is either not in a team or is its leader, so a team sends it once.
                    if (SGManager._instance.currenTeam != null)
                    {
                        if (SGManager._instance.currenTeam.teamleaderUid == SGManager._instance.id)
                        {
                            SGGameManager._instance.SetAction2000("checknode", "");
                        }
                    }
                    else
                    {
                        SGGameManager._instance.SetAction2000("checknode", "");
                    }
                }
            }
            
            return;
        }
        string s = dialogues[diaindex];
        // Only the first two ':' fields are used, so "A:x:y" shows speaker A with text "x".
        string[] s2 = s.Split(new char[] { ':' });
        // A new block starts when three lines are already shown or the speaker changes; four lines
        // from one speaker show as three, then a fresh block holding the fourth.
        if (dialogues2.Count > 2)
        {
            dialogues2.Clear();
            for (int i = diaGrid.transform.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(diaGrid.transform.GetChild(i).gameObject);
            }
        }
        else
        {
            if (s2[0] != diaName.text)
            {
                dialogues2.Clear();
                for (int i = diaGrid.transform.childCount - 1; i >= 0; i--)
                {
                    GameObject.Destroy(diaGrid.transform.GetChild(i).gameObject);
                }
            }
        }
        diaName.text = s2[0];
        GameObject go = NGUITools.AddChild(diaGrid, msgpref);
        go.GetComponent<UILabel>().text = s2[1];
        dialogues2.Add(s2[1]);
        diaGrid.GetComponent<UIGrid>().repositionNow = true;
        diaindex++;
    }
    /// <summary>
    /// msg console
    /// </summary>
    /// <param name="s"></param>
    public void AddMsg(string s, string co = "w", int ind = 1, int max = 1)
    {
        // Pruning only runs on the call whose ind reaches max, so a batch of max messages prunes
        // once. With the defaults, after seven messages the next call removes the oldest six (num
        // = 7 − 1 = 6) and then appends, leaving two.
        int num = 7;
        if (num > msgs.Count - max)
        {
            num = msgs.Count - max;
        }
        Debug.Log(num + "...." + ind + "....." + max);
        if (ind >= max)
        {
            while (msgs.Count > 6)
            {
                for (int i = num - 1; i >= 0; i--)
                {
                    GameObject.Destroy(msggrid.transform.GetChild(i).gameObject);
                    msgs.Remove(msgs[i]);
                }
            }
        }


        // Colour codes "w", "r" and "y" give white, red and yellow; any other code keeps the
        // prefab's colour.
        GameObject go = NGUITools.AddChild(msggrid, msgpref);
        go.GetComponent<UILabel>().text = s;
        if (co == "w")
        {
            go.GetComponent<UILabel>().color = Color.white;
        }
        else if (co == "r")
        {
            go.GetComponent<UILabel>().color = Color.red;
        }
        else if (co == "y")
        {
            go.GetComponent<UILabel>().color = Color.yellow;
        }
        msgs.Add(s);
        msggrid.GetComponent<UIGrid>().repositionNow = true;
    }
    /// <summary>
    /// 打开node地图界面
    /// </summary>
    public void NodesMapOpen()
    {
        // Unlike SmallMapOpen, this has no status or friend-interface check.
        smallmapInter.SetActive(false);
        nodeInter.SetActive(true);
    }

    /// <summary>
    /// 打开大地图界面
    /// </summary>
    public void SmallMapOpen()
    {
        if (FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }
        if (status != "")
        {
            return;
        }
        nodeInter.SetActive(false);
        smallmapInter.SetActive(true);
        UpdateSmallmap();
    }
    /// <summary>
    /// 更新地图信息
    /// </summary>
    public void Init()
    {
        // Unlike UpdateShow, this also fills the victory and defeat condition labels, which stay
        // fixed for the map.
        viccon.text = SGManager._instance.currentMap.viccon;
        defcon.text = SGManager._instance.currentMap.defcon;
        round.text = SGManager._instance.currentMap.round + "/" + SGManager._instance.currentMap.roundMax;
        podi.text = SGManager._instance.currentMap.podi + "/" + SGManager._instance.currentMap.podiMax;
        zuobiao.text = SGManager._instance.currentMap.zhujue.x + "," + SGManager._instance.currentMap.zhujue.y;
    }

    /// <summary>
    /// 更新地图信息
    /// </summary>
    public void UpdateShow()
    {
        round.text = SGManager._instance.currentMap.round + "/" + SGManager._instance.currentMap.roundMax;
        podi.text = SGManager._instance.currentMap.podi + "/" + SGManager._instance.currentMap.podiMax;
        zuobiao.text = SGManager._instance.currentMap.zhujue.x + "," + SGManager._instance.currentMap.zhujue.y;
    }

    /// <summary>
    /// 更新大地图
    /// </summary>
    public void UpdateSmallmap()
    {
        for (int i = smallmap.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(smallmap.transform.GetChild(i).gameObject);
        }
        MapInfo m = SGManager._instance.currentMap;
        GameObject zj = null;
        // nodes is indexed [column, row], that is [x, y]; a cell shows its name if explored
        // (istansuo) or if it is a 城池, 村庄 or 营寨, otherwise "??".
        for (int i = 0; i < m.hang; i++)
        {
            for (int j = 0; j < m.lie; j++)
            {
                GameObject go = NGUITools.AddChild(smallmap, smallmapnode);
                if (m.nodes[j, i].istansuo || m.nodes[j, i].type == "城池" || m.nodes[j, i].type == "村庄" || m.nodes[j, i].type == "营寨")
                {
                    go.GetComponent<UILabel>().text = m.nodes[j, i].name;
                }
                else
                {
                    go.GetComponent<UILabel>().text = "??";
                }
                // Cells sit 0.16 apart across and 0.04 apart down, offset by half the grid so it
                // centres on smallmap; with lie = 5, column 0 lands at −2 × 0.16 = −0.32, and row
                // 0 is the top row.
                go.transform.position = smallmap.transform.position + new Vector3((j - (m.lie - 1) / 2) * 0.16f, ((m.hang - 1) / 2 - i) * 0.04f, 0);

                if (j == m.zhujue.x && i == m.zhujue.y)
                {
                    zj = NGUITools.AddChild(smallmap, smallmapman);
                    zj.transform.position = go.transform.position;
                }
                // A red-tinted copy of the hero marker flags cells with enemies, except 城池, 营寨 and
                // 森林 cells.
                if (m.nodes[j, i].enemylist.Count != 0 && m.nodes[j, i].type != "城池" && m.nodes[j, i].type != "营寨" && m.nodes[j, i].type != "森林")
                {
                    GameObject dijun = NGUITools.AddChild(smallmap, smallmapman);
                    dijun.transform.position = go.transform.position;
                    dijun.GetComponent<UISprite>().color = new Color(1f, 0, 0);
                }
            }
        }



        // Shifts the whole grid so the hero marker lands on smallmapcenter; this relies on the
        // hero's coordinates lying inside the grid so zj was created.
        smallmap.transform.position += smallmapcenter.transform.position - zj.transform.position;
    }

    /// <summary>
    /// 生成节点地图
    /// </summary>
    public void InitNodes()
    {
        nodelist.Clear();
        MapInfo m = SGManager._instance.currentMap;
        // The current node is added first and placed at the nodes origin with the hero on it,
        // because Build4fangxiang positions neighbours from GetCurrentNodePref, which searches
        // nodelist.
        GameObject go = NGUITools.AddChild(nodes, pref);
        Node n = m.GetCurrentNode();
        go.GetComponent<MapNodePref>().UpdateShow(n);
        go.transform.position = nodes.transform.position;
        zhujue.transform.position = nodes.transform.position;
        nodelist.Add(go.GetComponent<MapNodePref>());
        Build4fangxiang();

    }
    public void Build4fangxiang()
    {
        BuildLeft();
        BuildRight();
        BuildUp();
        BuildDown();
    }
    /// <summary>
    /// Adds the left neighbour 0.35 left of the current node prefab and marks it explored so
    /// UpdateSmallmap names it; vertical builders use 0.15. With isinit false the new prefab also
    /// gets Chuxian.
    /// </summary>
    public void BuildLeft(bool isinit = true)
    {
        MapInfo m = SGManager._instance.currentMap;
        Node n = m.GetCurrentLeftNode();
        if (n != null)
        {
            n.istansuo = true;
            GameObject go = NGUITools.AddChild(nodes, pref);
            go.GetComponent<MapNodePref>().UpdateShow(n);
            nodelist.Add(go.GetComponent<MapNodePref>());
            go.transform.position = GetCurrentNodePref().transform.position + Vector3.left * 0.35f;
            if (!isinit)
            {
                go.GetComponent<MapNodePref>().Chuxian();
            }
        }
    }
    public void BuildRight(bool isinit = true)
    {
        MapInfo m = SGManager._instance.currentMap;
        Node n = m.GetCurrentRightNode();
        if (n != null)
        {
            n.istansuo = true;
            GameObject go = NGUITools.AddChild(nodes, pref);
            go.GetComponent<MapNodePref>().UpdateShow(n);
            nodelist.Add(go.GetComponent<MapNodePref>());
            go.transform.position = GetCurrentNodePref().transform.position + Vector3.right * 0.35f;
            if (!isinit)
            {
                go.GetComponent<MapNodePref>().Chuxian();
            }
        }
    }
    public void BuildUp(bool isinit = true)
    {
        MapInfo m = SGManager._instance.currentMap;
        Node n = m.GetCurrentUpNode();
        if (n != null)
        {
            n.istansuo = true;
            GameObject go = NGUITools.AddChild(nodes, pref);
            go.GetComponent<MapNodePref>().UpdateShow(n);
            nodelist.Add(go.GetComponent<MapNodePref>());
            go.transform.position = GetCurrentNodePref().transform.position + Vector3.up * 0.15f;
            if (!isinit)
            {
                go.GetComponent<MapNodePref>().Chuxian();
            }
        }
    }
    public void BuildDown(bool isinit = true)
    {
        MapInfo m = SGManager._instance.currentMap;
        Node n = m.GetCurrentDownNode();
        if (n != null)
        {
            n.istansuo = true;
            GameObject go = NGUITools.AddChild(nodes, pref);
            go.GetComponent<MapNodePref>().UpdateShow(n);
            nodelist.Add(go.GetComponent<MapNodePref>());
            go.transform.position = GetCurrentNodePref().transform.position + Vector3.down * 0.15f;
            if (!isinit)
            {
                go.GetComponent<MapNodePref>().Chuxian();
            }
        }
    }
    /// <summary>
    /// Manhattan distance to the hero's node: from (3,2), node (4,2) gives 1 and is adjacent, (4,3)
    /// gives 2 and is not; the hero's own node also counts.
    /// </summary>
    public bool IsXianglin(Node n)
    {
        Node m = GetCurrentNodePref().node;
        int xx = m.x - n.x;
        int yy = m.y - n.y;
        if (Mathf.Abs(xx) + Mathf.Abs(yy) <= 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Finds the prefab at the coordinates in currentMap.zhujue, or null if none is in nodelist.
    /// </summary>
    public MapNodePref GetCurrentNodePref()
    {
        foreach (MapNodePref go in nodelist)
        {
            if (go.node.x == SGManager._instance.currentMap.zhujue.x && go.node.y == SGManager._instance.currentMap.zhujue.y)
            {
                return go;
            }
        }
        return null;
    }
    /// <summary>
    /// Nodes more than one step from the hero's coordinates at call time get Xiaoshi and every
    /// prefab shifts right; left, up and down neighbours are then built around the current node
    /// prefab.
    /// </summary>
    public void Left()
    {
        foreach (MapNodePref go in nodelist)
        {
            if (!IsXianglin(go.node))
            {
                go.Xiaoshi();
            }
            go.ToRight();
        }

        BuildLeft(false);
        BuildUp(false);
        BuildDown(false);
        // The new prefabs were added after the first loop, so this pass gives ToRight to every
        // prefab whose ismove is still false, including them.
        foreach (MapNodePref go in nodelist)
        {
            if (!go.ismove)
            {
                go.ToRight();
            }
        }
    }
    public void Right()
    {
        foreach (MapNodePref go in nodelist)
        {
            if (!IsXianglin(go.node))
            {
                go.Xiaoshi();
            }
            go.ToLeft();
        }
        BuildRight(false);
        BuildUp(false);
        BuildDown(false);
        foreach (MapNodePref go in nodelist)
        {
            if (!go.ismove)
            {
                go.ToLeft();
            }
        }
    }
    /// <summary>
    /// Same pattern as Left, shifting down and building right, left and up neighbours; Down mirrors
    /// it with the down neighbour.
    /// </summary>
    public void Up()
    {
        foreach (MapNodePref go in nodelist)
        {
            if (!IsXianglin(go.node))
            {
                go.Xiaoshi();
            }
            go.ToDown();
        }
        BuildRight(false);
        BuildLeft(false);
        BuildUp(false);
        foreach (MapNodePref go in nodelist)
        {
            if (!go.ismove)
            {
                go.ToDown();
            }
        }
    }
    public void Down()
    {
        foreach (MapNodePref go in nodelist)
        {
            if (!IsXianglin(go.node))
            {
                go.Xiaoshi();
            }
            go.ToUp();
        }
        BuildRight(false);
        BuildLeft(false);
        BuildDown(false);
        foreach (MapNodePref go in nodelist)
        {
            if (!go.ismove)
            {
                go.ToUp();
            }
        }
    }
    /// <summary>
    /// Opens the battle with the delaypa stored by Fight.
    /// </summary>
    public void DelayFight()
    {
        SGManager._instance.OpenZhandou(delaypa);
    }
    /// <summary>
    /// After a battle, plays zhandouoverpa as a dialogue if non-empty; otherwise sends "checknode"
    /// right away under the same team-leader rule as ParseDialogue.
    /// </summary>
    public void ZhandouOverDia()
    {
        if(zhandouoverpa!="")
        {
            SetDialogue(zhandouoverpa);
            ParseDialogue();
        }
        else
        {
            if (GetCurrentNodePref() != null)
            {
                if (SGManager._instance.currenTeam != null)
                {
                    if (SGManager._instance.currenTeam.teamleaderUid == SGManager._instance.id)
                    {
                        SGGameManager._instance.SetAction2000("checknode", "");
                    }
                }
                else
                {
                    SGGameManager._instance.SetAction2000("checknode", "");
                }
            }
        }

    }
    public void Rest()
    {
        if (status != "")
        {
            return;
        }
        if (FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }
        // Resting is sent only on 营寨 or 城池 nodes and only while currentMap.IsMaxHp is false; other
        // cases just post a message.
        if (SGManager._instance.currentMap.GetCurrentNode().type == "营寨" || SGManager._instance.currentMap.GetCurrentNode().type == "城池")
        {
            if (!SGManager._instance.currentMap.IsMaxHp())
            {
                SGGameManager._instance.SetAction2000("rest", "");
            }
            else
            {
                AddMsg("士兵体力已经恢复最大", "w", 1, 1);
            }
        }
        else
        {
            AddMsg("城池，营寨和祠中休息可以让士兵恢复体力", "w", 1, 1);
        }
        UpdateShow();
        
            // The xiaoquanInter panel is hidden whichever branch ran.
            FriendsManager._instance.xiaoquanInter.SetActive(false);
        
    }
    /// <summary>
    /// Queues dialogue d and records the battle argument s and the action ac; the battle only opens
    /// when the queue runs out, through diastatus "fight".
    /// </summary>
    public void Fight(string d,string s,string ac)
    {
        Debug.Log(ac);
        SetDialogue(d);
        delaypa = s;
        diastatus = "fight";
        delayaction = ac;
        ParseDialogue();
    }
    public void Chetui()
    {
        if (status != "")
        {
            return;
        }
        if (FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }
        SGGameManager._instance.SetAction2000("chetui", "");
    }
    /// <summary>
    /// Requires currentdaoju to be set; only a "藏宝图" item is sent as "usedaoju" with its id, others
    /// get a tip, and the description panel closes either way.
    /// </summary>
    public void UseDaoju()
    {
        if (currentdaoju.name == "藏宝图")
        {
            SGGameManager._instance.SetAction2000("usedaoju", currentdaoju.id);
            _instance.daojudescg.SetActive(false);
        }
        else
        {
            GameSTipManager._instance.Add("此道具不可使用");
            _instance.daojudescg.SetActive(false);
        }
    }
    public void DropDaoju()
    {
        // Any item can be dropped; its id goes out with "dropdaoju".
        SGGameManager._instance.SetAction2000("dropdaoju", currentdaoju.id);
        _instance.daojudescg.SetActive(false);
    }

    

  
}
