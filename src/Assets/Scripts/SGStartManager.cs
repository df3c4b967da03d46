/*
 * Drives the screens before the game scene. On Start it asks for the last-used server, then
 * handles server choice, device-id login, account login, binding and character creation, and
 * switches to the game once the server accepts. Every request goes through SetAction1999 as action
 * 1999 with a testpa string made of the action name plus comma-joined arguments, and TestCallBack
 * dispatches on the echoed action name. Only one request may be in flight, because issending
 * blocks new sends until the reply arrives. Login state lives in PlayerPrefs keys and is mirrored
 * in currentuuid, currentid and currentpsw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SGStartManager : MonoBehaviour {

    public static SGStartManager _instance;
    public GameObject main;
    public GameObject serverInter;
    public GameObject gameintroInter;
    public GameObject loginmain;
    public GameObject loginInter;
    public GameObject bindInTer;
    public GameObject registerInter;
    public GameObject createInter;
    public GameObject gonggaoInter;
    /// <summary>
    /// Notice texts from the getnowserver reply; a non-empty gonggao1 makes OnClickStartGame open
    /// the notice panel.
    /// </summary>
    public string gonggao1 = string.Empty;
    public UILabel gonggao1l;
    public string gonggao2 = string.Empty;
    public UILabel gonggao2l;
    public UILabel currentserverl;
    public ServerInfo sinfo;
    public GameObject serverGrid;
    public GameObject serverPref;
    public UIInput loginidinput;
    public UIInput loginpswinput;
    public UIInput bindidinput;
    public UIInput bindpdwinput;
    public UIInput createinput;
    public GameObject bindbtn;
    public GameObject getslistbtn;
    /// <summary>
    /// Device id used for uuid login and for binding; it is read from or written to the sanguouuid
    /// pref.
    /// </summary>
    public string currentuuid;
    public string currentid;
    public string currentpsw;
    /// <summary>
    /// Popup shown by OnClickLogin before an unbound login; isusetip lets the next mouse press fire
    /// that login once.
    /// </summary>
    public GameObject changetip;
    public bool isusetip;
    /// <summary>
    /// True while the change-account panel is in use; a successful idlogin reply then overwrites
    /// the stored credentials.
    /// </summary>
    public bool ischange;
    /// <summary>
    /// Guard for SetAction1999: set on send and cleared first thing in TestCallBack.
    /// </summary>
    public bool issending;

    void Awake()
    {
        _instance = this;
    }

	// Use this for initialization
	void Start () {

        // Version tag written before any request, since every action appends it as the last
        // argument.
        PlayerPrefs.SetString("sgbanben", "ad1.0");
        // GetInt returns 0 when no server is stored; that asks the server for a default and shows
        // the server-list button.
        int nowserver = PlayerPrefs.GetInt("nowserver");
        NetWriter.initurl = SGManager._instance.url;
        NetWriter.SetUrl();
        SetAction1999("getnowserver", nowserver + "," + PlayerPrefs.GetString("sgbanben"));
        if (nowserver == 0)
        {
            getslistbtn.SetActive(true);
        }
        else
        {
            getslistbtn.SetActive(false);
        }
        // Shows the reachability enum as a number until InitMain replaces it with the server name.
        currentserverl.text = (int)Application.internetReachability + string.Empty;

        Debug.Log((int)Application.internetReachability + string.Empty);
	}

	// Update is called once per frame
	void Update () {

        

        // Any mouse press while the tip is up dismisses it and sends the login that OnClickLogin
        // deferred; isusetip keeps this to one login per tip.
        if (Input.GetMouseButtonDown(0))
        {
            if (changetip.activeInHierarchy && !isusetip)
            {
                isusetip = true;
                changetip.SetActive(false);

                if (currentid != string.Empty)
                {
                    SetAction1999("idlogin", currentid + "," + currentpsw + "," + PlayerPrefs.GetString("sgbanben"));
                }
                else
                {
                    SetAction1999("login", currentuuid + "," + PlayerPrefs.GetString("sgbanben"));
                }
            }
        }

        
        // The disconnect tip is hidden whenever the login panel is open.
        if (loginmain.activeInHierarchy)
        {
            if (SGManager._instance.DiaoxianTip.activeInHierarchy)
            {
                SGManager._instance.DiaoxianTip.SetActive(false);
            }
        }
	}

    public void InitMain(ServerInfo si)
    {
        main.SetActive(true);
        sinfo = si;
        currentserverl.text = si.name;
        // Requests sent after this go to the chosen server's url.
        NetWriter.initurl = si.url;
        NetWriter.SetUrl();
        // A stored server marks a returning player, so the start step runs automatically.
        if (PlayerPrefs.GetInt("nowserver") != 0)
        {
            OnClickStartGame();
        }
    }

    public void OnClickGonggao()
    {
        loginmain.SetActive(false);
        gonggaoInter.SetActive(true);
        gonggao1l.text = gonggao1;
        gonggao2l.text = gonggao2;
    }

    public void GonggaoBack()
    {
        loginmain.SetActive(true);
        gonggaoInter.SetActive(false);
    }

    public void OnClickStartGame()
    {
        currentuuid = PlayerPrefs.GetString("sanguouuid");
        // With no stored uuid, a new one is made and logged in at once; a status 2 reply then
        // leads to character creation.
        if (currentuuid == string.Empty)
        {
            SetAction1999("login", BuildUUid() + "," + PlayerPrefs.GetString("sgbanben"));
        }
        else
        {
            main.SetActive(false);
            loginmain.SetActive(true);
            currentid = PlayerPrefs.GetString("sanguoid");
            currentpsw = PlayerPrefs.GetString("sanguopsw");
            // The bind button shows only when no id is bound; OnClickLogin uses its visibility to
            // decide whether to show the tip.
            if (currentid == string.Empty)
            {
                bindbtn.SetActive(true);
            }
            else
            {
                bindbtn.SetActive(false);
            }
            if (gonggao1 != string.Empty)
            {
                OnClickGonggao();
            }
        }
        // Runs on both branches and needs sinfo to be set, as InitMain does.
        PlayerPrefs.SetInt("nowserver", sinfo.id);
    }

    public void OnClickLogin()
    {
        // Unbound device accounts get the tip first; the login itself is sent from Update on the
        // next press.
        if (bindbtn.activeInHierarchy)
        {
            changetip.SetActive(true);
            isusetip = false;
        }
        else if (currentid != string.Empty)
        {
            SetAction1999("idlogin", currentid + "," + currentpsw + "," + PlayerPrefs.GetString("sgbanben"));
        }
        else
        {
            SetAction1999("login", currentuuid + "," + PlayerPrefs.GetString("sgbanben"));
        }
    }

    public string BuildUUid()
    {
        DateTime dt = DateTime.Now;
        // Fields are joined without padding or separators: year, month and day such as 3 and 7,
        // hour and minute, then the millisecond stamp and a random 0 to 9999 (Range excludes
        // 10000).
        string uuid = dt.Year + string.Empty + dt.Month + string.Empty + dt.Day + string.Empty + dt.Hour + string.Empty + dt.Minute + string.Empty + SGManager.GetNowTimechuoMill() + string.Empty + UnityEngine.Random.Range(0, 10000);
        currentuuid = uuid;
        // Stored before any request is sent, so the same uuid is reused on the next start.
        PlayerPrefs.SetString("sanguouuid", uuid);
        return uuid;
    }

    public void ChangeId()
    {
        ischange = true;
        loginmain.SetActive(false);
        loginInter.SetActive(true);
    }

    public void ChangeIdLogin()
    {
        char[] chs = loginidinput.value.ToCharArray();
        // Commas are rejected because arguments travel comma-joined inside testpa.
        for (int i = 0; i < chs.Length; i++)
        {
            char ch = chs[i];
            if (ch == ',')
            {
                AllSTipManager._instance.Add("不能含有,");
                return;
            }
        }

        char[] chs1 = loginpswinput.value.ToCharArray();
        for (int i = 0; i < chs1.Length; i++)
        {
            char ch = chs1[i];
            if (ch == ',')
            {
                AllSTipManager._instance.Add("不能含有,");
                return;
            }
        }

        // The account must be exactly 11 characters and the password 6 to 16; the inputs are
        // cleared only after a send.
        if (loginidinput.value.Length == 11)
        {
            if (loginpswinput.value.Length >= 6 && loginpswinput.value.Length <= 16)
            {
                SetAction1999("idlogin", loginidinput.value + "," + loginpswinput.value + "," + PlayerPrefs.GetString("sgbanben"));
                loginidinput.value = string.Empty;
                loginpswinput.value = string.Empty;
            }
            else
            {
                AllSTipManager._instance.Add("密码长度不符");
            }
        }
        else
        {
            AllSTipManager._instance.Add("帐号长度不符");
        }

    }

    public void ChangeIdBack()
    {
        ischange = false;
        loginmain.SetActive(true);
        loginInter.SetActive(false);
    }

    public void BindId()
    {
        loginmain.SetActive(false);
        bindInTer.SetActive(true);
    }

    /// <summary>
    /// Called from a successful bindid reply with the id and password the server echoes.
    /// </summary>
    public void BindIdOver(string id,string psw)
    {
        currentid = id;
        currentpsw = psw;
        PlayerPrefs.SetString("sanguoid", id);
        PlayerPrefs.SetString("sanguopsw", psw);
        loginmain.SetActive(true);
        bindInTer.SetActive(false);
        bindbtn.SetActive(false);
    }

    public void BindIdSure()
    {
        char[] chs = bindidinput.value.ToCharArray();
        for (int i = 0; i < chs.Length; i++)
        {
            char ch = chs[i];
            if (ch == ',')
            {
                AllSTipManager._instance.Add("不能含有,");
                return;
            }
        }

        char[] chs1 = bindpdwinput.value.ToCharArray();
        for (int i = 0; i < chs1.Length; i++)
        {
            char ch = chs1[i];
            if (ch == ',')
            {
                AllSTipManager._instance.Add("不能含有,");
                return;
            }
        }
        if (bindidinput.value.Length == 11)
        {
            if (bindpdwinput.value.Length >= 6 && bindpdwinput.value.Length <= 16)
            {
                // Sends id, password and the current uuid, tying the device account to the id.
                SetAction1999("bindid", bindidinput.value + "," + bindpdwinput.value + "," + currentuuid + "," + PlayerPrefs.GetString("sgbanben"));
                bindidinput.value = string.Empty;
                bindpdwinput.value = string.Empty;
            }
            else
            {
                AllSTipManager._instance.Add("密码长度不符");
            }
        }
        else
        {
            AllSTipManager._instance.Add("帐号长度不符");
        }
    }

    public void BindIdBack()
    {
        loginmain.SetActive(true);
        bindInTer.SetActive(false);
    }

    public void EnterGame()
    {
        SGManager._instance.startgame.SetActive(false);
        SGManager._instance.sggame.SetActive(true);
        FriendsManager._instance.zhedangInter.SetActive(true);
        // After the scene objects are switched, game data starts loading through SGGameManager's
        // init action.
        SGGameManager._instance.SetAction2000("init",string.Empty);
    }

    public void EnterCreate()
    {
        main.SetActive(false);
        loginInter.SetActive(false);
        loginmain.SetActive(false);
        createInter.SetActive(true);
    }

    public bool IsHanzi(string s)
    {
        bool flag = true;
       
        foreach (Char ch in s.ToCharArray())
        {
            // Accepts CJK ideographs U+4E00 to U+9FA5, ASCII letters and digits; an empty string
            // returns true.
            if (ch >= 0x4E00 && ch <= 0x9FA5)
                continue;
            if (ch >= 'A' && ch <= 'Z')
                continue;
            if (ch >= 'a' && ch <= 'z')
                continue;
            if (ch >= '0' && ch <= '9')
                continue;
            flag = false;
        }
        return flag;
    }

    public string GetSuijiName()
    {
        string xing1 = "赵 钱 孙 李 周 吴 郑 王 冯 陈 褚 卫 蒋 沈 韩 杨 朱 秦 尤 许 何 吕 施 张 孔 曹 严 华 金 魏 陶 姜 戚 谢 邹 喻 柏 水 窦 章 云 苏 潘 葛 奚 范 彭 郎 鲁 韦 昌 马 苗 凤 花 方 俞 任 袁 柳 酆 鲍 史 唐 费 廉 岑 薛 雷 贺 倪 汤 滕 殷 罗 毕 郝 邬 安 常 乐 于 时 傅 皮 卞 齐 康 伍 余 元 卜 顾 孟 平 黄 和 穆 萧 尹 姚 邵 湛 汪 祁 毛 禹 狄 米 贝 明 臧 计 伏 成 戴 谈 宋 茅 庞 熊 纪 舒 屈 项 祝 董 梁 杜 阮 蓝 闵 席 季 麻 强 贾 路 娄 危 江 "
                        + "童 颜 郭 梅 盛 林 刁 钟 徐 邱 骆 高 夏 蔡 田 樊 胡 凌 霍 虞 万 支 柯 昝 管 卢 莫 经 房 裘 缪 干 解 应 宗 丁 宣 贲 邓 郁 单 杭 洪 包 诸 左 石 崔 吉 钮 龚 程 嵇 邢 滑 裴 陆 荣 翁 荀 羊 於 惠 甄 麴 家 封 芮 羿 储 靳 汲 邴 糜 松 井 段 富 巫 乌 焦 巴 弓 牧 隗 山 谷 车 侯 宓 蓬 全 郗 班 仰 秋 仲 伊 宫 宁 仇 栾 暴 甘 钭 厉 戎 祖 武 符 刘 景 詹 束 龙 叶 幸 司 韶 郜 黎 蓟 薄 印 宿 白 怀 蒲 邰 从 鄂 索 咸 籍 赖 卓 蔺 屠 蒙 池 乔 "
                        + "阴 郁 胥 能 苍 双 闻 莘 党 翟 谭 贡 劳 逄 姬 申 扶 堵 冉 宰 郦 雍 舄 璩 桑 桂 濮 牛 寿 通 边 扈 燕 冀 郏 浦 尚 农 温 别 庄 晏 柴 瞿 阎 充 慕 连 茹 习 宦 艾 鱼 容 向 古 易 慎 戈 廖 庾 终 暨 居 衡 步 都 耿 满 弘 匡 国 文 寇 广 禄 阙 东 殴 殳 沃 利 蔚 越 夔 隆 师 巩 厍 聂 晁 勾 敖 融 冷 訾 辛 阚 那 简 饶 空 曾 毋 沙 乜 养 鞠 须 丰 巢 关 蒯 相 查 後 荆 红 游 竺 权 逯 盖 益 桓 公 万俟 司马 上官 欧阳 夏侯 诸葛 闻人 东方 赫 "
                        + "连 皇甫 尉迟 公羊 澹台 公冶 宗政 濮阳 淳于 单于 太叔 申屠 公孙 仲孙 轩辕 令狐 钟离 宇文 长孙 慕容 鲜于 闾丘 司徒 司空 亓官 司寇 仉 督 子车 颛孙 端木 巫马 公西 漆雕 乐正 壤驷 公良 拓跋 夹谷 宰父 谷梁 晋 楚 闫 法 汝 鄢 涂 钦 段干 百里 东郭 南门 呼延 归 海 羊舌 微生 岳 帅 缑 亢 况 后 有 琴 梁丘 左丘 东门 西门 商 牟 佘 佴 伯 赏 南宫 墨 哈 谯 笪 年 爱 阳 佟 第五 言 福";

        string ming2 = "骘 轨 操 仁 洪 丕 植 彰 休 睿 真 芳 奂 髦 爽 昱 普 武 登 宫 秉 琳 琰 震 群 翔 珪 眰 邕 琼 卓 袭 昭 奉 和 仪 廙 谧 原 芝 飏 艾 正 祎 巽 干 谤 康 纪 羽 嘉 雍 宁 兴 恪 宁 纪 淮 瓒 盖 琬 当 遂 忠 泽 权 峻 佗 歆 昭 晏 进 范 邈 雍 钦 诩 充 干 维 邈 穆 太 祎 融 昱 越 良 备 协 表 繇 璋 焉 岱 巴 馥 永 理 晔 进 典 胜 虔 范 "
           + "凯 布 通 肃 绩 植 统 蒙 逊 统 禅 化 严 恢"
           + "字 竺 宠 玠 超 良 谡 腾 钧 达 衡 统 璋 德 羕 宓 朗 周 琮 权 乾 坚 策 "
           + "桓 皎 峻 綝 休 皓 匡 朗 韶 静 翊 懿 师 昭 徽 配 涛 慈 谦 敷 畴 丰 聘 延 粲 平 连 双 朗 孚 敦 渊 霸 威 惠 茂 彧 攸 褚 晃 庶 盛 和 综 毗 禁 翻 畯 籍 修 阜 祜 绍 术 谭 熙 尚 亮 诞 瑾 恪 飞 云 茂 治 瑜 昭 纮 泰 辽 霸 郃 温 俭 裔 鲁 桓 松 仓 既 慈 咨 预 会 瞻 玄";

        string ming3 = "子山 昭先 孟德 子孝 子廉 子桓 子建 子文 文烈 元仲 子丹 兰卿 景明 彦士 昭伯 仲德 德谋 子烈 元龙 公台 德枢 孔璋 季珪 孝起 长文 仲麟 汉瑜 公孝 伯喈 仲简 仲颖 元代 公仁 承渊 幼宰 正礼 敬礼 彦静 建阳 伯苗 玄茂 士载 孝直 文伟 公悌 彦才 孟博 仲真 元图 云长 奉孝 元叹 兴霸 安国 公明 幼安 季行 伯济 伯珪 公覆 子琰 义公 文约 汉升 德润 公衡 仲邈 元化 子鱼 伯道 平叔 遂高 元则 敬才 宪和 公奕 文和 公闾 公琰 子翼 "
                        + "伯约 文然 思然 称平 德伟 文举 世元 异度 子柔 玄德 伯和 景升 正礼 季玉 君郎 公山 子初 元颖 公寿 奉孝 子阳 文谦 曼成 公昭 子恪 子衡 寄平 奉先 文达 子敬 公纪 子干 公绪 子明 伯言 公绩 公嗣 元俭 正方 德昂 子仲 伯宁 孝先 孟起 季常 幼常 寿成 德衡 子庆 正平 士元 山民 文珪 令明 永言 子敕 元明 允南 子璜 仲谋 公佑 文台 伯符 叔武 叔明 子远 子通 子烈 元宗 季佐 早安 公礼 幼台 叔弼 仲达 子元 子尚 德操 正南 "
                        + "巨源 子义 恭祖 文友 子泰 元皓 仲业 文长 孔休 仲宣 子均 文仪 子全 景兴 仲恭 德瑜 元让 妙才 仲权 季权 稚权 子休 文若 公达 仲康 公明 子远 元直 文向 义权 敬文 佐治 文则 仲翔 曼才 机伯 德祖 义山 叔子 本初 公路 显思 显奕 显甫 孔明 公休 子瑜 元逊 翼德 子龙 大荣 君理 公瑾 子布 子纲 幼平 文远 宣高 隽乂 惠恕 元节 君嗣 公祺 休穆 永年 元福 德容 无放 德度 德艳 士季 思远 康成";

        // Each list is split on spaces and one entry is taken from each, e.g. 赵 + 云 + 子龙 gives
        // 赵云子龙; surnames may be one or two characters. Random.Range with int bounds excludes the
        // upper bound, so every index is valid.
        string[] xingstr = xing1.Split(' ');
        string[] ming2str = ming2.Split(' ');
        string[] ming3str = ming3.Split(' ');

        return xingstr[UnityEngine.Random.Range(0, xingstr.Length)] + string.Empty
            + ming2str[UnityEngine.Random.Range(0, ming2str.Length)] + string.Empty
            + ming3str[UnityEngine.Random.Range(0, ming3str.Length)];
    }

    public void OnClickSuijiName()
    {
        createinput.value = GetSuijiName();
    }

    public void CreateSure()
    {
        // Length is checked first, then x/X, then the character set; an empty name passes all
        // three and is replaced by a random one.
        if (createinput.value.Length > 5)
        {
            AllSTipManager._instance.Add("不能超过5个字");
            return;
        }


        char[] chs = createinput.value.ToCharArray();
        for (int i = 0; i < chs.Length; i++)
        {
            char ch = chs[i];
            if (ch == 'x' || ch == 'X')
            {
                AllSTipManager._instance.Add("不能含有X,x");
                return;
            }
        }
        if (!IsHanzi(createinput.value))
        {
            AllSTipManager._instance.Add("昵称只能是汉字字母和数字组成");
            return;
        }
        if (createinput.value == string.Empty)
        {
            OnClickSuijiName();
        }

        SetAction1999("createsure", currentuuid + "," + createinput.value + "," + PlayerPrefs.GetString("sgbanben"));
        createinput.value = string.Empty;
    }

    public void OnClickGameIntroduce()
    {
        loginmain.SetActive(false);
        gameintroInter.SetActive(true);
    }

    public void GameIntroduceBack()
    {
        gameintroInter.SetActive(false);
        loginmain.SetActive(true);
    }

    public void GetServiceList()
    {
        SetAction1999("getserverlist", PlayerPrefs.GetString("sgbanben"));
    }

    public void OpenServerList(List<ServerInfo> servers)
    {
        main.SetActive(false);
        serverInter.SetActive(true);   
        // Old entries are removed, then one ServerListPref is added per server, and repositionNow
        // lays the grid out again.
        for (int i = serverGrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(serverGrid.transform.GetChild(i).gameObject);
        }

        foreach (ServerInfo si in servers)
        {
            NGUITools.AddChild(serverGrid, serverPref).GetComponent<ServerListPref>().UpdateShow(si);
        }
        serverGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    public void SetAction1999(string testpa, string pa)
    {
        // A call made while a request is pending is dropped, not queued.
        if (issending)
        {
            return;
        }
        issending = true;
        ActionParam param = new ActionParam();
        // Payload example: action login with uuid U and version V becomes login,U,V.
        param["testpa"] = testpa + "," + pa;
        Debug.Log(testpa);
        Debug.Log(NetWriter.GetUrl());
        Net.Instance.Send(1999, TestCallBack, param, true);
    }

    public void TestCallBack(ActionResult result)
    {
        // Cleared before dispatch so the handlers below, such as the getnowserver retry, can send
        // again.
        issending = false;
        string testpa = result.Get<string>("testpa");
        int actionstatus = result.Get<int>("actionstatus");
        // Status 404 is treated as a disconnect: SGManager.Diaoxian handles it and no action
        // handler runs.
        if (actionstatus == 404)
        {
            SGManager._instance.Diaoxian();
            return;
        }
        string pstr = result.Get<string>("pstr");
        string pstr2 = result.Get<string>("pstr2");
        string pstr3 = result.Get<string>("pstr3");
        string pstr4 = result.Get<string>("pstr4");
        string pstr5 = result.Get<string>("pstr5");
        if (testpa == "getnowserver")
        {
            gonggao1 = pstr4;
            gonggao2 = pstr5;
            if (actionstatus == 1 || actionstatus == 2)
            { 
                // An empty server string triggers a second request with server 0, asking for a
                // default.
                if (pstr != string.Empty)
                {
                    InitMain(new ServerInfo(pstr));
                }
                else
                {
                    SetAction1999("getnowserver", 0 + "," + PlayerPrefs.GetString("sgbanben"));
                }
            }
            else if (actionstatus == 10)
            {
                FriendsManager._instance.SetTip(pstr);
                // Status 10 shows a tip and sets the store flag; status 11 shows the tip only.
                FriendsManager._instance.toAppleStore = true;
            }
            else if (actionstatus == 11)
            {
                FriendsManager._instance.SetTip(pstr);
            }
        }
        else if (testpa == "getserverlist")
        {
            if (pstr != string.Empty)
            {
                List<ServerInfo> slist = new List<ServerInfo>();
                // Servers are separated by '|' and each is parsed by ServerInfo.
                string[] pstrs = pstr.Split('|');
                foreach (string si in pstrs)
                {
                    slist.Add(new ServerInfo(si));
                }
                OpenServerList(slist);
            }
           
        }
        else if (testpa == "login")
        {
            if (actionstatus == 1)
            {
                // Status 1 means an existing character: skill info is reloaded from the
                // '|'-separated pstr2 entries and the game opens. Status 2 does the same but opens
                // character creation.
                if (pstr2 != string.Empty)
                {
                    SGManager._instance.wujiangskillinfo.Clear();
                    string[] spstr = pstr2.Split('|');
                    foreach (string s in spstr)
                    {
                        SGManager._instance.wujiangskillinfo.Add(new WujiangInfoSkill(s));
                    }
                }
                EnterGame();
            }
            else if (actionstatus == 2)
            {
                if (pstr2 != string.Empty)
                {
                    SGManager._instance.wujiangskillinfo.Clear();
                    string[] spstr = pstr2.Split('|');
                    foreach (string s in spstr)
                    {
                        SGManager._instance.wujiangskillinfo.Add(new WujiangInfoSkill(s));
                    }
                }
                EnterCreate();
            }
            else if (actionstatus == 10)
            {
                AllSTipManager._instance.Add(pstr);
            }
        }
        else if (testpa == "bindid")
        {
            if (actionstatus == 1)
            {
                // On success pstr holds id,psw.
                string[] spstr = pstr.Split(',');
                BindIdOver(spstr[0], spstr[1]);
            }
            else
            {
                AllSTipManager._instance.Add(pstr);
            }
        }
        else if (testpa == "idlogin")
        {
            if (actionstatus == 1)
            {
                // pstr holds id,psw,uuid; it is saved only when logging in from the change-account
                // panel, otherwise the stored values stay.
                string[] spstr = pstr.Split(',');
                if (ischange)
                {
                    PlayerPrefs.SetString("sanguoid", spstr[0]);
                    PlayerPrefs.SetString("sanguopsw", spstr[1]);
                    PlayerPrefs.SetString("sanguouuid", spstr[2]);
                }
                if (pstr2 != string.Empty)
                {
                    SGManager._instance.wujiangskillinfo.Clear();
                    string[] sps = pstr2.Split('|');
                    foreach (string s in sps)
                    {
                        SGManager._instance.wujiangskillinfo.Add(new WujiangInfoSkill(s));
                    }
                }
                EnterGame();
            }
            else if (actionstatus == 10)
            {
                AllSTipManager._instance.Add(pstr);
            }
            else if (actionstatus == 110)
            {
                // Status 110 means the account is frozen: pstr is the release time, and the tip
                // counts down from now in days, hours, minutes and seconds.
                TimeSpan ts = SGManager.GetCurrentDateTime(pstr) - SGManager.GetNowTime();
                FriendsManager._instance.SetTip("你的帐号已被冻结，将于" + ts.Days + "天" + ts.Hours + "时" + ts.Minutes + "分" + ts.Seconds + "秒后解除冻结");
            }
        }
        else if (testpa == "createsure")
        {
            if (actionstatus == 1)
            {
                // Status 1 opens the game; any other status shows pstr as the message.
                EnterGame();
            }
            else
            {
                AllSTipManager._instance.Add(pstr);
            }
        }

    }

}
