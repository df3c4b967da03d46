/*
 * Models one general: base stats, jh-prefixed stats, six Jianghun slots, four skill strings and
 * identity fields, built from '_'-separated data. The single-string constructor resolves Jianghun
 * by id through SGManager and then merges skill templates via WujiangInfoSkill. The (string,
 * string) constructor instead reads embedded Jianghun after ':' and skips the template step. The
 * valuation helpers expect skill strings in the '='-separated form that IsSkillMan parses, with
 * segment 1 as the learned level.
 */
using UnityEngine;

public class Wujiang
{
    public string id;
    public string name;
    public int level;
    public int star;
    public int isJuexing;
    public int exp;
    public string ur;

    public int str;
    public int def;
    public int hp;
    public int spd;
    public int crt;
    public int crtd;
    public int hit;
    public int resist;

    public int jhstr;
    public int jhdef;
    public int jhhp;
    public int jhspd;
    public int jhcrt;
    public int jhcrtd;
    public int jhhit;
    public int jhresist;

    public string jianghun;
    /// <summary>
    /// Always six slots; a null slot means empty, which IsEquipedJianghun relies on.
    /// </summary>
    public Jianghun[] jianghunlist = new Jianghun[6];
    public string skill1;
    public string skill2;
    public string skill3;
    public string skillsp;
    public int wujiangid;
    public int islocked;
    public string pro;
    public string zhenying;
    public int zhandouli;
    public string juexinginfo;
    public bool isSelect;
    public Wujiang()
    {
    }
    /// <summary>
    /// Sets only name and, for three specific name literals, ur; every other field keeps its
    /// default, so ur stays null for any other name.
    /// </summary>
    public Wujiang(string info, bool isjh)
    {
        name = info;
        if (name == "金魂x50")
        {
            ur = "SSR";
        }
        else if (name == "原魂x50")
        {
            ur = "SP";
        }
        else if (name == "残魂x5")
        {
            ur = "SR";
        }
    }
    /// <summary>
    /// Indices 18 to 23 are Jianghun ids looked up through SGManager, so SGManager._instance must
    /// be initialised first; index 36 (wujiangid) then selects the skill template.
    /// </summary>
    public Wujiang(string info)
    {
        string[] infos = info.Split('_');
        id = infos[0];
        name = infos[1];
        level = int.Parse(infos[2]);
        star = int.Parse(infos[3]);
        exp = int.Parse(infos[4]);
        isJuexing = int.Parse(infos[5]);
        str = int.Parse(infos[6]);
        def = int.Parse(infos[7]);
        hp = int.Parse(infos[8]);
        spd = int.Parse(infos[9]);
        crt = int.Parse(infos[10]);
        crtd = int.Parse(infos[11]);
        hit = int.Parse(infos[12]);
        resist = int.Parse(infos[13]);
        skill1 = infos[14];
        skill2 = infos[15];
        skill3 = infos[16];
        skillsp = infos[17];
        jianghunlist[0] = SGManager._instance.GetJianghunById(infos[18]);
        jianghunlist[1] = SGManager._instance.GetJianghunById(infos[19]);
        jianghunlist[2] = SGManager._instance.GetJianghunById(infos[20]);
        jianghunlist[3] = SGManager._instance.GetJianghunById(infos[21]);
        jianghunlist[4] = SGManager._instance.GetJianghunById(infos[22]);
        jianghunlist[5] = SGManager._instance.GetJianghunById(infos[23]);
        jhstr = int.Parse(infos[24]);
        jhdef = int.Parse(infos[25]);
        jhhp = int.Parse(infos[26]);
        jhspd = int.Parse(infos[27]);
        jhcrt = int.Parse(infos[28]);
        jhcrtd = int.Parse(infos[29]);
        jhhit = int.Parse(infos[30]);
        jhresist = int.Parse(infos[31]);
        jianghun = infos[32];
        juexinginfo = infos[33];
        ur = infos[34];
        islocked = int.Parse(infos[35]);
        wujiangid = int.Parse(infos[36]);
        pro = infos[37];
        zhenying = infos[38];
        zhandouli = int.Parse(infos[39]);
        // When no template exists, the skill strings stay exactly as received.
        WujiangInfoSkill wis = SGManager._instance.GetWujiangskillInfoByWujiangid(wujiangid);
        if (wis != null)
        {
            wis.GetWujiangByWujiang(this);
        }
    }

