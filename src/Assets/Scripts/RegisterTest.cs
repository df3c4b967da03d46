/*
 * Registers as soon as the object wakes, stores itself as a static instance, and sends action
 * 1002. When that reply arrives, it saves the returned passportID and password into GameSetting
 * and sends login action 1004. A login reply with actionstatus 1 switches the UI from the register
 * panel to the game panel and sends SGGameManager's "init", unless GuideID is 1005. A non-null
 * role-creation reply makes the same switch. Each request calls NetWriter.SetUrl first.
 */
using MH;
using UnityEngine;
using GameRanking.Pack;
public class RegisterTest : MonoBehaviour
{
    public static RegisterTest _instance;
    public UIInput ipt;
    private string user = string.Empty;
    private string pwd = string.Empty;
    void Awake()
    {
        _instance = this;
        // Registration runs on load, before any user input.
        Register();
    }
	public void Register()
    {
        NetWriter.SetUrl();
        Net.Instance.Send(1002, RegistCallback, null, true);
    }
    public void Inquiry()
    {
        NetWriter.SetUrl();
        RankData rankdata = new RankData();
        rankdata.UserName = "inquiry";
        Net.Instance.Send(100, Backc, new ActionParam(rankdata), true);
    }
    public void CreateRole()
    {
        NetWriter.SetUrl();
        ActionParam ap = new ActionParam();
        // Only the role name comes from the ipt field; Sex is always "0" and HeadID is always
        // "role1".
        ap["roleName"] = ipt.value;
        ap["Sex"] = 0 + "";
        ap["HeadID"] = "role1";
        Net.Instance.Send(1005, CreateRoleCallback, ap, true);
    }
    public void Backc(ActionResult r)
    {
        Debug.Log("adadada");
    }
    /// <summary>
    /// 注册反馈
    /// </summary>
    public void RegistCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            user = actionResult.Get<string>("passportID");
            pwd = actionResult.Get<string>("password");
            
            NetWriter.SetUrl();
            Debug.Log(NetWriter.GetUrl());
            // GameSetting gets the credentials before action 1004 is sent, because that login
            // request carries null parameters.
            GameSetting.Instance.Pid = user;
            GameSetting.Instance.Password = pwd;
            //登录
            Net.Instance.Send(1004, LoginCallback, null, true);
        }
    }
    /// <summary>
    /// 登录反馈
    /// </summary>
    void LoginCallback(ActionResult actionResult)
    {
        // A GuideID of 1005 is checked first, so that reply only logs UserID and skips the UI
        // switch even if actionstatus is 1.
        if (actionResult != null && actionResult.Get<int>("GuideID") == 1005)
        {
            Debug.Log(actionResult.Get<string>("UserID"));
        }
        else if (actionResult != null && actionResult.Get<int>("actionstatus") == 1)
        {
            SGManager._instance.sggame.SetActive(true);
            SGManager._instance.register.SetActive(false);
            FriendsManager._instance.zhedangInter.SetActive(true);
            SGGameManager._instance.SetAction2000("init", string.Empty);
        }
    }

    void CreateRoleCallback(ActionResult actionResult)
    {
        Debug.Log(1);
        if (actionResult != null)
        {
            Debug.Log(1);
            SGManager._instance.sggame.SetActive(true);
            SGManager._instance.register.SetActive(false);
            FriendsManager._instance.zhedangInter.SetActive(true);
            SGGameManager._instance.SetAction2000("init", string.Empty);
        }
        Debug.Log(1);
    }
}
