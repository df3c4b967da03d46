using System.Collections.Generic;
using UnityEngine;

// The in-game main screen: owns the game's channel to the server (action 2000) and the panels other scripts look at.
public class SGGameManager : MonoBehaviour
{
    public static SGGameManager _instance;
    public bool isSending;
    public bool isUping;
    public float wTimer;
    public List<DianjiangPrefManager> dianjianglist = new List<DianjiangPrefManager>();
    public GameObject team;
    public GameObject pvpteam;
    public GameObject shopWindow;
    public GameObject gongdazhudi;
    public GameObject zhudimain;
    public GameObject zhuxian;
    public GameObject jianghun;
    public GameObject juexing;

    void Awake()
    {
        _instance = this;
    }

    public void SetAction2000(string testpa, string pa)
    {
        isSending = true;
        ActionParam param = new ActionParam();
        param["testpa"] = testpa + "," + pa;
        Debug.Log(testpa);
        Net.Instance.Send(2000, GameCallBack, param, true);
    }

    public void GameCallBack(ActionResult result)
    {
        isSending = false;
        if (result.Get<int>("actionstatus") == 404)
        {
            SGManager._instance.Diaoxian();
        }
    }

    public void ChuzhengGo(string info)
    {
    }

    public void DianjiangMore(int n)
    {
    }

    public void OpenMail(MailInfo mail)
    {
    }

    public void UpdateHuodong(Huodonginfo huodong)
    {
    }

    public void HuodongBack()
    {
    }

    public void Zhaomu()
    {
    }

    public void UpdateGongdazhudi()
    {
    }

    public void UpdateShowGongdaZhudi()
    {
    }

    public void UpdateZhangjie()
    {
    }

    public void Zhurong()
    {
    }

    public void Nvwa()
    {
    }

    public void Chiyou()
    {
    }

    public void Pangu()
    {
    }

    public void Qinglong()
    {
    }

    public void Baihu()
    {
    }

    public void Zhuque()
    {
    }

    public void Xuanwu()
    {
    }
}