    public Wujiang(string info,string ismingpian)
    {
        Debug.Log(info);
        // strs[0] carries the same 40 fields as the single-string form, and strs[1] to strs[6]
        // each hold one serialized Jianghun, or are empty for an empty slot; infos[18] to
        // infos[23] are not read here.
        string[] strs = info.Split(':');
        string[] infos = strs[0].Split('_');
        id = infos[0];
        name = infos[1];
        level = int.Parse(infos[2]);
        star = int.Parse(infos[3]);
        exp = int.Parse(infos[4]);
        isJuexing = int.Parse(infos[5]);
        str = int.Parse(infos[6]);
        def = int.Parse(infos[7]);
        hp = int.Parse(infos[8]);
        spd = int.Parse(infos[9]);
        crt = int.Parse(infos[10]);
        crtd = int.Parse(infos[11]);
        hit = int.Parse(infos[12]);
        resist = int.Parse(infos[13]);
        skill1 = infos[14];
        skill2 = infos[15];
        skill3 = infos[16];
        skillsp = infos[17];
        jianghunlist[0] = strs[1] == string.Empty ? null : new Jianghun(strs[1]);
        jianghunlist[1] = strs[2] == string.Empty ? null : new Jianghun(strs[2]);
        jianghunlist[2] = strs[3] == string.Empty ? null : new Jianghun(strs[3]);
        jianghunlist[3] = strs[4] == string.Empty ? null : new Jianghun(strs[4]);
        jianghunlist[4] = strs[5] == string.Empty ? null : new Jianghun(strs[5]);
        jianghunlist[5] = strs[6] == string.Empty ? null : new Jianghun(strs[6]);
        jhstr = int.Parse(infos[24]);
        jhdef = int.Parse(infos[25]);
        jhhp = int.Parse(infos[26]);
        jhspd = int.Parse(infos[27]);
        jhcrt = int.Parse(infos[28]);
        jhcrtd = int.Parse(infos[29]);
        jhhit = int.Parse(infos[30]);
        jhresist = int.Parse(infos[31]);
        jianghun = infos[32];
        juexinginfo = infos[33];
        ur = infos[34];
        islocked = int.Parse(infos[35]);
        wujiangid = int.Parse(infos[36]);
        pro = infos[37];
        zhenying = infos[38];
        zhandouli = int.Parse(infos[39]);
    }

    /// <summary>
    /// True as soon as any of the six slots is non-null.
    /// </summary>
    public bool IsEquipedJianghun()
    {
        bool output = false;
        foreach (Jianghun j in jianghunlist)
        {
            if (j != null)
            {
                output = true;
                break;
            }
        }
        return output;
    }

    public void Init()
    {
        // skill3 and skillsp are then set to copies of skill1, and jianghun gets a fixed value; no
        // other field changes.
        skill1 = "大义|1|dantidmg+1duan+0+100+对单体目标造成攻击100%的伤害+0+|dantidmg+1duandestr205+0+100+对单体目标造成攻击100%的伤害并50%几率降低目标20%攻击持续2回合+0+50%几率降低目标20%攻击持续2回合" +
            "|dantidmg+1duandestr20+0+100+对单体目标造成攻击100%的伤害并降低目标20%攻击持续2回合+0+几率提升为100%" +
            "|dantidmg+1duandestr40+0+100+对单体目标造成攻击100%的伤害并降低目标40%攻击持续2回合+0+降低目标攻击提升为40%" +
            "|dantidmg+1duandestr40+0+120+对单体目标造成攻击120%的伤害并降低目标40%攻击持续2回合+0+技能伤害提升20%";
        skill2 = "真龙护体|2|beidong+zhenlong+0+100+受到攻击时有10％几率触发对敌方全体造成攻击100%的伤害+0+" +
            "|beidong+zhenlong2+0+100+受到攻击时有10％几率触发对敌方全体造成攻击100%的伤害并有10%概率眩晕敌人一回合+0+造成伤害时有10%几率眩晕敌人一回合" +
            "|beidong+zhenlong2+0+110+受到攻击时有10％几率触发对敌方全体造成攻击110%的伤害并有10%概率眩晕敌人一回合+0+技能伤害提升10%" +
            "|beidong+zhenlong2+0+120+受到攻击时有10％几率触发对敌方全体造成攻击120%的伤害并有10%概率眩晕敌人一回合+0+技能伤害提升10%" +
            "|beidong+zhenlong3+0+120+受到攻击时有10％几率触发对敌方全体造成攻击120%的伤害并有20%概率眩晕敌人一回合+0+眩晕几率提升至20%";
        skill3 = skill1;
        skillsp = skill1;
        jianghun = "应龙";
    }
    //获取武将身价
    public int GetJiaquan()
    {
        // Adds a rank base (SSR 400000 down to N 100000, and 0 for any other ur such as "SP"),
        // 2000 per step of (level - 1) + star * 5, 500000 per isJuexing and 100 per wujiangid.
        // Example: SR, level 10, star 2, isJuexing 1, wujiangid 15 gives 300000 + 38000 + 500000 +
        // 1500 = 839500.
        int output = 0;
        //根据品级算身价
        if (ur == "SSR")
        {
            output = 400000;
        }
        else if (ur == "SR")
        {
            output = 300000;
        }
        else if (ur == "R")
        {
            output = 200000;
        }
        else if (ur == "N")
        {
            output = 100000;
        }
        //根据等级算身价
        output += ((level - 1) + star * 5) * 2000;
        //根据觉醒算身价
        output += isJuexing * 500000;
        output += wujiangid * 100;
        return output;
    }
    /// <summary>
    /// 英魂身价 
    /// </summary>
    public int GetJiaquan(string s)
    {
        // The rank base runs the other way here (SSR 100000 up to N 400000), and awakening adds
        // nothing. The name checks below are exclusive and s == name is tested first: a match adds
        // 1000000 unless every skill is full.
        int output = 0;
        //根据品级算身价
        if (ur == "SSR")
        {
            output = 100000;
        }
        else if (ur == "SR")
        {
            output = 200000;
        }
        else if (ur == "R")
        {
            output = 300000;
        }
        else if (ur == "N")
        {
            output = 400000;
        }
        //根据等级算身价
        output += ((level - 1) + star * 5) * 2000;
        output += wujiangid * 100;
        if (s == name)
        {
            if (IsAllskillMan())
            {

            }
            else
            {
                output += 1000000;
            }
        }
        else if (name == "校尉")
        {
            output += 10000;
        }
        else if (name == "年迈校尉")
        {
            output += 10000;
        }
        else if (name == "精英校尉")
        {
            // "精英校尉" discards everything computed above and returns 0.
            output = 0;
        }
        else if (name == "百炼校尉")
        {
            // "百炼校尉" is worth 0 when its three non-special skills are full, and otherwise gets
            // 900000 on top.
            if (IsAllskillNoSPMan())
            {
                output = 0;
            }
            else
            {
                output += 900000;
            }
        }
        return output;
    }

    //获取培养经验
    public int GetPeiyangExp()
    {
        // Base is level * 515 + 5920, e.g. 11070 at level 10. "年迈校尉" multiplies that by 15
        // (166050), and names other than the three listed get two thirds with integer division
        // (7380).
        if (name == "校尉")
        {
            return (level * 515) + 5920;
        }
        else if (name == "年迈校尉")
        {
            return ((level * 515) + 5920) * 15;
        }
        else if (name == "精英校尉")
        {
            return (level * 515) + 5920;
        }
        else
        {
            return ((level * 515) + 5920) * 2 / 3;
        }
    }
    //获取武将可升到的等级
    public int WillLvupNum(int ex)
    {
        // Spends ex level by level using SGManager's cost for the current level and name. The loop
        // stops once num passes 40, which also bounds it if the cost is zero. The result is then
        // capped at star * 5 + 10, so a star 3 general with enough exp for level 30 reports 25.
        int num = level;
        while (ex >= SGManager._instance.GetExpByLevel(num, name))
        {
            ex -= SGManager._instance.GetExpByLevel(num, name);
            num++;
            if (num > 40)
            {
                Debug.Log("break");
                break;
            }
        }
        if (num > star * 5 + 10)
        {
            num = star * 5 + 10;
        }
        return num;
    }


    //是否技能已学等于满级别
    public bool IsSkillMan(string skill)
    {
        // An empty skill counts as full, and before awakening an argument equal to skill2 or
        // skillsp counts as full whatever its level. Otherwise segment 1 is the learned level, and
        // full means it reaches the segment count minus 2: "x=3=a=b=c" has 5 segments, so level 3
        // is full. A non-empty skill needs at least two segments with an integer second one, or
        // the indexing or parse throws.
        if (skill == string.Empty)
        {
            return true;
        }
        if (isJuexing == 0)
        {
            if (skill2 == skill || skillsp == skill)
            {
                return true;
            }
        }
        string[] infos = skill.Split('=');
        int num = infos.Length - 2;
        if (int.Parse(infos[1]) >= num)
        {
            return true;
        }
        return false;
    }

    //判断武将技能是否已满
    public bool IsAllskillMan()
    {
        // Checks skill1, skill2, skill3 and skillsp in order and stops at the first that is not
        // full.
        if (!IsSkillMan(skill1))
        {
            return false;
        }
        if (!IsSkillMan(skill2))
        {
            return false;
        }
        if (!IsSkillMan(skill3))
        {
            return false;
        }
        if (!IsSkillMan(skillsp))
        {
            return false;
        }
        return true;
    }
    //判断武将技能是否已满
    public bool IsAllskillNoSPMan()
    {
        // Same as IsAllskillMan but leaves skillsp out, which is what the "百炼校尉" branch of
        // GetJiaquan(string) uses.
        if (!IsSkillMan(skill1))
        {
            return false;
        }
        if (!IsSkillMan(skill2))
        {
            return false;
        }
        if (!IsSkillMan(skill3))
        {
            return false;
        }
        return true;
    }
}
