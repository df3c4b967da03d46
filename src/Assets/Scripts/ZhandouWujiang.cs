/*
 * Models one combatant in a turn-based battle: base stats, four skills and a list of timed buffs,
 * plus the logic for everything it does and suffers. Units come from a level-scaled comma record,
 * from the '|'/'+' snapshot that ZdwjToString writes, or from defaults, and the Get* methods fold
 * buffs, passives and ZhandouManager auras into live stats. SkillUse is the hub: it spends points,
 * resolves a target through Zhandou._instance, applies the effect chosen by skill type and
 * smalltype, logs ZhandouAction records, ticks buffs, then fires queued reactions such as
 * counterattacks and revives. The roster, the team point pools and the action log all live on that
 * shared Zhandou singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
/// <summary>
/// Every field is public and other units change them directly during a cast: an attacker edits the
/// target's buffs, hpnow, hpmaxnow and atbar, and a defender's reflection or guard can change the
/// attacker's state in the middle of the attacker's own SkillUse.
/// </summary>
public class ZhandouWujiang{
    /// <summary>
    /// Identifier that only travels through the snapshot format, as field 18 of the '+' header; no
    /// logic in this class reads it.
    /// </summary>
    public string id;
    /// <summary>
    /// Side marker. In pve and tve battles IsTeamMate puts codes below 10 on one side and codes of
    /// 10 and up on the other, and in other battle types it requires exact equality. Codes of 10
    /// and up also select the unit's own cp pool in CanUseSkill, CPUp, CPDown and GetCp, and they
    /// trigger the max-hp cut on every hit. Some helpers (AdStr, Latiao, AdYuanjun, and the aoe
    /// taunt, sleep and shield branches) compare teamcode directly instead of calling IsTeamMate.
    /// </summary>
    public int teamcode;
    /// <summary>
    /// Slot identity. Buffs that point at another unit (chaofeng, jiuzhu, jiangji, hunluan,
    /// xuanyun, shuimian) store the source's poscode, Zhandou.GetWJByPoscode resolves it back, and
    /// a self-applied buff is detected by comparing poscodes. Dead also calls
    /// Zhandou.RemoveZWJByCode for slots 11 and 12.
    /// </summary>
    public int poscode;
    /// <summary>
    /// Action gauge. A unit is ready at 1000000, which is when NeedTimeToAt returns 0. AtChange
    /// fills it by ticks times speed, while AtAd and AtDe shift it by a raw amount, so the common
    /// 300000 step is 30% of a full bar.
    /// </summary>
    public int atbar;
    /// <summary>
    /// Compared only against "normal" and "dead". Any other value, including the null left by the
    /// comma constructor, counts as neither, so checks written as != "dead" and == "normal" can
    /// give different answers for the same unit.
    /// </summary>
    public string status;
    public string name;
    public int isJuexing;
    public int str;
    public int def;
    /// <summary>
    /// hp is the base maximum, hpmaxnow is the current maximum that DeHpmax lowers, and hpnow is
    /// the current value, which DeHp and AdHp keep within 0..hpmaxnow. 称帝 compares against hp,
    /// while every other percentage check uses hpmaxnow.
    /// </summary>
    public int hp;
    public int hpmaxnow;
    public int hpnow;
    public int spd;
    /// <summary>
    /// crt is a percent chance compared with Random.Range(0,100), so any value of 100 or more
    /// always crits. crtd is the crit multiplier in percent, so 150 means 1.5x.
    /// </summary>
    public int crt;
    public int crtd;
    /// <summary>
    /// hit and resist scale every chance-based effect as mz*(100+hit)/(100+resist). With mz 20, hit
    /// 50 and resist 25 the chance is 20*150/125 = 24%.
    /// </summary>
    public int hit;
    public int resist;
    /// <summary>
    /// Selects battle-wide traits by exact string match in the damage and heal code: bonus damage,
    /// lifesteal, reflection, control on hit and a heal bonus. It is not one of the skill slots.
    /// </summary>
    public string jianghun;
    /// <summary>
    /// Each buff has a type string, a numeric str and a time counter. Stat getters sum str by type,
    /// and BuffDeTime counts time down and drops entries at 0. A time of 100 or more is never
    /// counted down there, which is how stack and aura buffs stay permanent.
    /// </summary>
    public List<Buff> buffs = new List<Buff>();
    /// <summary>
    /// skill1 is the normal attack used by NormalAttack, Fanji and the follow-up strikes. skill2
    /// holds the passive that most on-hit and on-damaged checks read by skillname or smalltype.
    /// skill3 and skillsp are further actives, and several getters also read effects from skillsp.
    /// </summary>
    public ZhandouSkill skill1;
    public ZhandouSkill skill2;
    public ZhandouSkill skill3;
    public ZhandouSkill skillsp;
    /// <summary>
    /// Per-battle budgets. Each 青龙 counterattack or 浑身是胆 trigger spends one, and this class only
    /// ever decrements them, so from this code each trigger fires at most twice per unit.
    /// </summary>
    public int qinglongnum=2;
    public int hunshennum=2;
    public string pro;//职业
    public string zhenying;
    public string jianghuntexiao;
    public string zhuanjingtexiao;
    /// <summary>
    /// Per-unit skill points. Units with teamcode 10 or more spend only this. Player units in team
    /// 1, or any player unit in pve, spend it against needcd alongside the shared team1cp pool.
    /// CPUp caps it at 3 and CPDown floors it at 0.
    /// </summary>
    public int cp;

    /// <summary>
    /// Latches set when the unit makes its single 救主 guard strike or its single 真龙护体 burst. Nothing
    /// in this class clears them, so each effect fires once per unit.
    /// </summary>
    public bool isJiuzhu=false;
    public bool iszhenlong = false;
    
    /// <summary>
    /// Builds an enemy from a comma record of name, lookup key and level. The key fetches a comma
    /// stat line from SGManager whose fields 1 to 13 are jianghun, hp, str, def, spd, crt, crtd,
    /// hit, resist and four skill names. teamcode, poscode, status, atbar and cp keep their
    /// defaults here.
    /// </summary>
    public ZhandouWujiang(string d,string type)
    {
        Debug.Log(d);
        string[] strs = d.Split(',');
        name = strs[0];
        int tcnow = int.Parse(strs[2]);
        string inf = SGManager._instance.GetEnemyinfoByName(strs[1]);
        string[] strs2 = inf.Split(',');
        jianghun = strs2[1];
        // Level 60 makes the power 1, so hp is just the record value over 1.1. At level 50 an hp
        // of 11000 becomes 11000/1.041^10/1.1, about 11000/1.4945/1.1 or 6691. Levels above 60
        // make the exponent negative and so raise the stat. str and def use steeper and gentler
        // bases (1.0528 and 1.0305), so they fall off at different rates.
        hp = (int)(int.Parse(strs2[2]) / Mathf.Pow(1.041f, 60-tcnow)/1.1f);
        hpmaxnow = hp;
        hpnow = hp;
        str = (int)(int.Parse(strs2[3]) / Mathf.Pow(1.0528f, 60 - tcnow) / 1.1f);
        def = (int)(int.Parse(strs2[4]) / Mathf.Pow(1.0305f, 60 - tcnow) / 1.1f);
        spd = int.Parse(strs2[5]);
        crt = int.Parse(strs2[6]);
        crtd = int.Parse(strs2[7]);
        hit = int.Parse(strs2[8]);
        resist = int.Parse(strs2[9]);
        // Fields 10 to 13 are skill names, not skill records; SGManager turns each name into the
        // text that ZhandouSkill parses.
        skill1 = new ZhandouSkill(SGManager._instance.GetSkillinfoByName(strs2[10]));
        skill2 = new ZhandouSkill(SGManager._instance.GetSkillinfoByName(strs2[11]));
        skill3 = new ZhandouSkill(SGManager._instance.GetSkillinfoByName(strs2[12]));
        skillsp = new ZhandouSkill(SGManager._instance.GetSkillinfoByName(strs2[13]));
    }
    /// <summary>
    /// Rebuilds a unit from the text that ZdwjToString produces, so the two must keep the same
    /// field order. Sections are split on '|': section 0 is 23 '+' fields (teamcode through
    /// zhuanjingtexiao), sections 1 to 4 are the four skills, and every later section is one buff.
    /// </summary>
    public ZhandouWujiang(string info) {
        Debug.Log(info);
        string[] strs = info.Split('|');
        string[] strx = strs[0].Split('+');
        teamcode = int.Parse(strx[0]);
        poscode = int.Parse(strx[1]);
        atbar = int.Parse(strx[2]);
        status = strx[3];
        name = strx[4];
        isJuexing = int.Parse(strx[5]);
        str = int.Parse(strx[6]);
        def = int.Parse(strx[7]);
        hp = int.Parse(strx[8]);
        hpmaxnow = int.Parse(strx[9]);
        hpnow = int.Parse(strx[10]);
        spd = int.Parse(strx[11]);
        crt = int.Parse(strx[12]);
        crtd = int.Parse(strx[13]);
        hit= int.Parse(strx[14]);
        resist = int.Parse(strx[15]);
        jianghun = strx[16];
        cp = int.Parse(strx[17]);
        id = strx[18];
        pro = strx[19];
        zhenying = strx[20];
        jianghuntexiao= strx[21];
        zhuanjingtexiao = strx[22];
        skill1 = new ZhandouSkill(strs[1]);
        skill2 = new ZhandouSkill(strs[2]);
        skill3 = new ZhandouSkill(strs[3]);
        skillsp = new ZhandouSkill(strs[4]);

        buffs.Clear();
        // A unit without buffs is serialised with a trailing '|', which leaves an empty section 5.
        // Checking for that stops an empty string from being parsed as a Buff.
        if (strs[5] != string.Empty) {
            // Every section from 5 on is taken as a buff, so buff and skill text must never
            // contain '|'.
            for (int i = 5; i < strs.Length; i++) {
                Buff tb = new Buff(strs[i]);
                buffs.Add(tb);
            }
        }

    }
    /// <summary>
    /// Creates a unit for team tc in slot pc with fixed stats: 1000 str, 0 def, 10000 hp, 50% crit
    /// and 150% crit damage. An empty name, jianghun or skill argument falls back to a built-in
    /// default. Speed is 240, or 230 for team 10, and then a per-slot override wins, so slot 2
    /// gives 275 even for team 10.
    /// </summary>
    public ZhandouWujiang(int tc,int pc, string n = "", string jh = "", string s1 = "", string s2 = "", string s3 = "", string s4 = "") {
        teamcode = tc;
        poscode = pc;
        atbar = 0;
        status = "normal";
        name = n;
        if (n == string.Empty)
        {
            name = "孙权";
        }
        isJuexing = 1;
        str = 1000;
        // With def 0, every percentage def buff multiplies zero, so GetDef returns 0 for these
        // units whatever buffs they hold.
        def = 0;
        hp = 10000;
        hpmaxnow = 10000;
        hpnow = 10000;
        spd = 240;
        if (tc == 10) {
            spd = 230;
        }
        if (pc == 2) {
            spd = 275;
        }
        if (pc == 7) {
            spd = 295;
        }
        if (pc == 3) {
            spd = 180;
        }
        if (pc == 4) {
            spd = 225;
        }
        if (pc == 8)
        {
            spd = 190;
        }
        if (pc == 9)
        {
            spd = 185;
        }
        crt = 50;
        crtd = 150;
        hit = 0;
        resist = 0;
        if (jh == string.Empty)
        {
            jianghun = "伏羲";
        }
        else {
            jianghun = jh;
        }
        cp = 0;
        if (s1 == string.Empty)
        {
            skill1 = new ZhandouSkill("猛击+dantidmg+1duan+0+100+对单体目标造成攻击100%的伤害+0");
        }
        else
        {
            skill1 = new ZhandouSkill(s1);
        }
        if (s2 == string.Empty)
        {
            skill2 = new ZhandouSkill("治疗+huifu+danti+1+20+回复单体目标最大兵力40%兵力+0");
        }
        else
        {
            skill2 = new ZhandouSkill(s2);
        }
        if (s3 == string.Empty)
        {
            skill3 = new ZhandouSkill("三连斩+dantidmg+3duan+0+80+连续三次打击+0");
        }
        else
        {
            skill3 = new ZhandouSkill(s3);
        }
        if (s4 == string.Empty)
        {
            skillsp = new ZhandouSkill("鬼哭神嚎+aoedmg+3duan+0+50+对敌方全体造成50%伤害+0");
        }
        else
        {
            skillsp = new ZhandouSkill(s4);
        }
        buffs.Clear();
    }
    /// <summary>
    /// Membership test against a fixed set of names by exact string equality. It reads nothing but
    /// name, and every name outside the three lists returns false.
    /// </summary>
    public bool IsSp() {
        if (name == "曹操" || name == "曹仁" || name == "蚩尤" || name == "典韦" || name == "董卓" || name == "高顺" ||
            name == "关羽" || name == "郭嘉" || name == "华雄" || name == "李儒" || name == "刘备" || name == "吕布" ||
            name == "张郃" || name == "青龙" || name == "白虎" || name == "朱雀" || name == "玄武" ) {
            return true;
        }
        if (name == "女娲" || name == "盘古" || name == "庞统" || name == "孙策" || name=="孙坚" || name == "夏侯惇" || name == "夏侯渊" 
            || name == "许褚" || name == "袁术" || name == "张飞" || name == "张辽" || name == "赵云" || name == "周瑜" 
            || name == "诸葛亮" || name == "祝融") {
            return true;
        }
        if (name == "张角" || name == "张梁" || name == "张宝" ) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the key used for the unit's portrait. The default comes from pro rather than from
    /// name, and six special names borrow another name instead.
    /// </summary>
    public string GetIcon() {
        string ics = pro;
        if (name == "上古英雄") {
            ics = "刘备";
        }
        if (name == "上古悍将") {
            ics = "赵云";
        }
        if (name == "上古勇者") {
            ics = "吕布";
        }
        if (name == "上古奸雄") {
            ics = "曹操";
        }
        if (name == "上古贤者") {
            ics = "诸葛亮";
        }
        if (name == "上古祭司长") {
            ics = "李儒";
        }
        return ics;
    }

    /// <summary>
    /// Writes the snapshot that the '|' constructor reads: a 23-field '+' header, four skill
    /// sections, and then BuffsToString. The '|' after skillsp is always written, so a buffless
    /// unit ends in '|' and parses back with an empty fifth section, which means no buffs. Any
    /// field that contains '+' or '|' would shift every later field when the text is read back.
    /// </summary>
    public string ZdwjToString(){
        string Str = string.Empty;
        Str += teamcode+"+"+poscode+"+"+atbar+"+"+status+"+"+name+"+"+isJuexing+"+"+str+"+"+def+"+"+hp+"+"+hpmaxnow+"+"+hpnow
            + "+" +spd+ "+" + crt + "+" + crtd + "+" + hit + "+" + resist + "+"+jianghun+"+"+cp+"+"+id+"+"+pro+ "+" + zhenying+ "+" + jianghuntexiao+ "+" + zhuanjingtexiao + "|";
        Str += skill1.SkillToString() + "|" + skill2.SkillToString() + "|" + skill3.SkillToString() + "|" + skillsp.SkillToString() + "|";
        Str += BuffsToString();
        return Str;
    }
    /// <summary>
    /// Side test used for every ally or enemy choice. In pve and tve, units form two camps by
    /// teamcode below 10 or 10 and up, so teams 1 and 2 are allies there. In other battle types
    /// only identical teamcodes match, so teams 1 and 2 are enemies. A unit is always its own
    /// teammate. The battle type is read from ZhandouManager, while CanUseSkill and CPUp read it
    /// from Zhandou.
    /// </summary>
    public bool IsTeamMate(ZhandouWujiang zw) {
        if (ZhandouManager._instance.zhandoutype == "pve" || ZhandouManager._instance.zhandoutype == "tve") {
            if (zw.teamcode >= 10 && teamcode >= 10)
            {
                return true;
            }
            if (zw.teamcode < 10 && teamcode < 10)
            {
                return true;
            }
        }
        else {
            if (zw.teamcode == teamcode) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Speed bonuses are flat amounts. spd and spdlw buffs add their str, despd and dehuchispd
    /// subtract it, the chiyou passive adds skill2.dmg scaled by the missing-hp fraction, and a
    /// positive ZhandouManager spd aura adds on top. For example, base 240 with a +30 spd buff and
    /// a 20 despd debuff gives 250. The result is floored at 0.
    /// </summary>
    public int GetSpd() {
        int adspd = 0;
        foreach (Buff bf in buffs) {
            if (bf.type == "spd" || bf.type == "spdlw") {
                adspd += bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "despd" || bf.type == "dehuchispd")
            {
                adspd -= bf.str;
            }
        }
        if (skill2.smalltype == "chiyou") {
            // Integer missing-hp scaling: hpmaxnow 10000, hpnow 4000 and dmg 50 give 6000*50/10000
            // = 30 extra speed.
            adspd += (hpmaxnow - hpnow) * skill2.dmg / hpmaxnow;
        }
        int zhihui = ZhandouManager._instance.GetZhihui(this, "spd");
        if (zhihui > 0) {
            adspd += zhihui;
        }
        int i = spd + adspd;
        if (i < 0)
        {
            i = 0;
        }
        return i;
    }
    /// <summary>
    /// Strength mixes two kinds of bonus. adstr collects percentage points from buffs, passives and
    /// auras and is applied as adstr*str/100, while the yzyy buff adds a flat amount. For example,
    /// str 1000 with a str buff of 30, a destr of 20 and yzyy 150 gives 1000 + 150 + 10*1000/100 =
    /// 1250. Only the last yzyy buff in the list counts, because it is assigned rather than summed;
    /// AdYZYY keeps just one.
    /// </summary>
    public int GetStr() {
        int adstr = 0;
        int yzyy = 0;
        foreach (Buff bf in buffs) {
            if (bf.type == "str" || bf.type == "zuiwo" || bf.type == "danqi" || bf.type == "strsp" ||bf.type=="sstr"|| bf.type == "xiliang" || bf.type == "jibian")
            {
                adstr += bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "destr" || bf.type == "desstr")
            {
                adstr -= bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "yzyy")
            {
                yzyy = bf.str;
            }
        }
        if (skill2.smalltype == "chiyou")
        {
            adstr += (hpmaxnow - hpnow) * skill2.dmg / hpmaxnow;
        }
        if (skillsp.skillname == "命运之子") {
            int fns = ZhandouManager._instance.GetFriendsNum(this);
            adstr += skillsp.dmg * fns;
        }
        else if (skillsp.skillname == "陷阵之志") {
            if (hpnow * 100 / hpmaxnow < 50) {
                adstr += skillsp.dmg;
            }
        }else if (skillsp.skillname == "权倾朝野") {
            // Counts tenths of max hp above half. hpmaxnow 10000 and hpnow 9000 give
            // (9000-5000)*10/10000 = 4, so four times skillsp.dmg. Further below half the count
            // turns negative and lowers strength, and integer division truncates toward zero, so
            // 4500 hp gives 0.
            int gs = (hpnow - (hpmaxnow / 2)) * 10 / hpmaxnow;
            adstr += skillsp.dmg * gs;
        }else if (skillsp.skillname == "伪帝") {
            if (hpnow == hpmaxnow) {
                adstr += skillsp.dmg;
            }
        }
        //乱世奸雄
        if (ZhandouManager._instance.GetEnemyZhihui(this, "乱世奸雄") > 0)
        {
            adstr -= ZhandouManager._instance.GetEnemyZhihui(this, "乱世奸雄");
        }
        //智慧
        int zhihui = ZhandouManager._instance.GetZhihui(this, "str");
        if (zhihui > 0)
        {
            adstr += zhihui;
        }
        int i = str + yzyy + adstr * str / 100;
        if (i < 0)
        {
            i = 0;
        }
        return i;
    }
    /// <summary>
    /// Defence uses the same percentage-point scheme as strength but has no flat part: def +
    /// addef*def/100, floored at 0. For example, def 400 with a def buff of 25 and a dedef of 10
    /// gives 400 + 15*400/100 = 460. A base def of 0 stays 0 whatever the buffs.
    /// </summary>
    public int GetDef() {
        int addef = 0;
        foreach (Buff bf in buffs) {
            if (bf.type == "def" || bf.type == "defwz" || bf.type == "sdef")
            {
                addef += bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "dedef" || bf.type == "desdef")
            {
                addef -= bf.str;
            }
        }
        if (skillsp.skillname == "命运之子")
        {
            int fns = ZhandouManager._instance.GetFriendsNum(this);
            addef += skillsp.dmg * fns;
        }
        else if (skillsp.skillname == "陷阵之志")
        {
            if (hpnow * 100 / hpmaxnow < 50)
            {
                addef += skillsp.dmg;
            }
        }
        else if (skillsp.skillname == "威严毅重")
        {
            if (hpnow==hpmaxnow)
            {
                addef += skillsp.dmg;
            }
        }
        else if (skillsp.skillname == "刚直之士")
        {
            // Missing-hp scaling: at half hp with dmg 40, this adds 20 points.
            addef += (hpmaxnow-hpnow)*skillsp.dmg/hpmaxnow;
        }
        //乱世奸雄
        if (ZhandouManager._instance.GetEnemyZhihui(this, "乱世奸雄") > 0)
        {
            addef -= ZhandouManager._instance.GetEnemyZhihui(this, "乱世奸雄");
        }
        if (skill2.smalltype == "chiyou")
        {
            addef += (hpmaxnow - hpnow) * skill2.dmg / hpmaxnow;
        }
        //智慧
        int zhihui = ZhandouManager._instance.GetZhihui(this, "def");
        if (zhihui > 0)
        {
            addef += zhihui;
        }
        int i = def + addef * def / 100;
        if (i < 0) { i = 0; }
        return i;
    }
    /// <summary>
    /// Crit chance in flat percent points. crt, crtsp and zhiming buffs add, decrt subtracts, 雄姿英发
    /// or the yingzi passive add 10, and a positive crt aura adds on top. There is no clamp:
    /// callers compare the result with Random.Range(0,100), so 100 or more always crits and 0 or
    /// less never does.
    /// </summary>
    public int GetCrt() {
        int adcrt = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "crt" || bf.type=="crtsp" || bf.type == "zhiming")
            {
                adcrt += bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "decrt")
            {
                adcrt -= bf.str;
            }
        }
        if (skill2.skillname == "雄姿英发" || skill2.smalltype=="yingzi")
        {
            adcrt += 10;
        }
        int zhihui = ZhandouManager._instance.GetZhihui(this, "crt");
        if (zhihui > 0)
        {
            adcrt += zhihui;
        }
        return crt + adcrt;
    }
    /// <summary>
    /// Crit damage in percent. crtd and yongguan buffs add, decrtd subtracts, and 骁勇善战 adds
    /// skillsp.dmg. Callers multiply by the result and divide by 100, so 150 turns 1000 damage into
    /// 1500. No floor is applied.
    /// </summary>
    public int GetCrd() {
        int adcrtd = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "crtd" || bf.type == "yongguan")
            {
                adcrtd += bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "decrtd")
            {
                adcrtd -= bf.str;
            }
        }
        if (skillsp.skillname == "骁勇善战")
        {
            adcrtd += skillsp.dmg;
        }
        return crtd + adcrtd;
    }
    /// <summary>
    /// Flat hit bonus that enters every chance formula as (100+hit). Buffs add to it, 王佐之才 adds 20,
    /// and the named skill3 and skillsp effects add their dmg.
    /// </summary>
    public int GetHit() {
        int adhit = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "hit")
            {
                adhit += bf.str;
            }
        }
        foreach (Buff bf in buffs)
        {
            if (bf.type == "dehit")
            {
                adhit -= bf.str;
            }
        }
        if (skill2.skillname == "王佐之才") {
            adhit += 20;
        }
        if (skill3.skillname == "大贤良师") {
            adhit += skill3.dmg;
        }
        if (skillsp.skillname == "算无遗策") {
            adhit += skillsp.dmg;
        }
        return hit + adhit;
    }

    /// <summary>
    /// Resistance takes no buffs. It adds skill2.dmg for 黄天当立 and, for 纵横天下, twice skillsp.dmg
    /// whenever GetFriendsNum reports zero.
    /// </summary>
    public int GetResist() {
        int adresist = 0;
        if (skill2.skillname == "黄天当立") {
            adresist += skill2.dmg;
        }
        if (skillsp.skillname == "纵横天下") {
            int friend = ZhandouManager._instance.GetFriendsNum(this);
            if (friend == 0) {
                adresist += skillsp.dmg*2;
            }
        }
        return resist + adresist;
    }

    /// <summary>
    /// Ticks until the gauge fills: (1000000 - atbar) / speed with integer division, so atbar
    /// 400000 at speed 200 gives 3000. A full or overfull gauge returns 0 without reading speed.
    /// </summary>
    public int NeedTimeToAt() {
        if (atbar >= 1000000) {
            return 0;
        }
        int i = (1000000 - atbar) / GetSpd();
        return i;
    }
    /// <summary>
    /// Advances the gauge by i time ticks, each worth the current speed, so 100 ticks at speed 240
    /// add 24000.
    /// </summary>
    public void AtChange(int i) {
        atbar=atbar+i*GetSpd();
    }
    public void AtAd(int i) {
        atbar = atbar + i;
    }
    /// <summary>
    /// Pushes the gauge back by a raw amount and floors it at 0, so a 300000 push on a 200000 bar
    /// leaves 0.
    /// </summary>
    public void AtDe(int i) {
        atbar = atbar - i;
        if (atbar < 0) {
            atbar = 0;
        }
    }
    /// <summary>
    /// Start-of-turn housekeeping that runs before BuffDeTime. The 识破 passive renews its strsp and
    /// crtsp pair every turn. guixin is counted down here rather than in BuffDeTime, and when it
    /// expires, DeTongxin strips the tongxin link from every living teammate, this unit included.
    /// </summary>
    public void ZhenhuiheAtBeforeBuffDetime() {
        if (skill2.skillname == "识破")
        {
            AdShipo(skill2.dmg,true);
        }
        bool istongxinxiaoshi = false;
        // The loop runs backwards so that removing buffs[i] does not skip the next entry. Any buff
        // already at time 0 or below is dropped here too, not only guixin.
        for (int i = buffs.Count - 1; i >= 0; i--) {
            if (buffs[i].type == "guixin") {
                buffs[i].time--;
            }
            if (buffs[i].time <= 0) {
                if (buffs[i].type == "guixin") {
                    istongxinxiaoshi = true;
                }
                buffs.Remove(buffs[i]);
            }
        }
        if (istongxinxiaoshi) {
            foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
            {
                if (IsTeamMate(zw) && zw.status == "normal")
                {
                    DeTongxin(zw);
                }
            }
        }
    }
    /// <summary>
    /// Applies 援军 regeneration before the turn's buff tick. Each such buff heals this unit by its
    /// str through HuifuAction, which can crit and is cut by derest, and then loses one turn.
    /// BuffDeTime skips 援军, so it is not counted down twice.
    /// </summary>
    public void AtBeforeBuffDetime() {
        for (int i = buffs.Count - 1; i >= 0; i--) {
            if (buffs[i].type == "援军") {
                HuifuAction(this, buffs[i].str,buffs[i].type);
                buffs[i].time--;
            }
            if (buffs[i].time <= 0)
            {
                buffs.Remove(buffs[i]);
            }
        }
    }
    /// <summary>
    /// Counts every temporary buff down by one and drops it at 0. Buffs with time 100 or more are
    /// treated as permanent, and 援军, guixin and tongxin are timed by their own methods. SkillUse
    /// calls this once at the end of the caster's own action and not for counterattacks, which is
    /// what the extra turn given to self-applied buffs offsets.
    /// </summary>
    public void BuffDeTime() {
        for (int i = buffs.Count - 1; i >= 0; i--) {
            if (buffs[i].time < 100 && buffs[i].type != "援军" && buffs[i].type != "guixin" && buffs[i].type != "tongxin") {
                buffs[i].time--;
            }
            if (buffs[i].time <= 0)
            {
                buffs.Remove(buffs[i]);
            }
        }
    }
    /// <summary>
    /// JSON dump through LitJson of the public fields, including the skills and buffs.
    /// </summary>
    public string ToString()
    {
        return JsonMapper.ToJson(this);
    }
    /// <summary>
    /// Presence checks on the buff list. The taunting unit's slot is read separately by
    /// ChaofengPosc.
    /// </summary>
    public bool IsBeChaofeng() {
        foreach (Buff bf in buffs) {
            if (bf.type == "chaofeng") {
                return true;
            }
        }
        return false;
    }
    public bool IsBeShuimian() {
        foreach (Buff bf in buffs)
        {
            if (bf.type == "shuimian")
            {
                return true;
            }
        }
        return false;
    }
    public bool IsBeXuanyun() {
        foreach (Buff bf in buffs)
        {
            if (bf.type == "xuanyun")
            {
                return true;
            }
        }
        return false;
    }
    public bool IsBeHunluan()
    {
        foreach (Buff bf in buffs)
        {
            if (bf.type == "hunluan")
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Whether the unit may act on its own initiative, which gates guard strikes, huangtian
    /// retaliation and being queued for it. Death, taunt, sleep, stun, confusion and the taiping
    /// puppet buff all block it.
    /// </summary>
    public bool IsCanAt() {
        if (status == "dead")
        {
            return false;
        }
        if (IsBeChaofeng()|| IsBeShuimian()|| IsBeXuanyun() || IsBeHunluan() || Iskuilei()) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Looser test used before counterattacks. Only death, sleep and stun block it, so a taunted or
    /// confused unit can still counter, and Fanji aims a taunted one at its taunter.
    /// </summary>
    public bool IsCanAttack() {
        if (status == "dead")
        {
            return false;
        }
        if ( IsBeShuimian() || IsBeXuanyun())
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Lowers the current maximum and returns true only when it would fall to 0 or below; in that
    /// case it is pinned at 1. hpnow is not adjusted here, so it can sit above the new maximum
    /// until the next AdHp.
    /// </summary>
    public bool DeHpmax(int i)
    {
        hpmaxnow -= i;
        if (hpmaxnow > 0)
        {
            return false;
        }
        else
        {
            hpmaxnow = 1;
        }
        return true;
    }
    /// <summary>
    /// Applies damage and reports death: it returns true and clamps hpnow to 0 when hp falls to 0
    /// or below. First it wakes the unit by removing one shuimian buff, even for 0 damage. It does
    /// not call Dead; each caller does that when this returns true.
    /// </summary>
    public bool DeHp(int i)
    {
        RemoveBuff("shuimian");
        hpnow = hpnow - i;
        if (hpnow > 0)
        {
            return false;
        }
        else
        {
            hpnow = 0;
        }
        return true;
    }
    /// <summary>
    /// Heals up to the current maximum and returns the amount actually added. For example, hpnow
    /// 9500, hpmaxnow 10000 and i 1000 give hpnow 10500 and an overflow of 500, so the result is
    /// 1000 - 500 = 500 and hpnow becomes 10000.
    /// </summary>
    public int AdHp(int i)
    {
        int overi = i;
        hpnow = hpnow + i;
        if (hpnow > hpmaxnow)
        {
            overi = hpnow - hpmaxnow;
            overi = i - overi;
            hpnow = hpmaxnow;
        }
        return overi;
    }
    /// <summary>
    /// Removes only one matching buff, searching from the end, so the most recently added instance
    /// goes first and stacked types such as zuiwo lose a single stack.
    /// </summary>
    public void RemoveBuff(string type) {
        for (int i = buffs.Count - 1; i >= 0; i--) {
            if (buffs[i].type == type) {
                buffs.Remove(buffs[i]);
                break;
            }
        }
    }
    
    /// <summary>
    /// Death handling. First, every unit taunted by this one is freed. Teammates lose tongxin if
    /// this unit held guixin, and lose jiuzhu if this unit's passive is 救主. The bugan and zaiqi
    /// count must be read before buffs.Clear: with four stacks, a fuhuo buff is left on the dead
    /// unit, and SkillUse's closing loop revives any dead unit whose buff list is not empty.
    /// </summary>
    public void Dead() {
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
            if (zw.IsBeChaofeng() && zw.ChaofengPosc() == poscode) {
                zw.RemoveBuff("chaofeng");
            }
            if (zw.IsTeamMate(this) && GetBuffByType("guixin")!=null)
            {
                zw.RemoveBuff("tongxin");
            }
            if (zw.IsTeamMate(this) && skill2.skillname == "救主")
            {
                zw.RemoveBuff("jiuzhu");
            }
        }
        status = "dead";
        int bujie = 0;
        if (GetBuganNum() == 4) {
            bujie = 1;
        }
        buffs.Clear();
        if (bujie == 1) {//不竭
            Buff b = new Buff("fuhuo+1+1+def");
            buffs.Add(b);
        }
        if (poscode == 11 || poscode == 12)
        {
            Zhandou._instance.RemoveZWJByCode(poscode);
        }
    }
    /// <summary>
    /// Runs this unit's skill2 passive against a target it is hitting. It returns true when a
    /// control effect from that passive was resisted.
    /// </summary>
    public bool BeidongSkillXiaoguo(ZhandouWujiang target) {
        return BeidongSkillAction(skill2, target);
    }

    public string BeAttackBeidongSkillXiaoguo(ZhandouWujiang target)
    {
        return BeAttackBeidongSkillAction(skill2,target);
    }
    /// <summary>
    /// On-hit passive effects for passives of type "beidong", chosen by smalltype. Only the
    /// xuanyun, zhidi and weizhenhuairu branches can report a resist; the others apply their effect
    /// unconditionally or on their own roll.
    /// </summary>
    public bool BeidongSkillAction(ZhandouSkill zs,ZhandouWujiang target) {
        bool isdikang = false;
        if (zs.type == "beidong") {
            if (zs.smalltype == "xuanyun")
            {
                isdikang = !Xuanyun(zs.dmg, target, 1);
            }
            else if (zs.smalltype == "zhidi") {
                // zhidi lowers the target's crit by skill2.dmg for 1 turn at a base chance of 100,
                // then gives the attacker the same amount of crit. That buff lasts 2 turns because
                // AdCrt adds a turn when the target is the caster itself.
                isdikang = !DeCrt(100, zs.dmg, 1, target);
                AdCrt(zs.dmg, 1, this);
            }
            else if (zs.smalltype == "weizhenhuairu") {
                isdikang = !Chaofeng(30, target);
            }
            else if (zs.smalltype == "zuiwo")
            {
                AdZuiwo(1, zs.dmg);
            }
            else if (zs.smalltype == "tuitiao")
            {
                // tuitiao: on a dmg-percent roll, pushes the target's gauge back 300000, which is
                // 30% of a full bar.
                if (UnityEngine.Random.Range(0, 100) < zs.dmg)
                {
                    target.AtDe(300000);
                }
            }
            else if(zs.smalltype == "dedef"){ 
                DeDef(zs.dmg, 2,target);
            }
            else if (zs.smalltype == "derest")
            {
                Derest(50, zs.dmg, target);
            }
            else if (zs.smalltype == "qusan")
            {
                Qusan(zs.dmg, 10, target);
            }
            else if (zs.smalltype == "xihuo")
            {
                // xihuo steals one point: on a dmg-percent roll this unit gains one and the target
                // loses one, through the team-aware CPUp and CPDown.
                if (UnityEngine.Random.Range(0, 100) < zs.dmg)
                {
                    CPUp(1);
                    target.CPDown(1);
                }
            }
            else if (zs.smalltype == "jiangji")
            {
                // jiangji marks the target with this unit's poscode for 2 turns. CheckJiangji then
                // makes this unit strike the marked target whenever that target finishes a paid
                // skill.
                Jiangji(poscode, 2, target);
            }
            else if (zs.smalltype == "jiacai")
            {
                DeDef(zs.dmg, 2, target);
            }
        }
        return isdikang;
    }
    public int GetDanqiNum() {
        int i = 0;
        foreach (Buff bf in buffs) {
            if (bf.type == "danqi") {
                i++;
            }
        }
        return i;
    }
    public int GetNuqiNum()
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "nuqi")
            {
                i++;
            }
        }
        return i;
    }
    /// <summary>
    /// Removes every rage stack; the lvbu heal uses this to consume them.
    /// </summary>
    public void NuqiClear()
    {
        for (int i = buffs.Count - 1; i >= 0; i--)
        {
            if (buffs[i].type == "nuqi")
            {
                buffs.Remove(buffs[i]);
            }
        }
    }
    /// <summary>
    /// Counts bugan and zaiqi together, so two of each also reach the 4 that Dead checks for the
    /// revive buff.
    /// </summary>
    public int GetBuganNum()
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "bugan" || bf.type == "zaiqi")
            {
                i++;
            }
        }
        return i;
    }
    /// <summary>
    /// Replaces every yongguan buff with one fresh buff worth 20 crit damage for 1 turn, so
    /// yongguan never stacks.
    /// </summary>
    public void AdYongguan()
    {
        for (int i = buffs.Count - 1; i >= 0; i--)
        {
            if (buffs[i].type == "yongguan")
            {
                buffs.Remove(buffs[i]);
            }
        }
        Buff b = new Buff("yongguan+20+1+crtd");
        buffs.Add(b);
    }
    /// <summary>
    /// Adds up to num permanent zaiqi stacks (time 100) of strength _str, with zaiqi alone capped
    /// at 4. Because these never tick down, they persist until death and feed GetBuganNum together
    /// with bugan.
    /// </summary>
    public void AdZaiqi(int num, int _str)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "zaiqi")
            {
                i++;
            }
        }
        while (num > 0 && i < 4)
        {
            num--;
            i++;
            Buff b = new Buff("zaiqi+" + _str + "+100+def");
            buffs.Add(b);
        }
    }
    /// <summary>
    /// Same as AdZaiqi for the bugan type, which a bugan passive gains each time it is hit. Four
    /// stacks of either type together trigger the revive buff on death.
    /// </summary>
    public void AdBugan(int num, int _str)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "bugan")
            {
                i++;
            }
        }
        while (num > 0 && i < 4)
        {
            num--;
            i++;
            Buff b = new Buff("bugan+" + _str + "+100+def");
            buffs.Add(b);
        }
    }
    /// <summary>
    /// Adds danqi stacks worth 75 strength points each, lasting huihe turns, capped at 4. When the
    /// new stacks would exceed the cap, it first evicts one short-lived stack (time below 4) per
    /// excess, searching from the end. For example, 3 stacks with time 2 and num 2 give more = 1,
    /// so one is removed, the recount is 2, and two new stacks make 4. Stacks with 4 or more turns
    /// left are never evicted, and the add loop then simply stops at 4.
    /// </summary>
    public void AdDanqi(int num, int _str,int huihe=4)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "danqi")
            {
                i++;
            }
        }
        int more = i + num - 4;
        while (more > 0) {
            more--;
            for (int k = buffs.Count - 1; k >= 0; k--)
            {
                if (buffs[k].type == "danqi" && buffs[k].time < 4)
                {
                    buffs.Remove(buffs[k]);
                    break;
                }
            }
        }
        i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "danqi")
            {
                i++;
            }
        }
        while (num > 0 && i < 4)
        {
            num--;
            i++;
            Buff b = new Buff("danqi+75+"+huihe+"+str");
            buffs.Add(b);
        }
    }
    /// <summary>
    /// Rage stacks (strength points) go only to units whose status is normal, capped at 4, and stay
    /// until NuqiClear. GetNuqiNum feeds the kuangnu damage cut and the huaji hit count.
    /// </summary>
    public void AdNuqi(int num, int _str)
    {
        if (status == "normal") {
            int i = 0;
            foreach (Buff bf in buffs)
            {
                if (bf.type == "nuqi")
                {
                    i++;
                }
            }
            while (num > 0 && i < 4)
            {
                num--;
                i++;
                Buff b = new Buff("nuqi+" + _str + "+100+str");
                buffs.Add(b);
            }
        }
    }
    /// <summary>
    /// AdYuxi, AdShuangji, AdDangkou and AdZuiwo all add zuiwo strength stacks and all count the
    /// same zuiwo type, so their caps of 4, 10, 3 and 5 share one pool. With five zuiwo already
    /// present from AdZuiwo, AdDangkou adds nothing.
    /// </summary>
    public void AdYuxi(int num, int _str)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "zuiwo")
            {
                i++;
            }
        }
        while (num > 0 && i < 4)
        {
            num--;
            i++;
            Buff b = new Buff("zuiwo+" + _str + "+100+str");
            buffs.Add(b);
        }
    }
    /// <summary>
    /// These are the only zuiwo stacks that expire, after 1 turn; the other adders use time 100.
    /// </summary>
    public void AdShuangji(int num, int _str)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "zuiwo")
            {
                i++;
            }
        }
        while (num > 0 && i < 10)
        {
            num--;
            i++;
            Buff b = new Buff("zuiwo+" + _str + "+1+str");
            buffs.Add(b);
        }
    }
    
    public void AdDangkou(int num, int _str)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "zuiwo")
            {
                i++;
            }
        }
        while (num > 0 && i < 3)
        {
            num--;
            i++;
            Buff b = new Buff("zuiwo+" + _str + "+100+str");
            buffs.Add(b);
        }
    }
    public void AdZuiwo(int num, int _str)
    {
        int i = 0;
        foreach (Buff bf in buffs)
        {
            if (bf.type == "zuiwo")
            {
                i++;
            }
        }
        while (num > 0 && i < 5)
        {
            num--;
            i++;
            Buff b = new Buff("zuiwo+" + _str + "+100+str");
            buffs.Add(b);
        }
    }
    
    /// <summary>
    /// Retaliation hook for this unit's passive when it is attacked. For the three zhenlong
    /// smalltypes, it builds a 真龙护体 aoe skill from skill2's dmg and casts it through SkillUse with
    /// cost checking on. It always returns an empty string.
    /// </summary>
    public string BeAttackBeidongSkillAction(ZhandouSkill zs, ZhandouWujiang target)
    {
        string ss = string.Empty;
        if (zs.type == "beidong") {
            if (zs.smalltype == "zhenlong2" || zs.smalltype == "zhenlong" || zs.smalltype == "zhenlong3")
            {
                ZhandouSkill zhenlongzhdj = new ZhandouSkill("真龙护体+aoedmg+"+zs.smalltype+"+0+"+zs.dmg+"++0");
                SkillUse(zhenlongzhdj, null, false, true);
            }
        }
        return ss;
    }
    /// <summary>
    /// On-hit side effects for damage that Aoediaoxue applies as a fixed amount. It reports the
    /// target's jiuzhu guard slot through jiuzhupos (0 when there is none), gives a kuangnu target
    /// a 25% chance of one rage stack, and gives a bugan target one bugan stack. It does no damage
    /// arithmetic and always returns false.
    /// </summary>
    public bool FentanDamageTo(int dmg,ZhandouWujiang target, out int jiuzhupos) {

        bool iss = false;
        //救主
        Buff ljg = target.GetBuffByType("jiuzhu");
        if (ljg != null)
        {
            jiuzhupos = ljg.str;
        }
        else {
            jiuzhupos = 0;
        }
        if (target.skill2.smalltype == "kuangnu")
        {
            if (UnityEngine.Random.Range(0, 100) < 25)
            {
                target.AdNuqi(1,0);
            }
        }else if (target.skill2.smalltype == "bugan")
        {
            target.AdBugan(1,0);
        }
        return iss;
    }
    /// <summary>
    /// Damage formula for one hit. Defence divides by (def + 300), so 2000 raw against def 300
    /// gives 2000*300/600 = 1000. A crit, rolled against GetCrt, multiplies by GetCrd/100, so 150
    /// makes it 1500. The attacker's passive runs next, and its resist result becomes the return
    /// value. Then the target's cuts apply in order: tiandu, jianshang, a huchi buff, kuangnu. The
    /// result leaves through _td; hp is not touched here.
    /// </summary>
    public bool DamageTo(int dmg, ZhandouWujiang target,out bool _isc,out int _td, int ndef, out int jiuzhupos) {
        // ndef is the defence after the caller's ignore-defence adjustments, such as 麒麟 or 破敌, not
        // a fresh target.GetDef().
        int td = (dmg * 300 / (ndef + 300));
        bool iscrit = false;
        if (UnityEngine.Random.Range(0, 100) < GetCrt()) {
            td = td * GetCrd() / 100;
            iscrit = true;
        }
        _isc = iscrit;
        // The zaiqi passive banks one permanent stack on every crit it lands.
        if (skill2.smalltype == "zaiqi" && iscrit) {
            AdZaiqi(1,0);
        }
        bool isdikang = BeidongSkillXiaoguo(target);
        //天独
        if (target.skill2.smalltype == "tiandu") {
            // Flat cut of 3% of the target's max hp, never below 0: with a 10000 max, 1000 damage
            // becomes 700.
            td = Math.Max(0, td - target.hpmaxnow * 3 / 100);
        }
        if (target.skill2.smalltype == "jianshang") {
            td = td * (100 - target.skill2.dmg) / 100;
        }
        Buff hu = target.GetBuffByType("huchi");
        if (hu != null)
        {
            td = td * (100 - hu.str) / 100;
        }
        //救主
        Buff ljg = target.GetBuffByType("jiuzhu");
        if (ljg != null)
        {
            jiuzhupos = ljg.str;
        }
        else
        {
            jiuzhupos = 0;
        }
        if (target.skill2.smalltype == "kuangnu")
        {
            // kuangnu cuts skill2.dmg percent plus 5 per rage stack, so dmg 20 with two stacks
            // cuts 30%. The rage roll comes after the cut, so a new stack only helps from the next
            // hit on.
            td = td * (100 - target.skill2.dmg - target.GetNuqiNum() * 5) / 100;
            if (UnityEngine.Random.Range(0, 100) < 25)
            {
                target.AdNuqi(1,0);
            }
        }else if (target.skill2.smalltype == "bugan")
        {
            target.AdBugan(1,0);
        }
        _td = td;
        return isdikang;
    }
    /// <summary>
    /// Checks and spends the skill's cost in one call, so calling it twice charges twice. Units
    /// with teamcode 10 or more pay needcp from their own cp. Team 1, or any player unit in pve,
    /// needs needcd from its own cp and needcp from the shared team1cp, and pays both. Other player
    /// units pay needcp from team2cp only.
    /// </summary>
    public bool CanUseSkill(ZhandouSkill zk) {
        bool flag = false;
        if (teamcode >= 10)
        {
            if (cp >= zk.needcp)
            {
                cp = cp - zk.needcp;
                flag = true;
            }
        }
        else if (Zhandou._instance.zhandoutype == "pve" || teamcode == 1)
        {
            if (cp >= zk.needcd&&Zhandou._instance.team1cp>=zk.needcp) {
                cp = cp - zk.needcd;
                Zhandou._instance.team1cp = Zhandou._instance.team1cp - zk.needcp;
                flag = true;
            }
        }
        else if (Zhandou._instance.team2cp >= zk.needcp)
        {
            Zhandou._instance.team2cp = Zhandou._instance.team2cp - zk.needcp;
            flag = true;
        }
        return flag;
    }
    /// <summary>
    /// Uses skill1 through the name-based SkillUse, which runs the cost check. With no target
    /// given, a random enemy is picked.
    /// </summary>
    public void NormalAttack(ZhandouWujiang target = null, bool iscounter = false)
    {
        if (target == null)
        {
            target = Zhandou._instance.GetARandomEnemy(this);
        }
        SkillUse(skill1.skillname, target, iscounter);
    }
    /// <summary>
    /// Confused attack: with no explicit target, it picks a unit from this unit's own side through
    /// GetARandomSelf.
    /// </summary>
    public void HunluanAttack(ZhandouWujiang target = null)
    {
        if (target == null)
        {
            target = Zhandou._instance.GetARandomSelf(this, false);
        }
        SkillUse(skill1.skillname, target, false);
    }
    /// <summary>
    /// Returns the first shield in list order among dun, dun1 and bawang. The damage loops call it
    /// repeatedly, so one hit can use up several shields.
    /// </summary>
    public Buff GetDun() {
        foreach (Buff bf in buffs) {
            if (bf.type == "dun"|| bf.type == "dun1" || bf.type == "bawang") {
                return bf;
            }
        }
        return null;
    }
    /// <summary>
    /// Maps a skill name to one of the four slots, falls back to skill1 for any other name, and
    /// always runs the cost check (isusemoulue true).
    /// </summary>
    public void SkillUse(string n, ZhandouWujiang target = null, bool iscounter = false)
    {
        ZhandouSkill zs = null;
        if (n == skill2.skillname)
        {
            zs = skill2;
        }
        else if (n == skill3.skillname)
        {
            zs = skill3;
        }
        else if (n == skillsp.skillname)
        {
            zs = skillsp;
        }
        else
        {
            zs = skill1;
        }
        SkillUse(zs, target, iscounter,true);
    }
    /// <summary>
    /// Passive self-heal of 3% of max hp. It can crit, 神农 raises it by 20%, and derest on this unit
    /// cuts it. With a 30% chance the same amount also heals one random living teammate. Both heals
    /// go in one huifuaoe record, whose entries are "poscode+amount" joined by '.'.
    /// </summary>
    public void HuifuAoeAction() {
        int hf = (3 * hpmaxnow) / 100;
        bool isc = false;
        if (UnityEngine.Random.Range(0, 100) < GetCrt())
        {
            hf = hf * GetCrd() / 100;
            isc = true;
        }
        if (jianghun == "神农")
        {
            hf = hf * 12 / 10;
        }
        hf = GetHuifu(hf, this);
        Huifu(hf, this);
        string js = poscode + "+" + hf;
        if (UnityEngine.Random.Range(0, 100) < 30) {
            List<ZhandouWujiang> lhl = new List<ZhandouWujiang>();
            foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
            {
                if (zw.status == "normal" && zw != this && IsTeamMate(zw))
                {
                    lhl.Add(zw);
                }
            }
            if (lhl.Count > 0)
            {
                ZhandouWujiang hz = lhl[UnityEngine.Random.Range(0, lhl.Count)];
                Huifu(hf, hz);
                js = js + "." + hz.poscode + "+" + hf;
            }
        }
        ZhandouAction za = new ZhandouAction("huifuaoe", "1", skill2.skillname, poscode, js);
        Zhandou._instance.AddZhandouAction(za);
    }
    /// <summary>
    /// Heals bd by res after the caster's crit roll, the 神农 bonus and bd's derest cut, then logs
    /// it. The record is labelled with skill2's name unless sn names another source, such as a 援军
    /// tick.
    /// </summary>
    public void HuifuAction(ZhandouWujiang bd, int res, string sn = "") {
        bool isc = false;
        if (UnityEngine.Random.Range(0, 100) < GetCrt())
        {
            res = res * GetCrd() / 100;
            isc = true;
        }
        if (jianghun == "神农")
        {
            res = res * 12 / 10;
        }
        res = GetHuifu(res, bd);
        Huifu(res, bd);
        string js = bd.poscode + "+" + res;
        ZhandouAction za = new ZhandouAction("huifudanti", "1", skill2.skillname, poscode, js);
        if (sn != string.Empty)
        {
            za = new ZhandouAction("huifudanti", "1", sn, poscode, js);
        }
        Zhandou._instance.AddZhandouAction(za);
    }
    /// <summary>
    /// Counterattack by target against this unit. If this unit is already dead, the counter still
    /// happens as long as the battle is not over, but it goes to a random enemy, or to the taunter
    /// when target is taunted. Otherwise target strikes this unit with skill1, or its taunter when
    /// taunted. Every path passes iscounter, so SkillUse wraps the strike in AtbeforeAction and
    /// AtafterAction and does not tick target's buffs.
    /// </summary>
    public void Fanji(ZhandouWujiang target) {
            if (status == "dead")
            {
                if (!Zhandou._instance.isOver() && target.IsCanAttack())
                {
                    target.WeihuiheBefore();
                    if (target.IsBeChaofeng())
                    {
                        ZhandouWujiang tg = Zhandou._instance.GetWJByPoscode(target.ChaofengPosc());
                        target.NormalAttack(tg, true);
                    }
                    else
                    {
                        target.NormalAttack(null, true);
                    }
                }
            }
            else if (target.IsCanAttack())
            {
                target.WeihuiheBefore();
                if (target.IsBeChaofeng())
                {
                    ZhandouWujiang tg = Zhandou._instance.GetWJByPoscode(target.ChaofengPosc());
                    target.NormalAttack(tg, true);
                }
                else
                {
                    target.SkillUse(target.skill1.skillname, this, true);
                }
            }
    }
    //接下来进行伤害操作
    public void Aoediaoxue(List<ZhandouWujiang> list,int dhp, List<ZhandouWujiang> dikangdanqis, List<ZhandouWujiang> danqis, List<ZhandouWujiang> qinglongs, List<ZhandouWujiang> zhenlongs, List<ZhandouWujiang> huangtians,ref int jiuzhupos,bool canuseuh=false) {
        List<string> mainstrs = new List<string>();
        foreach (ZhandouWujiang en in list) {
            bool isuh = false;//此局结束对这个武将再出uh
            bool isuhwj = false;//对此武将uh
            int end = en.GetDef();
            if (jianghun == "麒麟" && UnityEngine.Random.Range(0, 100) < 50)
            {
                end = end * 55 / 100;
                isuh = true;
            }
            bool iscrit = false;
            int td = dhp;
            // jiuzhupos is overwritten for each unit, so only the last listed unit's guard slot
            // reaches the caller.
            FentanDamageTo(dhp, en, out jiuzhupos);
            // Shield loop: bawang absorbs the whole hit and is consumed, while other shields
            // absorb up to their str. For example, 1500 against a 1000 shield removes it and
            // leaves 500; against a 2000 shield, 500 remains on the shield and the hit does 0.
            while (td > 0 && en.GetDun() != null)
            {
                Buff df = en.GetDun();
                if (df != null)
                {
                    if (df.type == "bawang")
                    {
                        td = 0;
                        en.buffs.Remove(df);
                    }
                    else
                    {
                        if (td >= df.str)
                        {
                            td -= df.str;
                            en.buffs.Remove(df);
                        }
                        else
                        {
                            df.str -= td;
                            td = 0;
                        }
                    }
                }
            }
            int otd = 0;
            int xixue = 0;
            if (canuseuh) {
                if (td > 0) {
                    if (jianghun == "盘古")
                    {
                        if (en.hpnow > en.hpmaxnow * 7 / 10)
                        {
                            td = td * 14 / 10;
                            isuh = true;
                        }
                    }
                    else if (jianghun == "白虎")
                    {
                        if (en.hpnow < en.hpmaxnow * 3 / 10)
                        {
                            td = td * 15 / 10;
                            isuh = true;
                        }
                    }
                    else if (jianghun == "贪狼")
                    {
                        xixue = td * 2 / 10;
                        AdHp(xixue);
                        isuh = true;
                    }
                }
                if (jianghun == "破军")
                {
                    int gl = 20;
                    if (en.IsHasUpBuff())
                    {
                        gl = 30;
                    }
                    if (UnityEngine.Random.Range(0, 100) < gl)
                    {
                        en.AtDe(300000);
                        isuh = true;
                    }
                }
            }
            string ts = string.Empty;
            int js = 0;//金锁
            bool ds = en.DeHp(td + otd);
            string dd = string.Empty;
            // The chongzhi passive moves the attacker to the front of the turn order on a kill.
            if (ds)
            {
                if (skill2.smalltype == "chongzhi")
                {
                    Zhandou._instance.AtToFirst(this);
                }
                en.Dead();
                dd = "d";
            }
            else if (td > 0)
            {
                    // Reactive passives of a unit that survived and took damage. 智迟 heals at once,
                    // 浑身是胆 is queued on a 30% roll, 威震淮汝 updates its defence buff, 愈战愈勇 banks flat
                    // strength, and 奸雄 gives a random ally crit damage.
                    if (en.skill2.skillname == "智迟")
                    {
                        en.HuifuAoeAction();
                    }
                    else if (en.skill2.skillname == "浑身是胆")
                    {
                        if (UnityEngine.Random.Range(0, 100) < 30)
                        {
                            danqis.Add(en);
                        }
                    }
                    else if (en.skill2.skillname == "威震淮汝") {
                        // One step per 20% of max hp lost. hpmaxnow 10000 and hpnow 5500 give 45
                        // and then 2, so defwz becomes 2 x skill2.dmg. The buff and its bebuff
                        // record are issued again only when that value changes.
                        int yl = (en.hpmaxnow - en.hpnow) * 100 / en.hpmaxnow / 20;
                        //检测是否变化
                        Buff defwz = en.GetBuffByType("defwz");
                        bool isadd = false;
                        if (defwz != null)
                        {
                            if (defwz.str != yl * en.skill2.dmg)
                            {
                                isadd = true;
                            }
                        }
                        else 
                        {
                            if (yl * en.skill2.dmg > 0)
                            {
                                isadd = true;
                            }
                        }
                        if (isadd)
                        {
                            en.AdWeizhenDef(yl * en.skill2.dmg);
                            Zhandou._instance.AddZhandouAction(new ZhandouAction("bebuff", "1", en.skill2.skillname, en.poscode));
                        }
                    }
                    else if (en.skill2.skillname == "愈战愈勇")
                    {
                        en.AdYZYY((td * en.skill2.dmg) / 100);
                    }
                    else if (en.skill2.skillname == "奸雄") {
                        ZhandouWujiang tt = Zhandou._instance.GetARandomSelf(en, true);
                        if (tt != null)
                        {
                            en.AdCrtd(en.skill2.dmg, 1, tt);
                            Zhandou._instance.AddZhandouAction(new ZhandouAction("bebuff", "1", en.skill2.skillname, en.poscode));
                        }
                    }
                // 真龙护体 holders are queued on a 10% roll and 青龙 holders on a 35% roll. The caller
                // fires them after all damage is logged.
                if (en.HasZhenlong()&& UnityEngine.Random.Range(0, 100) < 10) {
                    zhenlongs.Add(en);
                }
                //武将还没死才有被动
                if (en.jianghun == "青龙")
                {
                    if (UnityEngine.Random.Range(0, 100) < 35)
                    {
                        qinglongs.Add(en);
                        isuhwj = true;
                    }
                }
                if (jianghun == "祝融")
                {
                    bool hit = Shuimian(20, en);
                    if (!hit)
                    {
                        dikangdanqis.Add(en);
                    }
                    if (hit)
                    {
                        isuh = true;
                    }
                }
                else if (jianghun == "共工") {
                    bool hit = Xuanyun(8, en, 1);
                    if (!hit)
                    {
                        dikangdanqis.Add(en);
                    }
                    if (hit)
                    {
                        isuh = true;
                    }
                }
                else if (jianghun == "蚩尤")
                {
                    bool hit = Hunluan(15, en);
                    if (!hit)
                    {
                        dikangdanqis.Add(en);
                    }
                    if (hit)
                    {
                        isuh = true;
                    }
                }
            }
            // Per-target record: an optional "d" for a kill, the slot, the damage with ",c" on a
            // crit, an optional "-extra", then the reflection and jianghun slots. If the
            // attacker's jianghun fired, a second '|'-joined segment carries the attacker's slot,
            // the reflected and lifesteal amounts, and the jianghun.
            string js2 = dd + "+" + en.poscode + "+" + td + (iscrit ? ",c" : string.Empty) + (otd > 0 ? "-" + otd : string.Empty) + (js > 0 ? "+" + js : "+") + (isuhwj ? "+" + en.jianghun : "+");
            js2 += (js > 0 || isuh || xixue > 0 ? "|" + ts + "+" + poscode + "+" + (js > 0 ? js + string.Empty : string.Empty) + "+" + (xixue > 0 ? xixue + string.Empty : string.Empty) + "+" + (isuh ? jianghun : string.Empty) : string.Empty);
            mainstrs.Add(js2);
            // When a unit died here, its teammates that can act and hold a huangtian passive are
            // queued to retaliate.
            if (en.status == "dead")
            {
                foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                    if (zw.IsTeamMate(en) && zw.IsCanAt() && zw.skill2.smalltype == "huangtian") {
                        huangtians.Add(zw);//这个武将死后会检测被动技能
                    }
                }
            }
        }

        string mm = string.Empty;
        foreach (string str in mainstrs)
        {
            if (mm == string.Empty)
            {
                mm = mm + str;
            }
            else
            {
                mm = mm + "|" + str;
            }
        }

        ZhandouAction za = new ZhandouAction("admg1duan", "1", string.Empty, poscode, mm);
        Zhandou._instance.AddZhandouAction(za);

        //先判断死亡
        if (Zhandou._instance.isOver()) {
            return;
        }
            if (status == "dead")
            {
                return;
            }
            if (Zhandou._instance.isOver()) {
                return;
            }
    }
    /// <summary>
    /// Resolves one skill cast. The order is: the pre-action hook for counters, cost payment
    /// (skipped when isusemoulue is false), ally follow-ups, target resolution, then the branch
    /// chosen by zs.type and zs.smalltype. Every branch logs records and ends with a buff tick. The
    /// damage branches also flush queued reactions: tongxin shares, guard strikes, counters,
    /// huangtian and 真龙护体. Finally, any dead unit that still holds buffs is revived.
    /// </summary>
    public void SkillUse(ZhandouSkill zs, ZhandouWujiang target = null,bool iscounter=false,bool isusemoulue=true) {
        // iscounter marks out-of-turn actions. Zhandou's before and after hooks bracket them, and
        // the damage branches skip BuffDeTime for them.
        if (iscounter)
        {
            Zhandou._instance.AtbeforeAction(this);
        }
        bool fx = false;
        if (!isusemoulue)
        {
            fx = true;
        }
        else
        {
            fx = CanUseSkill(zs);
        }
        // Only 0-cost normal attacks invite allies. Each living ally with the 临机应变 passive has a
        // 30% chance to follow with its own normal attack on the same target, as a counter.
        if (zs.needcp == 0)
        {
            if (zs.skillname == skill1.skillname)
            {
                // Iterates over a snapshot because a nested SkillUse can kill a unit in slot 11 or
                // 12, and Dead then removes it from wujiangs.
                foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs.ToArray())
                {
                    if (IsTeamMate(zw) && zw.status == "normal" && zw != this)
                    {
                        if (zw.skill2.skillname == "临机应变" && UnityEngine.Random.Range(0, 100) < 30)
                        {
                            zw.SkillUse(zw.skill1.skillname, target, true);
                        }
                    }
                }
            }
        }
        // 联击 gives a 30% chance for a random living ally to follow up with a normal attack on the
        // same target.
        if (zs.skillname == "联击" ) {
            if (UnityEngine.Random.Range(0, 100) < 30) {
                List<ZhandouWujiang> zws = new List<ZhandouWujiang>();
                foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                {
                    if (IsTeamMate(zw) && zw.status == "normal" && zw != this)
                    {
                        zws.Add(zw);
                    }
                }
                if (zws.Count > 0) {
                    zws[UnityEngine.Random.Range(0, zws.Count)].SkillUse(zws[UnityEngine.Random.Range(0, zws.Count)].skill1.skillname, target, true);
                }
            }
        }
        // Target resolution. Damage and taunt skills need a living enemy and pick a new one if the
        // given target is not normal. Revives need a dead ally and pick one through
        // GetARandomDeadSelf if given a living unit. Every other type falls back to GetHpminSelf.
        // A null result ends the cast here, before any effect or buff tick.
        if (target != null)
        {
            if (zs.type == "dantidmg" || zs.type == "aoedmg" || zs.type == "chaofeng")
            {
                if (target.status != "normal")
                {
                    target = Zhandou._instance.GetARandomEnemy(this);
                }
            }
            else if (zs.type == "fuhuo")
            {
                if (target.status == "normal")
                {
                    target = Zhandou._instance.GetARandomDeadSelf(this);//不是自己
                }
            }
            else
            {
                if (target.status != "normal")
                {
                    target = Zhandou._instance.GetHpminSelf(this);
                }
            }
        }
        else {
            if (zs.type == "dantidmg" || zs.type == "aoedmg" || zs.type == "chaofeng")
            {
                target = Zhandou._instance.GetARandomEnemy(this);
            }
            else if (zs.type == "fuhuo")
            {
                target = Zhandou._instance.GetARandomDeadSelf(this);//不是自己
            }
            else
            {
                target = Zhandou._instance.GetHpminSelf(this);
            }
        }
        if (target == null)
        {
            Debug.Log("notarget");
            return;
        }
        if (fx)
        {
            if (zs.type == "dantidmg")
            {
                // Single-target hit types. ts is the number of hits and ddh the record label. The
                // lists below collect reactions during the hits so that they fire only after every
                // hit has been logged.
                if (zs.smalltype == "1duan"|| zs.smalltype == "hunluan1" || zs.smalltype == "3duan"|| zs.smalltype == "2duan" || zs.smalltype == "2duan50" || zs.smalltype == "2duann50" || zs.smalltype == "2duann50over" || zs.smalltype == "1duandestr20" || zs.smalltype == "1duandestr205" || zs.smalltype == "1duandestr40" || zs.smalltype == "1duanlatiao" || zs.smalltype == "1duanxuanyun" || zs.smalltype == "1duanmoulue150" || zs.smalltype == "1duanxy"||zs.smalltype=="huaji")
                {
                    int ts = 1;
                    string ddh = "ddmg1duan";
                    // otdsems and otdems pair each tongxin share list with the per-unit share.
                    // Aoediaoxue applies them after the hit loop.
                    List<List<ZhandouWujiang>> otdsems = new List<List<ZhandouWujiang>>();
                    List<int> otdems = new List<int>();
                    int jiuzhupos = 0;
                    // spos keeps the overkill of the latest hit: the damage minus the target's hp
                    // before that hit. 江东之虎 spreads it afterwards when it is positive.
                    int spos = 0;
                    List<ZhandouWujiang> dikangdanqis = new List<ZhandouWujiang>();
                    List<ZhandouWujiang> dqs = new List<ZhandouWujiang>();
                    List<ZhandouWujiang> qinglongs = new List<ZhandouWujiang>();
                    List<ZhandouWujiang> zhenlongs = new List<ZhandouWujiang>();//真龙
                    List<ZhandouWujiang> huangtians = new List<ZhandouWujiang>();
                    if (zs.smalltype == "3duan")
                    {
                        ts = 3;
                        ddh = "ddmg3duan";
                    }
                    else if (zs.smalltype == "2duan"|| zs.smalltype == "2duan50" || zs.smalltype == "2duann50" || zs.smalltype == "2duann50over")
                    {
                        ts = 2;
                        ddh = "ddmg2duan";
                        if (zs.smalltype == "2duan50" || zs.smalltype == "2duann50" || zs.smalltype == "2duann50over")
                        {
                            ts = 2;
                            // Extra hits come in pairs while a 50% roll keeps succeeding: success,
                            // success, fail gives 2 + 2 + 2 = 6 hits, and the expected count is 4.
                            while (UnityEngine.Random.Range(0, 100) < 50)
                            {
                                ts += 2;
                            }
                        }
                    }else if (zs.smalltype == "huaji") {
                        if (zs.skillname == "反董立汉") {
                            AdNuqi(1,0);
                        }
                        ts = 1;
                        // huaji hits once, plus once per rage stack. 反董立汉 adds a stack first, so a
                        // unit that starts with two stacks hits four times.
                        ts += GetNuqiNum();
                        ddh = "ddmg2duan";
                    }
                    if (zs.smalltype == "2duann50" || zs.smalltype == "2duann50over") {
                        // The two 2duann50 variants grant up to five zuiwo stacks worth skill2.dmg
                        // before the hits land.
                        AdZuiwo(5,skill2.dmg);
                    }
                    if (zs.smalltype == "1duanxuanyun")
                    {
                        bool hit = Xuanyun(zs.dmg, target, 1);
                        if (!hit) {
                            dikangdanqis.Add(target);
                        }
                    }
                    // Label sequence: 3duan yields ddmg3duan0, ddmg3duan01 and ddmg3duan012. The
                    // 2duan family yields ddmg2duan0, ddmg2duan01 and ddmg2duan012, then
                    // alternates 01 and 012 for longer chains. 1duan keeps ddmg1duan.
                    for (int i = 0; i < ts; i++)
                    {
                        int otd = 0;
                        if (ddh == "ddmg2duan0")
                        {
                            ddh = "ddmg2duan01";
                        }
                        else if (ddh == "ddmg2duan01")
                        {
                            ddh = "ddmg2duan012";
                        }
                        else if (ddh == "ddmg2duan012")
                        {
                            ddh = "ddmg2duan01";
                        }
                        if (ddh == "ddmg3duan" || ddh == "ddmg3duan0" || ddh == "ddmg3duan01" || ddh == "ddmg2duan")
                        {
                            ddh = ddh + i;
                        }
                        bool isuh = false;//此局结束对这个武将再出uh
                        bool isuhwj = false;//对此武将uh
                        int end = target.GetDef();
                        // 麒麟 ignores 45% of the target's defence on a 50% roll, for this hit only.
                        if (jianghun == "麒麟" && UnityEngine.Random.Range(0, 100) < 50)
                        {
                            end = end * 55 / 100;
                            isuh = true;
                        }
                        // Raw hit: zs.dmg percent of live strength, so dmg 100 and strength 1000
                        // give 1000 before defence.
                        int td = zs.dmg * GetStr() / 100;
                        bool iscrit = false;
                        if (zs.skillname == "怒!斩杀")
                        {
                            end = 60 * end / 100;
                        }
                        else if (zs.skillname == "怒!致命一击" || zs.skillname == "致命一击")
                        {
                            // A one-turn +30 crit buff is added before DamageTo rolls, so it
                            // already counts for this hit. A new buff is added on every pass and
                            // they stack until the end-of-action tick, so a second hit sees +60.
                            buffs.Add(new Buff("zhiming+30+1+crt"));
                        }
                        else if (zs.skillname == "奇袭")
                        {
                            end = 80 * end / 100;
                        }
                        else if (zs.skillname == "枪出如龙") {
                            AdDanqi(1, 75,5);
                        }
                        else if (zs.skillname == "纵横天下")
                        {
                            AdDanqi(2, 75,5);
                        }
                        else if (zs.skillname == "破敌")
                        {
                            end = 60 * end / 100;
                        }
                        else if (zs.skillname == "双戟")
                        {
                            AdShuangji(1, 20);
                        }
                        else if (zs.skillname == "倚天")
                        {
                            // If the slow fails, the attacker gains one point of resist for good,
                            // because the base resist field itself is changed.
                            if (!DeSpd(100, 10, 2, target))
                            {
                                resist += 1;
                            }
                        }
                        else if (zs.skillname == "赤壁之谋")
                        {
                            // Strips up to three of the target's positive buffs and adds 3% damage
                            // per buff removed, so two removals give td*106/100.
                            int pochu = Pochu(3,target);
                            td = td * (pochu* 3 + 100) / 100;
                        }
                        else if (zs.skillname == "反间")
                        {
                            if (!Hunluan(20, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        else if (zs.skillname == "吞狼")
                        {
                            if (!Hunluan(zs.dmg*2/3, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        else if (zs.skillname == "破甲")
                        {
                            DeDef(40,2,target);
                        }
                        // DamageTo returns the mitigated amount in otd. Its return value reports
                        // whether the attacker's passive control was resisted, and a resisted
                        // target is queued for 浑身是胆.
                        if (DamageTo(td, target, out iscrit, out otd, end, out jiuzhupos))
                        {
                            dikangdanqis.Add(target);
                        }
                        if (zs.skillname == "急袭" && iscrit)
                        {
                            target.CPDown(1);
                        }
                        if (skill2.smalltype == "yingzi" && iscrit)
                        {
                            // yingzi adds 20% after the crit multiplier, so a 1500 crit becomes
                            // 1800.
                            otd = otd * 12 / 10;
                        }
                        if (zs.smalltype == "1duanmoulue150") {
                            if (UnityEngine.Random.Range(0, 100) < 50) {
                                CPUp(1);
                            }
                        }
                        else if (zs.smalltype == "1duanxy")
                        {
                            bool hit = Xuanyun(10, target, 1);
                            if (!hit)
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        //毒计
                        if (zs.skillname == "毒计")
                        {
                            if (!Derest(100, 50, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        // Shields absorb after mitigation. A bawang shield swallows the whole hit
                        // and also clears the crit flag for the record.
                        while (otd > 0 && target.GetDun() != null)
                        {
                            Buff df = target.GetDun();
                            if (df != null)
                            {
                                if (df.type == "bawang")
                                {
                                    otd = 0;
                                    iscrit = false;
                                    target.buffs.Remove(df);
                                }
                                else
                                {
                                    if (otd >= df.str)
                                    {
                                        otd -= df.str;
                                        target.buffs.Remove(df);

                                    }
                                    else
                                    {
                                        df.str -= otd;
                                        otd = 0;
                                    }
                                }
                            }
                        }
                        if (zs.smalltype == "hunluan1") {
                            if (!Hunluan(100, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        else if (zs.smalltype == "1duandestr20") {
                            if (!DeStr(100, 20, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        else if (zs.smalltype == "1duandestr205")
                        {
                            if (!DeStr(50, 20, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        else if (zs.smalltype == "1duandestr40")
                        {
                            if (!DeStr(100, 40, target))
                            {
                                dikangdanqis.Add(target);
                            }
                        }
                        else if (zs.smalltype == "1duanlatiao") {
                            AtAd(300000);
                        }
                        int ys = 0;
                        //对单体目标真实伤害
                        int xixue = 0;
                        // jianghun damage traits apply only to damage that got past shields. 盘古
                        // adds 40% when the target is above 70% hp, 白虎 adds 50% below 30%, 应龙 has
                        // a 40% chance on a crit to add extra damage ys, and 贪狼 heals the attacker
                        // for 20% of the hit.
                        if (otd > 0)
                        {
                            if (jianghun == "盘古")
                            {
                                if (target.hpnow > target.hpmaxnow * 7 / 10)
                                {
                                    otd = otd * 14 / 10;
                                    isuh = true;
                                }
                            }
                            else if (jianghun == "白虎")
                            {
                                if (target.hpnow < target.hpmaxnow * 3 / 10)
                                {
                                    otd = otd * 15 / 10;
                                    isuh = true;
                                }
                            }
                            else if (jianghun == "应龙")
                            {
                                if (iscrit && UnityEngine.Random.Range(0, 100) < 40)
                                {
                                    // ys is 10% of the target's max hp, capped at 120% of the
                                    // attacker's strength. The isuh flag that marks the trait in
                                    // the record is set only when the cap applies.
                                    ys = target.hpmaxnow / 10;
                                    if (ys > GetStr() * 120 / 100)
                                    {
                                        ys = GetStr() * 120 / 100;
                                        isuh = true;
                                    }
                                }
                            }
                            else if (jianghun == "贪狼")
                            {
                                xixue = otd * 2 / 10;
                                AdHp(xixue);
                                isuh = true;
                            }
                        }
                        // 破军 works even on a fully shielded hit. It has a 20% chance, or 30% if
                        // the target has a positive buff, to push the target's gauge back 300000.
                        if (jianghun == "破军")
                        {
                            int gl = 20;
                            if (target.IsHasUpBuff())
                            {
                                gl = 30;
                            }
                            if (UnityEngine.Random.Range(0, 100) < gl)
                            {
                                target.AtDe(300000);
                                isuh = true;
                            }
                        }

                        string ts1 = string.Empty;
                        int js = 0;//金锁
                        if (otd > 0)
                        {
                             // The target's jianghun. 玄武 absorbs 30% of the hit. 伏羲, on a 30%
                             // roll, deals the full hit plus ys back to the attacker without
                             // reducing it, and this can kill the attacker.
                             if (target.jianghun == "玄武")
                             {
                                 otd = otd * 7 / 10;
                                 isuhwj = true;
                             }
                            else if (target.jianghun == "伏羲")
                            {
                                if (UnityEngine.Random.Range(0, 100) < 30)
                                {
                                    js = otd + ys;
                                    bool w = DeHp(otd + ys);
                                    if (w)
                                    {
                                        ts1 = "d";
                                        Dead();
                                    }
                                    isuhwj = true;
                                }
                            }
                        }
                        // zhengfu heals the lowest-hp ally chosen by GetHpminSelf for 60% of the
                        // damage dealt.
                        if (skill2.smalltype == "zhengfu")
                        {
                            HuifuAction(Zhandou._instance.GetHpminSelf(this), (otd + ys) * 6 / 10, string.Empty);
                        }
                        //AI特有的攻击时减30%兵力上限
                        if (teamcode >= 10) {
                            // Attackers with teamcode 10 or more also cut the target's max hp by
                            // 30% of the damage, so 1000 damage lowers it by 300.
                            target.DeHpmax((otd + ys) * 30/100);
                        }
                        bool isdead = false;
                        int lot = 0;
                        // tongxin shares damage. The hit is divided by the number of other living
                        // teammates holding tongxin (at least 1). The target takes one share now,
                        // and each of those teammates takes the same share later through
                        // Aoediaoxue. For example, 900 with two linked teammates gives 450 to the
                        // target and 450 to each of the two.
                        Buff tx = target.GetBuffByType("tongxin");
                        if (tx != null) {
                            lot = otd + ys;
                            List <ZhandouWujiang> tongxinzw = new List<ZhandouWujiang>();
                            otdsems.Add(tongxinzw);
                            foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                            {
                                if (target.IsTeamMate(zw) && zw.status == "normal" && zw.poscode != target.poscode && zw.GetBuffByType("tongxin") != null)
                                {
                                    tongxinzw.Add(zw);
                                }
                            }
                            lot = lot / Math.Max(1, tongxinzw.Count);
                            otdems.Add(lot);
                            // Overkill is positive only when the share exceeds the target's
                            // remaining hp: 450 into 300 hp gives 150.
                            spos = lot - target.hpnow;
                            isdead = target.DeHp(lot);
                            otd = lot;
                            ys = ys / Math.Max(1, tongxinzw.Count);
                        }
                        else {
                            spos = otd+ys - target.hpnow;
                            isdead = target.DeHp(otd+ys);
                        }
                        string ts2 = string.Empty;
                        if (isdead)
                        {
                            // On a kill, a chongzhi or jiang passive, or the skill 怒!致命一击, moves
                            // the attacker to the front of the turn order. 致命一击 instead sets the
                            // gauge to 600000, which is 60% of full.
                            if (skill2.smalltype == "chongzhi" || skill2.smalltype=="jiang")
                            {
                                Zhandou._instance.AtToFirst(this);
                            }
                            if (zs.skillname == "怒!致命一击") {
                                Zhandou._instance.AtToFirst(this);
                            }else if (zs.skillname == "致命一击")
                            {
                                atbar = 600000;
                            }
                            // Teammates of the dying target that can act and hold the huangtian
                            // passive are queued to strike back after the hits.
                            foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                                if (zw.IsTeamMate(target) && zw.IsCanAt() && zw.skill2.smalltype == "huangtian")
                                {
                                    huangtians.Add(zw);
                                }
                            }
                            target.Dead();
                            ts2 = "d";
                        }
                        else {
                            if (zs.skillname == "荡寇") {
                                AdDangkou(1, 33);
                            }
                            // On-damaged triggers for a target that survived and took real damage:
                            // a 10% 真龙护体 queue, a 35% 青龙 counter queue, and, for 雏凤 on a crit, a
                            // shield on itself plus a 30% chance per living same-team ally. The
                            // attacker's 祝融, 共工 and 蚩尤 traits then try sleep, stun or confusion.
                            if (otd > 0)
                            {
                                if (target.HasZhenlong() && UnityEngine.Random.Range(0, 100) < 10)
                                {
                                    zhenlongs.Add(target);
                                }
                                //武将还没死才有被动
                                if (target.jianghun == "青龙")
                                {
                                    if (UnityEngine.Random.Range(0, 100) < 35)
                                    {
                                        qinglongs.Add(target);
                                        isuhwj = true;
                                    }
                                }
                                else if (target.jianghun == "雏凤" && iscrit)
                                {
                                    isuhwj = true;
                                    // DizangDun is called on the target, so the shield size comes
                                    // from the target's max hp and crit roll, not from the
                                    // attacker's.
                                    target.DizangDun(target);
                                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                                        if (zw.teamcode == target.teamcode)
                                        {
                                            if (zw.poscode != target.poscode)
                                            {
                                                if (zw.status == "normal")
                                                {
                                                    if (UnityEngine.Random.Range(0, 100) < 30)
                                                    {
                                                        target.DizangDun(zw);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (jianghun == "祝融")
                                {
                                    bool hit = Shuimian(20, target);
                                    if (!hit)
                                    {
                                        dikangdanqis.Add(target);
                                    }
                                    if (hit)
                                    {
                                        isuh = true;
                                    }
                                }
                                else if (jianghun == "共工")
                                {
                                    bool hit = Xuanyun(8, target, 1);
                                    if (!hit)
                                    {
                                        dikangdanqis.Add(target);
                                    }
                                    if (hit)
                                    {
                                        isuh = true;
                                    }
                                }
                                else if (jianghun == "蚩尤")
                                {
                                    bool hit = Hunluan(15, target);
                                    if (!hit)
                                    {
                                        dikangdanqis.Add(target);
                                    }
                                    if (hit)
                                    {
                                        isuh = true;
                                    }
                                }
                            }
                        }
                        int hps = 0;
                        string js2 = ts2 + "+" + target.poscode + "+"+ otd + (iscrit ? ",c" : string.Empty) + (ys>0 ? "-"+ ys :string.Empty) + (hps > 0 ? "+"+ hps:"+")+ (isuhwj ? "+" + target.jianghun : "+");
                        js2 += (js > 0 || isuh ||xixue>0 ? "|" + ts1 + "+" + poscode + "+"+(js>0? js +string.Empty:string.Empty)+"+" + (xixue > 0 ? xixue + string.Empty : string.Empty) + "+" + (isuh ? jianghun : string.Empty) : string.Empty);
                        // Buffs tick once per own action: after the last hit's effects and before
                        // its record. Counters never tick.
                        if (!iscounter && i == ts - 1)
                        {
                            BuffDeTime();
                        }
                        ZhandouAction za = new ZhandouAction(ddh, "1", zs.skillname, poscode, js2);
                        Zhandou._instance.AddZhandouAction(za);
                        if (!isdead)
                        {
                            if (otd > 0)
                            {
                                if (target.skill2.skillname == "智迟")
                                {
                                    target.HuifuAoeAction();
                                }
                                else if (target.skill2.skillname == "浑身是胆")
                                {
                                    if (UnityEngine.Random.Range(0, 100) < 30)
                                    {
                                        dqs.Add(target);
                                    }
                                }
                                else if (target.skill2.skillname == "铁军")
                                {
                                    // 铁军 heals 15% of the target's strength, and only on the first
                                    // hit of a multi-hit skill.
                                    if (i == 0)
                                    {
                                        int res = target.GetStr() * 15 / 100;
                                        target.HuifuAction(target, res);
                                    }
                                }
                                else if (target.skill2.skillname == "威震淮汝")
                                {
                                    int yl = (target.hpmaxnow - target.hpnow) * 100 / target.hpmaxnow / 20;
                                    //检测是否变化
                                    Buff defwz = target.GetBuffByType("defwz");
                                    bool isadd = false;
                                    if (defwz != null)
                                    {
                                        if (defwz.str != yl * target.skill2.dmg)
                                        {
                                            isadd = true;
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log(yl);
                                        if (yl * target.skill2.dmg > 0)
                                        {
                                            isadd = true;
                                        }
                                    }
                                    if (isadd)
                                    {
                                        target.AdWeizhenDef(yl * target.skill2.dmg);
                                        Zhandou._instance.AddZhandouAction(new ZhandouAction("bebuff", "1", target.skill2.skillname, target.poscode));
                                    }
                                }
                                else if (target.skill2.skillname == "愈战愈勇")
                                {
                                    target.AdYZYY((otd * target.skill2.dmg) / 100);
                                }
                                else if (target.skill2.skillname == "奸雄")
                                {
                                    ZhandouWujiang tt = Zhandou._instance.GetARandomSelf(target, true);
                                    if (tt != null)
                                    {
                                        target.AdCrtd(target.skill2.dmg, 1, tt);
                                        Zhandou._instance.AddZhandouAction(new ZhandouAction("bebuff", "1", target.skill2.skillname, target.poscode));
                                    }
                                }
                            }
                        }

                        // 降伏 heals the attacker for 30% of its strength after every hit, not once
                        // per cast.
                        if (zs.skillname == "降伏")
                        {
                            int res = GetStr() * 30 / 100;
                            HuifuAction(this, res);
                        }
                        // The hit chain stops when the target dies, or when the attacker has died
                        // from reflected damage.
                        if (ts2 == "d")
                        {
                            break;
                        }
                        if (status == "dead")
                        {
                            break;
                        }
                    }
                    // Queued tongxin shares are applied only now, after every hit of the cast.
                    for (int i = 0; i < otdsems.Count; i++)
                    {
                        if (otdems[i] > 0) {
                            Aoediaoxue(otdsems[i], otdems[i], dikangdanqis, dqs, qinglongs, zhenlongs, huangtians, ref jiuzhupos);
                        }
                    }
                    // 江东之虎 spreads the last hit's overkill as a fixed amount to every still-living
                    // unit on the target's side, then drops one zuiwo stack.
                    if (spos > 0 && skill2.skillname == "江东之虎")
                    {
                        List<ZhandouWujiang> zws = new List<ZhandouWujiang>();
                        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                        {
                            if (target.IsTeamMate(zw) && zw.status == "normal")
                            {
                                zws.Add(zw);
                            }
                        }
                        Aoediaoxue(zws, spos, dikangdanqis, dqs, qinglongs, zhenlongs, huangtians, ref jiuzhupos);
                        RemoveBuff("zuiwo");
                    }
                    // Once the battle has ended, nothing below runs: no jiangji strike, no
                    // after-action hook, no guard strike and no queued reaction.
                    if (Zhandou._instance.isOver())
                    {
                        return;
                    }
                    // Only paid casts (needcp above 0) let the owner of a jiangji mark strike this
                    // unit.
                    if (fx && zs.needcp > 0&& status == "normal")
                    {
                        CheckJiangji();
                    }
                    if (iscounter)
                    {
                        Zhandou._instance.AtafterAction(this);
                    }
                    //救主
                    if (jiuzhupos > 0) {
                        ZhandouWujiang jyzw = Zhandou._instance.GetWJByPoscode(jiuzhupos);
                        if (jyzw != null) {
                            if (jyzw.IsCanAt() && !jyzw.isJiuzhu) {
                                jyzw.isJiuzhu = true;
                                jyzw.SkillUse(jyzw.skill1,this,true);
                            }
                        }
                    }
                    // Each queued huangtian unit retaliates with a freshly built single-target
                    // stun skill against the attacker.
                    foreach (ZhandouWujiang zw in huangtians) {
                        if (zw.IsCanAt())
                        {
                            zw.WeihuiheBefore();
                            ZhandouSkill zsk = new ZhandouSkill("黄天当立+dantidmg+1duanxuanyun+0+" + zw.skill2.dmg + "++0+0");
                            zw.SkillUse(zsk, this, true);
                        }
                    }
                    //浑身是胆发动
                    foreach (ZhandouWujiang zw in dikangdanqis)
                    {
                        if (zw.skill2.skillname == "浑身是胆")
                        {
                            if (UnityEngine.Random.Range(0, 100) < 30)
                            {
                                if (zw.status != "normal")
                                {
                                    continue;
                                }
                                if (zw.hunshennum > 0)
                                {
                                    zw.hunshennum -= 1;
                                    zw.AdDanqi(1,75,4);
                                    Zhandou._instance.AddZhandouAction(new ZhandouAction("buff", "1", zw.skill2.skillname, zw.poscode));
                                    Fanji(zw);
                                }
                            }
                        }
                    }
                    foreach (ZhandouWujiang zw in dqs) {
                        if (zw.status != "normal")
                        {
                            continue;
                        }
                        if (zw.hunshennum > 0) {
                            zw.hunshennum -= 1;
                            zw.AdDanqi(1, 75,4);
                            Zhandou._instance.AddZhandouAction(new ZhandouAction("buff", "1", zw.skill2.skillname, zw.poscode));
                            Fanji(zw);
                        }
                    }
                    // 青龙 counters, limited by qinglongnum.
                    foreach (ZhandouWujiang zw in qinglongs)
                    {
                        if (zw.status != "normal")
                        {
                            continue;
                        }
                        if (zw.qinglongnum > 0)
                        {
                            zw.qinglongnum -= 1;
                            Fanji(zw);
                        }
                    }
                    foreach (ZhandouWujiang zw in zhenlongs)
                    {
                        if (zw.status != "normal")
                        {
                            continue;
                        }
                        // 真龙护体 fires at most once per unit per battle through iszhenlong. It is
                        // cast as an aoe skill at a random enemy, with the cost check on.
                        if (zw.status == "normal" && !zw.iszhenlong)//只能出一次
                        {
                            zw.iszhenlong = true;
                            zw.WeihuiheBefore();
                            ZhandouSkill zhenlongzhdj = new ZhandouSkill("真龙护体+aoedmg+" + zw.skill2.smalltype + "+0+" + zw.skill2.dmg + "++0+0");
                            zw.SkillUse(zhenlongzhdj, Zhandou._instance.GetARandomEnemy(zw), false, true);
                        }
                    }
                }
            }
            else if (zs.type == "aoedmg") {
                // Area hits: every living unit on the target's side is struck in each wave, and ts
                // is the wave count.
                if (zs.smalltype == "1duan" || zs.smalltype == "3duan" || zs.smalltype == "3duanxy2" || zs.smalltype == "3duanxy2!" || zs.smalltype=="zhenlong" || zs.smalltype == "zhenlong2" || zs.smalltype == "zhenlong3" || zs.smalltype=="1duanda" || zs.smalltype == "1duandax")
                {
                    int ts = 1;//伤害次数
                    string ddh = "admg1duan";
                    if (zs.smalltype == "3duan" || zs.smalltype == "3duanxy2" || zs.smalltype == "3duanxy2!")
                    {
                        ts = 3;
                        ddh = "admg3duan";
                        // Wave counts by name: 血战 4, 恶来 5, 古之恶来 6, 火计 4 and 千金散尽 2. Other 3duan
                        // skills keep 3.
                        if (zs.skillname == "怒!血战" || zs.skillname == "血战")
                        {
                            ts = 4;
                        }
                        else if (zs.skillname == "恶来") {
                            ts = 5;
                        }
                        else if (zs.skillname == "古之恶来" || zs.skillname == "恶来")
                        {
                            ts = 6;
                        }
                        else if (zs.skillname == "火计") {
                            ts = 4;
                        }
                        else if (zs.skillname == "千金散尽")
                        {
                            ts = 2;
                        }
                    }
                    int jiuzhupos = 0;
                    List<ZhandouWujiang> dqs = new List<ZhandouWujiang>();
                    List<ZhandouWujiang> qinglongs = new List<ZhandouWujiang>();
                    List<ZhandouWujiang> zhenlongs = new List<ZhandouWujiang>();//真龙
                    List<ZhandouWujiang> dikangdanqis = new List<ZhandouWujiang>();
                    List<ZhandouWujiang> huangtians = new List<ZhandouWujiang>();
                    List<List<ZhandouWujiang>> otdsems = new List<List<ZhandouWujiang>>();
                    List<int> otdems = new List<int>();
                    for (int j = 0; j < ts; j++)
                    {
                        // Labels run admg3duan0, admg3duan01 and admg3duan012, and stay at
                        // admg3duan012 for any later waves.
                        if (ddh == "admg3duan" || ddh == "admg3duan0" || ddh == "admg3duan01")
                        {
                            ddh = ddh + j;
                        }
                        // Raw damage is computed once per wave from live strength and shared by
                        // every target of that wave before the per-target adjustments.
                        int td = zs.dmg * GetStr() / 100;
                        List<string> mainstrs = new List<string>();
                        List<ZhandouWujiang> elaiwjs = new List<ZhandouWujiang>();
                        // The 恶来 skills hit one random living enemy per wave instead of everyone.
                        if (zs.skillname == "古之恶来" || zs.skillname == "恶来")
                        {
                            foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                                if (target.IsTeamMate(zw) && zw.status == "normal")
                                {
                                    elaiwjs.Add(zw);
                                }
                            }
                        }
                        int elaiindex = UnityEngine.Random.Range(0, elaiwjs.Count);
                        foreach (ZhandouWujiang en in Zhandou._instance.wujiangs.ToArray())
                        {
                            // The fourth wave of 血战 hits only the main target, for 8/3 of the
                            // damage.
                            if (zs.skillname == "怒!血战" || zs.skillname == "血战")
                            {
                                if (j == 3 && en != target) {
                                    continue;
                                }
                            }
                            if (zs.skillname == "古之恶来" || zs.skillname == "恶来")
                            {
                                if (en != elaiwjs[elaiindex])
                                {
                                    continue;
                                }
                            }
                            // The target counts as its own teammate, so it is included; dead units
                            // are skipped.
                            if (target.IsTeamMate(en) && en.status != "dead") {
                                bool isuh = false;//此局结束对这个武将再出uh
                                bool isuhwj = false;//对此武将uh
                                int end = en.GetDef();
                                if (jianghun == "麒麟" && UnityEngine.Random.Range(0, 100) < 50)
                                {
                                    end = end * 55 / 100;
                                    isuh = true;
                                }
                                bool iscrit = false;
                                int otd = td;
                                if (zs.smalltype == "1duanda" || zs.smalltype == "1duandax")
                                {
                                    // 1duanda: targets at 60% hp or more take 150%, all others
                                    // take 50%.
                                    if (en.hpnow >= en.hpmaxnow * 6 / 10)
                                    {
                                        otd = td * 150 / 100;
                                    }
                                    else {
                                        otd = td * 50 / 100;
                                    }
                                }
                                if (zs.skillname == "诈降") {
                                    Derest(100, zs.dmg, en);
                                }else if (zs.skillname == "真!诈降")
                                {
                                    Derest(100, zs.dmg*2+1, en);
                                }
                                else if (zs.skillname == "怒!血战"|| zs.skillname == "血战")
                                {
                                    if (j == 3) {
                                        otd = otd * 8 / 3;
                                    }
                                }
                                else if (zs.skillname == "驱虎")
                                {
                                    if (!Hunluan(zs.dmg*4/10, en))
                                    {
                                        dikangdanqis.Add(en);
                                    }
                                }
                                else if (zs.skillname == "小霸王")
                                {
                                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                                    {
                                        if (zw.IsTeamMate(this) && zw.status == "normal")
                                        {
                                            zw.AdBawang(1);
                                        }
                                    }
                                }
                                if (DamageTo(otd, en, out iscrit, out int totd, end, out jiuzhupos))
                                {
                                    dikangdanqis.Add(en);
                                }
                                if (zs.skillname == "称帝")
                                {
                                    // 称帝 compares with base hp, not the possibly lowered hpmaxnow,
                                    // and adds 20% below 40% of it.
                                    if (en.hpnow < en.hp*4/10)
                                    {
                                        totd = totd * 12 / 10;
                                    }
                                }
                                else if (zs.skillname == "威震" || zs.skillname == "威震合肥")
                                {
                                    // Stun chance is 20 plus one per 5 points by which the
                                    // attacker is faster, once it is at least 5 faster. Damage
                                    // rises 2% per point by which the target is faster. Attacker
                                    // 250 against target 200 gives a stun base of 30 and no bonus;
                                    // attacker 200 against 250 gives 20 and double damage.
                                    if (!Xuanyun(20+ (GetSpd()- en.GetSpd()>=5 ? (GetSpd() - en.GetSpd()) / 5:0), en, 1))
                                    {
                                        dikangdanqis.Add(en);
                                    }
                                    totd = totd * (100 + (en.GetSpd() - GetSpd() > 0 ? (en.GetSpd() - GetSpd()) * 2 : 0)) / 100;
                                    if (zs.skillname == "威震合肥" && UnityEngine.Random.Range(0, 100) < 20) {
                                        Zhandou._instance.AtToFirst(this);
                                    }
                                }
                                else if (zs.skillname == "乘胜追击")
                                {
                                    int co = 0;
                                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                                    {
                                        // Counts the target's teammates that are not normal, dead
                                        // ones included, and adds 20% each, so two fallen allies
                                        // give 140%.
                                        if (en.IsTeamMate(zw) && zw.status != "normal") {
                                            co++;
                                        }
                                    }
                                    totd = totd * (100+20*co) / 100;
                                }
                                else if (zs.skillname == "退敌") {
                                    en.atbar -= 300000;
                                }
                                while (totd > 0 && en.GetDun() != null) {
                                    Buff df = en.GetDun();
                                    if (df != null) {
                                        if (df.type == "bawang")
                                        {
                                            en.buffs.Remove(df);
                                            totd = 0;
                                            iscrit = false;
                                        }
                                        else
                                        {
                                            if (totd >= df.str)
                                            {
                                                totd -= df.str;
                                                en.buffs.Remove(df);
                                            }
                                            else
                                            {
                                                df.str -= totd;
                                                totd = 0;
                                            }
                                        }
                                    }
                                }

                                int ys = 0;
                                //对单体目标真实伤害
                                int xixue = 0;
                                if (totd > 0)
                                {
                                    if (jianghun == "盘古")
                                    {
                                        if (en.hpnow > en.hpmaxnow * 7 / 10)
                                        {
                                            totd = totd * 14 / 10;
                                            isuh = true;
                                        }
                                    }
                                    else if (jianghun == "白虎")
                                    {
                                        if (en.hpnow < en.hpmaxnow * 3 / 10)
                                        {
                                            totd = totd * 15 / 10;
                                            isuh = true;
                                        }
                                    }
                                    else if (jianghun == "应龙")
                                    {
                                        if (iscrit && UnityEngine.Random.Range(0, 100) < 40)
                                        {
                                            ys = en.hpmaxnow / 10;
                                            if (ys > GetStr() * 120 / 100)
                                            {
                                                ys = GetStr() * 120 / 100;
                                                isuh = true;
                                            }
                                        }
                                    }
                                    else if (jianghun == "贪狼")
                                    {
                                        xixue = totd * 2 / 10;
                                        AdHp(xixue);
                                        isuh = true;
                                    }
                                }
                                if (jianghun == "破军")
                                {
                                    int gl = 20;
                                    if (en.IsHasUpBuff())
                                    {
                                        gl = 30;
                                    }
                                    if (UnityEngine.Random.Range(0, 100) < gl)
                                    {
                                        en.AtDe(300000);
                                        isuh = true;
                                    }
                                }
                                if (zs.smalltype == "3duanxy2!" || zs.smalltype == "3duanxy2")
                                {
                                    if (en.IsBeXuanyun())
                                    {
                                        // Against stunned targets, the 3duanxy2 skills multiply by
                                        // the attacker's base crtd field, without crit damage
                                        // buffs, so crtd 150 makes it 1.5x.
                                        totd = totd * crtd/100;
                                    }
                                }
                                string ts1 = string.Empty;
                                int js = 0;//金锁
                                if (totd > 0)
                                {
                                    if (en.jianghun == "玄武")
                                    {
                                        totd = totd * 7 / 10;
                                        isuhwj = true;
                                    }
                                    else if(en.jianghun == "伏羲")
                                    {
                                        if (UnityEngine.Random.Range(0, 100) < 30)
                                        {
                                            js = totd + ys;
                                            bool w = DeHp(totd + ys);
                                            if (w)
                                            {
                                                ts1 = "d";
                                                Dead();
                                            }
                                            isuhwj = true;
                                        }
                                    }
                                }
                                // The zhenlong stuns use a base chance of 500, which lands unless
                                // resist is very high or the target holds shipo. With hit 0, even
                                // resist 400 gives 500*100/500 = 100.
                                if (zs.smalltype == "zhenlong2" && UnityEngine.Random.Range(0, 100) < 10) {
                                    if (!Xuanyun(500, en, 1)) {
                                        dikangdanqis.Add(en);
                                    }
                                }
                                if (zs.smalltype == "zhenlong3" && UnityEngine.Random.Range(0, 100) < 20)
                                {
                                    if (!Xuanyun(500, en, 1))
                                    {
                                        dikangdanqis.Add(en);
                                    }
                                }
                                if (skill2.smalltype == "zhengfu")
                                {
                                    Debug.Log(name+skill2.smalltype);
                                    HuifuAction(Zhandou._instance.GetHpminSelf(this),(totd+ys)*6/10, string.Empty);
                                }
                                //AI特有的攻击时减30%兵力上限
                                if (teamcode >= 10)
                                {
                                    en.DeHpmax((totd + ys) * 30 / 100);
                                }
                                bool isdead = false;
                                int lot = 0;
                                Buff tx = en.GetBuffByType("tongxin");
                                if (tx != null)
                                {
                                    lot = totd + ys;
                                    List<ZhandouWujiang> tongxinzw = new List<ZhandouWujiang>();
                                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                                    {
                                        if (en.IsTeamMate(zw) && zw.status == "normal" && en.poscode != zw.poscode && zw.GetBuffByType("tongxin") != null)
                                        {
                                            tongxinzw.Add(zw);
                                        }
                                    }
                                    lot = lot / Math.Max(1, tongxinzw.Count);
                                    isdead = en.DeHp(lot);
                                    otdsems.Add(tongxinzw);
                                    otdems.Add(lot);
                                    totd = lot;
                                    ys = ys / Math.Max(1, tongxinzw.Count);
                                }
                                else
                                {
                                    isdead = en.DeHp(totd + ys);
                                }
                                string ts2 = string.Empty;
                                if (isdead)
                                {
                                    // 1duandax rewards a kill with three points.
                                    if (zs.smalltype == "1duandax")
                                    {
                                        CPUp(3);
                                    }
                                    if (skill2.smalltype == "chongzhi" || skill2.smalltype == "jiang")
                                    {
                                        Zhandou._instance.AtToFirst(this);
                                    }
                                    en.Dead();
                                    ts2 = "d";
                                }
                                else if (totd > 0)
                                {
                                    if (en.skill2.skillname == "智迟")
                                    {
                                        en.HuifuAoeAction();
                                    }
                                    else if (en.skill2.skillname == "浑身是胆")
                                    {
                                        if (UnityEngine.Random.Range(0, 100) < 30)
                                        {
                                            dqs.Add(en);
                                        }
                                    }
                                    else if (en.skill2.skillname == "铁军")
                                    {
                                        if (j == 0)
                                        {
                                            int res = en.GetStr() * 15 / 100;
                                            en.HuifuAction(en, res);
                                        }
                                    }
                                    else if (en.skill2.skillname == "威震淮汝")
                                    {
                                        int yl = (en.hpmaxnow - en.hpnow) * 100 / en.hpmaxnow / 20;
                                        //检测是否变化
                                        Buff defwz = en.GetBuffByType("defwz");
                                        bool isadd = false;
                                        if (defwz != null)
                                        {
                                            if (defwz.str != yl * en.skill2.dmg)
                                            {
                                                isadd = true;
                                            }
                                        }
                                        else
                                        {
                                            if (yl * en.skill2.dmg > 0)
                                            {
                                                isadd = true;
                                            }
                                        }
                                        if (isadd)
                                        {
                                            en.AdWeizhenDef(yl * en.skill2.dmg);
                                            Zhandou._instance.AddZhandouAction(new ZhandouAction("bebuff", "1", en.skill2.skillname, en.poscode));
                                        }
                                    }
                                    else if (en.skill2.skillname == "愈战愈勇")
                                    {
                                        en.AdYZYY((totd * en.skill2.dmg) / 100);
                                    }
                                    else if (en.skill2.skillname == "奸雄")
                                    {
                                        ZhandouWujiang tt = Zhandou._instance.GetARandomSelf(en, true);
                                        if (tt != null)
                                        {
                                            en.AdCrtd(en.skill2.dmg, 1, tt);
                                            Zhandou._instance.AddZhandouAction(new ZhandouAction("bebuff", "1", en.skill2.skillname, en.poscode));
                                        }
                                    }

                                    if (en.HasZhenlong() && UnityEngine.Random.Range(0, 100) < 10)
                                    {
                                        zhenlongs.Add(en);
                                    }
                                    if (en.jianghun == "青龙") {
                                        if (UnityEngine.Random.Range(0, 100) < 35)
                                        {
                                            qinglongs.Add(en);
                                            isuhwj = true;
                                        }
                                    }else if (en.jianghun == "雏凤" && iscrit)
                                    {
                                        isuhwj = true;
                                        en.DizangDun(en);
                                        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                                        {
                                            if (zw.teamcode == en.teamcode)
                                            {
                                                if (zw.poscode != en.poscode)
                                                {
                                                    if (zw.status == "normal")
                                                    {
                                                        if (UnityEngine.Random.Range(0, 100) < 30)
                                                        {
                                                            en.DizangDun(zw);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (jianghun == "祝融")
                                    {
                                        bool hit = Shuimian(20, en);
                                        if (!hit)
                                        {
                                            dikangdanqis.Add(en);
                                        }
                                        if (hit)
                                        {
                                            isuh = true;
                                        }
                                    }
                                    else if (jianghun == "共工")
                                    {
                                        bool hit = Xuanyun(8, en, 1);
                                        if (!hit)
                                        {
                                            dikangdanqis.Add(en);
                                        }
                                        if (hit)
                                        {
                                            isuh = true;
                                        }
                                    }
                                    else if (jianghun == "蚩尤")
                                    {
                                        bool hit = Hunluan(15, en);
                                        if (!hit)
                                        {
                                            dikangdanqis.Add(en);
                                        }
                                        if (hit)
                                        {
                                            isuh = true;
                                        }
                                    }
                                }
                                int haof = 0;
                                string js2 = ts2 + "+" + en.poscode + "+" + totd + (iscrit ? ",c" : string.Empty) + (ys > 0 ? "-" + ys : string.Empty) + (haof > 0 ? "+" + haof : "+") + (isuhwj ? "+" + en.jianghun : "+");
                                js2 += (js > 0 || isuh || xixue > 0 ? "|" + ts1 + "+" + poscode + "+" + (js > 0 ? js + string.Empty : string.Empty) + "+" + (xixue > 0 ? xixue + string.Empty : string.Empty) + "+" + (isuh ? jianghun : string.Empty) : string.Empty);
                                mainstrs.Add(js2);
                                if (en.status == "dead")
                                {
                                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                                    {
                                        if (zw.IsTeamMate(en) && zw.IsCanAt() && zw.skill2.smalltype == "huangtian")
                                        {
                                            huangtians.Add(zw);
                                        }
                                    }
                                }
                            }
                        }
                        string mm = string.Empty;
                        foreach (string str in mainstrs)
                        {
                            if (mm == string.Empty)
                            {
                                mm = mm + str;
                            }
                            else
                            {
                                mm = mm + "|" + str;
                            }
                        }
                        // The tick runs once per cast, after the last wave's effects and never for
                        // counters.
                        if (!iscounter && j == ts - 1)
                        {
                            BuffDeTime();
                        }
                        ZhandouAction za = new ZhandouAction(ddh, "1", zs.skillname, poscode, mm);
                        Zhandou._instance.AddZhandouAction(za);
                        
                        //先判断死亡
                        if (Zhandou._instance.isOver())
                        {
                            break;
                        }
                        if (status == "dead")
                        {
                            break;
                        }
                    }
                    if (Zhandou._instance.isOver()) {
                        return;
                    }
                    if (fx && zs.needcp > 0&& status == "normal")
                    {

                        CheckJiangji();
                   }
                    if (iscounter)
                    {
                        Zhandou._instance.AtafterAction(this);
                    }

                    // Unlike the single-target branch, tongxin shares here are applied after the
                    // after-action hook, and not at all if the battle has ended.
                    for (int i = 0; i < otdsems.Count; i++)
                    {
                        if (otdems[i] > 0)
                        {
                            Aoediaoxue(otdsems[i], otdems[i], dikangdanqis, dqs, qinglongs, zhenlongs, huangtians, ref jiuzhupos);
                        }
                    }
                    //救主
                    if (jiuzhupos > 0)
                    {
                        ZhandouWujiang jyzw = Zhandou._instance.GetWJByPoscode(jiuzhupos);
                        if (jyzw != null)
                        {
                            if (jyzw.IsCanAt() && !jyzw.isJiuzhu)
                            {
                                jyzw.isJiuzhu = true;
                                jyzw.SkillUse(jyzw.skill1, this, true);
                            }
                        }
                    }
                    foreach (ZhandouWujiang zw in huangtians)
                    {
                        if (zw.IsCanAt())
                        {
                            zw.WeihuiheBefore();
                            ZhandouSkill zsk = new ZhandouSkill("黄天当立+dantidmg+1duanxuanyun+0+" + zw.skill2.dmg + "++0+0");
                            zw.SkillUse(zsk, this, true);
                        }
                    }
                    //浑身是胆发动
                    foreach (ZhandouWujiang zw in dikangdanqis)
                    {
                        if (zw.skill2.skillname == "浑身是胆")
                        {
                            if (UnityEngine.Random.Range(0, 100) < 30)
                            {
                                if (zw.status != "normal")
                                {
                                    continue;
                                }
                                if (zw.hunshennum > 0)
                                {
                                    zw.hunshennum -= 1;
                                    zw.AdDanqi(1, 75,4);
                                    Zhandou._instance.AddZhandouAction(new ZhandouAction("buff", "1", zw.skill2.skillname, zw.poscode));
                                    Fanji(zw);
                                }
                            }
                        }
                    }
                    foreach (ZhandouWujiang zw in dqs)
                    {
                        if (zw.status != "normal")
                        {
                            continue;
                        }
                        if (zw.hunshennum > 0)
                        {
                            zw.hunshennum -= 1;
                            zw.AdDanqi(1, 75,4);
                            Zhandou._instance.AddZhandouAction(new ZhandouAction("buff", "1", zw.skill2.skillname, zw.poscode));
                            Fanji(zw);
                        }
                    }
                    foreach (ZhandouWujiang zw in qinglongs)
                    {
                        if (zw.status != "normal")
                        {
                            continue;
                        }
                        if (zw.qinglongnum > 0)
                        {
                            zw.qinglongnum -= 1;
                            Fanji(zw);
                        }
                    }
                    foreach (ZhandouWujiang zw in zhenlongs)
                    {
                        if (zw.status != "normal")
                        {
                            continue;
                        }
                        if (zw.status == "normal" && !zw.iszhenlong)//只能出一次
                        {
                            zw.iszhenlong = true;
                            zw.WeihuiheBefore();
                            ZhandouSkill zhenlongzhdj = new ZhandouSkill("真龙护体+aoedmg+" + zw.skill2.smalltype + "+0+" + zw.skill2.dmg + "++0+0");
                            zw.SkillUse(zhenlongzhdj, Zhandou._instance.GetARandomEnemy(zw), false, true);
                        }
                    }
                }
            }
            else if (zs.type == "fuhuo")
            {
                // Single revive worth dmg percent of the caster's max hp. It can crit and gets the
                // 神农 bonus. Fuhuo sets the target back to normal and heals it from the 0 hp that
                // DeHp left.
                if (zs.smalltype == "danti")
                {
                    int hf = (zs.dmg * hpmaxnow) / 100;
                    bool isc = false;
                    if (UnityEngine.Random.Range(0, 100) < GetCrt())
                    {
                        hf = hf * GetCrd() / 100;
                        isc = true;
                    }
                    if (jianghun == "神农")
                    {
                        hf = hf * 12 / 10;
                    }
                    Fuhuo(hf, target);
                    string js = target.poscode + "+" + hf;
                    ZhandouAction za = new ZhandouAction("fuhuodanti", "1", zs.skillname, poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "taiping")
                {
                    // taiping revives every dead teammate of the target and tags each with a
                    // taiping buff. Iskuilei then makes IsCanAt refuse to let them act while that
                    // buff lasts.
                    string js = string.Empty;
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        Debug.Log(zw.name + "|" + zw.status);
                        if (zw.IsTeamMate(target) && zw.status == "dead")
                        {
                            int hf = (hpmaxnow * zs.dmg) / 100;
                            if (UnityEngine.Random.Range(0, 100) < GetCrt())
                            {
                                hf = hf * GetCrd() / 100;
                            }
                            if (jianghun == "神农")
                            {
                                hf = hf * 12 / 10;
                            }
                            Fuhuo(hf, zw);
                            Buff b = new Buff("taiping+" + zs.dmg + "+1+zhongdu");
                            zw.buffs.Add(b);
                            if (js != string.Empty)
                            {
                                js = js + "." + zw.poscode + "+" + hf;
                            }
                            else
                            {
                                js = zw.poscode + "+" + hf;
                            }
                        }
                    }
                    ZhandouAction za = new ZhandouAction("fuhuoaoe", "1", zs.skillname, poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "aoe")
                {
                    // 遗计 costs the caster all but 1 hp and stuns it for 2 turns at a base chance
                    // of 500 before reviving the fallen. The self-stun is rolled with the caster's
                    // own hit against its own resist, and shipo can cancel it.
                    if (zs.skillname == "遗计") {
                        int dp = hpnow -1;
                        DeHp(dp);
                        Xuanyun(500,this,2);
                        string dpjs = poscode + "+" + dp;
                        Zhandou._instance.AddZhandouAction(new ZhandouAction("dehp", "1", string.Empty, poscode, dpjs));
                    }
                    string js = string.Empty;
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (zw.IsTeamMate(target) && zw.status == "dead")
                        {
                            int hf = (hpmaxnow * zs.dmg) / 100;
                            if (UnityEngine.Random.Range(0,100) < GetCrt()) {
                                hf = hf * GetCrd() / 100;
                            }
                            if (jianghun == "神农")
                            {
                                hf = hf * 12 / 10;
                            }
                            Fuhuo(hf, zw);
                            // Revived units get 300000 ticks of gauge through AtChange, which
                            // multiplies by their own speed.
                            zw.AtChange(300000);
                            if (js != string.Empty)
                            {
                                js = js + "." + zw.poscode + "+" + hf;
                            }
                            else
                            {
                                js = zw.poscode + "+" + hf;
                            }
                        }
                    }
                    ZhandouAction za = new ZhandouAction("fuhuoaoe", "1", zs.skillname, poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                // Non-damage branches tick buffs even on counters, unlike the damage branches.
                BuffDeTime();
            }
            else if (zs.type == "dehp")
            {
                if (zs.smalltype == "shiruo")
                {
                    // Self damage of dmg percent of current hp; units in team 1 gain three points
                    // for it.
                    int shir = hpnow * zs.dmg / 100;
                    DeHp(shir);
                    if (teamcode == 1) {
                        CPUp(3);
                    }
                    string js = poscode + "+" + shir;
                    ZhandouAction za = new ZhandouAction("dehp", "1", zs.skillname, poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "huifu") {
                if (zs.smalltype == "danti")
                {
                    int hf = (zs.dmg * hpmaxnow) / 100;
                    bool isc = false;
                    if (UnityEngine.Random.Range(0, 100) < GetCrt())
                    {
                        hf = hf * GetCrd() / 100;
                        isc = true;
                    }
                    if (jianghun == "神农")
                    {
                        hf = hf * 12 / 10;
                    }
                    hf = GetHuifu(hf, target);
                    //zhengjun
                    if (zs.skillname == "整军")
                    {
                        // 整军 also clears up to three debuffs and grants a 3-turn 援军 regeneration
                        // of hf per turn, which AtBeforeBuffDetime applies.
                        Qusan(100, 3, target);
                        AdZhengjun(hf, 3, target);
                    }
                    // With the wuqin passive, a critical heal splashes 30% to each other living
                    // teammate, so a 1000 heal gives 300 to each.
                    if (isc && skill2.smalltype == "wuqin")
                    {
                        Huifu(hf, target);
                        string js = target.poscode + "+" + hf;
                        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                        {
                            if (IsTeamMate(zw) && zw != target && zw.status == "normal")
                            {
                                Huifu(hf * 3 / 10, zw);
                                js = js + "." + zw.poscode + "+" + hf * 3 / 10;
                            }
                        }
                        ZhandouAction za = new ZhandouAction("huifuaoe", "1", zs.skillname, poscode, js);
                        Zhandou._instance.AddZhandouAction(za);
                    }
                    else
                    {
                        Huifu(hf, target);
                        string js = target.poscode + "+" + hf;
                        ZhandouAction za = new ZhandouAction("huifudanti", "1", zs.skillname, poscode, js);
                        Zhandou._instance.AddZhandouAction(za);
                    }
                }
                else if (zs.smalltype == "lvbu")
                {
                    int nqn = GetNuqiNum();
                    NuqiClear();
                    // Heals rage stacks times dmg percent of max hp and consumes all rage: 3
                    // stacks, dmg 10 and max 10000 give 3000.
                    int hf = nqn * (zs.dmg * hpmaxnow) / 100;
                    bool isc = false;
                    if (UnityEngine.Random.Range(0, 100) < GetCrt())
                    {
                        hf = hf * GetCrd() / 100;
                        isc = true;
                    }
                    if (jianghun == "神农")
                    {
                        hf = hf * 12 / 10;
                    }
                    hf = GetHuifu(hf, this);
                    Huifu(hf, this);
                    string js = poscode + "+" + hf;
                    ZhandouAction za = new ZhandouAction("huifudanti", "1", zs.skillname, poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "aoekujian")
                {
                    int hf = (zs.dmg * hpmaxnow) / 100;
                    bool isc = false;
                    if (UnityEngine.Random.Range(0, 100) < GetCrt())
                    {
                        hf = hf * GetCrd() / 100;
                        isc = true;
                    }
                    if (jianghun == "神农")
                    {
                        hf = hf * 12 / 10;
                    }
                    hf = GetHuifu(hf, target);
                    // Self damage of dmg percent of current hp comes first. The caster then heals
                    // itself only if that leaves it below 30% of max, while every other living
                    // teammate is always healed.
                    if (zs.smalltype == "aoekujian") {
                        int dp = hpnow * zs.dmg / 100;
                        DeHp(dp);
                        string js = poscode + "+" + dp;
                        Zhandou._instance.AddZhandouAction(new ZhandouAction("dehp", "1", string.Empty, poscode, js));
                    }
                    string js1 = string.Empty;
                    if (hpnow < hpmaxnow*3/10) {
                        Huifu(hf, this);
                        js1 = poscode + "+" + hf;
                    }
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                        if (IsTeamMate(zw) && zw != this && zw.status == "normal") {
                            Huifu(hf ,zw);
                            if (js1 == string.Empty)
                            {
                                js1 = js1 + zw.poscode + "+" + hf;
                            }
                            else
                            {
                                js1 = js1 + "." + zw.poscode + "+" + hf;
                            }
                        }
                    }
                    ZhandouAction za = new ZhandouAction("huifuaoe", "1", zs.skillname, poscode, js1);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "aoe")
                {
                    int hf = (zs.dmg * hpmaxnow) / 100;
                    // 援军 bases the heal on strength instead of max hp, and also gives each living
                    // unit with the same teamcode a 2-turn regeneration worth a quarter of it.
                    if (zs.skillname == "援军") {
                        hf = (zs.dmg * GetStr()) / 100;
                    }
                    bool isc = false;
                    if (UnityEngine.Random.Range(0, 100) < GetCrt())
                    {
                        hf = hf * GetCrd() / 100;
                        isc = true;
                    }
                    if (jianghun == "神农")
                    {
                        hf = hf * 12 / 10;
                    }
                    hf = GetHuifu(hf, target);
                    if (zs.skillname == "援军")
                    {
                        AdYuanjun(hf/4, 2);
                    }
                    string js = string.Empty;
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (IsTeamMate(zw) && zw.status == "normal")
                        {
                            Huifu(hf, zw);
                            if (js == string.Empty)
                            {
                                js = js + zw.poscode + "+" + hf;
                            }
                            else
                            {
                                js = js + "." + zw.poscode + "+" + hf;
                            }
                        }
                    }
                    ZhandouAction za = new ZhandouAction("huifuaoe", "1", zs.skillname, poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "latiao")
            {
                if (zs.smalltype == "normal")
                {
                    // Pushes every non-dead same-team unit's gauge forward 300000 and gives the
                    // team a 2-turn strength buff, 3 turns on the caster.
                    Latiao();
                    AdStr(zs.dmg, 2);
                    ZhandouAction za = new ZhandouAction("latiaonormal", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "actionnow") {
                if (zs.smalltype == "str" || zs.smalltype == "strover") {
                    // Moves the target to the front of the turn order and gives it a 1-turn
                    // strength buff, or 2 turns if the target is the caster.
                    Zhandou._instance.AtToFirst(target);
                    AdStr(zs.dmg, 1,target);
                    ZhandouAction za = new ZhandouAction("actionnow", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "buff")
            {
                if (zs.smalltype == "strup" || zs.smalltype == "strup2")
                {
                    // Team strength buff for 2 turns, or 3 for strup2, after the caster moves to
                    // the front; the caster's own copy gets one extra turn.
                    int hh = 2;
                    if (zs.smalltype == "strup2")
                    {
                        hh = 3;
                    }
                    Zhandou._instance.AtToFirst(this);
                    AdStr(zs.dmg, hh);
                    ZhandouAction za = new ZhandouAction("buff", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "mielv")
                {
                    // mielv: each ally is cleansed of up to four debuffs for certain, while each
                    // enemy loses up to two positive buffs on 67% rolls and is slowed by 20 for 2
                    // turns.
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (IsTeamMate(zw) && zw.status == "normal")
                        {
                            Qusan(100, 4, zw);
                        }
                        else if (!IsTeamMate(zw) && zw.status == "normal")
                        {
                            Qusan(67, 2, zw);
                            DeSpd(100, 20, 2, zw);
                        }
                    }
                    ZhandouAction za = new ZhandouAction("buff", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "hujia" || zs.smalltype == "guixin") {
                    // AdTongxin must run before AdGuixin, because DeTongxin strips guixin as well
                    // as tongxin. Every living teammate gets a link buff carrying 5% of the
                    // caster's max hp, and the guixin timer on the caster decides when the links
                    // end.
                    AdTongxin(this,hpmaxnow*5/100);
                    AdGuixin(zs.dmg);
                    ZhandouAction za = new ZhandouAction("buff", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "jinnang") {
                    // jinnang costs dmg percent of current hp and gives each living teammate one
                    // permanent shipo charge. That charge cancels the next sleep, stun, confusion
                    // or taunt that lands on them.
                    int jn = hpnow * zs.dmg / 100;
                    DeHp(jn);
                    string js = poscode + "+" + jn;
                    Zhandou._instance.AddZhandouAction(new ZhandouAction("dehp", "1", string.Empty, poscode, js));
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                        if (IsTeamMate(zw) && zw.status == "normal")
                        {
                            zw.AdShipo(1,false);
                        }
                    }
                    ZhandouAction za = new ZhandouAction("buff", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "zhenfen") {
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
                        if (zw.IsTeamMate(this) && zw.status=="normal")
                        {
                            // Two-turn crit buff for each living teammate, with one extra turn for
                            // the caster.
                            AdCrt(zs.dmg,2,zw);
                        }
                    }
                    ZhandouAction za = new ZhandouAction("buff", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "chaofeng")
            {
                if (zs.smalltype == "aoe")
                {
                    // The aoe taunt, sleep and shield branches hit every non-dead unit with the
                    // target's exact teamcode, not IsTeamMate's grouping.
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (zw.teamcode == target.teamcode)
                        {
                            if (zw.status != "dead")
                            {
                                Chaofeng(zs.dmg, zw);
                            }
                        }
                    }

                    ZhandouAction za = new ZhandouAction("chaofengaoe", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                else if (zs.smalltype == "huchi")
                {
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (IsTeamMate(zw))
                        {

                        }
                        else {
                            if (zw.status == "normal")
                            {
                                Chaofeng(50, zw);
                            }
                        }
                    }
                    // huchi: taunts living enemies at a base chance of 50, then slows the caster
                    // by 40% of its speed and gives it a dmg-percent damage cut. Both last 1 turn
                    // plus the self bonus turn.
                    DeHuchiSpd(GetSpd()*4/10, 1, this);
                    AdHuchi(zs.dmg, 1, this);
                    ZhandouAction za = new ZhandouAction("chaofengaoe", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "shuimian")
            {
                if (zs.smalltype == "aoe")
                {
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (zw.teamcode == target.teamcode)
                        {
                            if (zw.status != "dead")
                            {
                                Shuimian(zs.dmg, zw);
                            }
                        }
                    }

                    ZhandouAction za = new ZhandouAction("shuimianaoe", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
            else if (zs.type == "dun")
            {
                if (zs.smalltype == "aoe")
                {
                    foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
                    {
                        if (zw.teamcode == target.teamcode)
                        {
                            if (zw.status != "dead")
                            {
                                Dun(zs.dmg, zw);
                            }
                        }
                    }

                    ZhandouAction za = new ZhandouAction("dunaoe", "1", zs.skillname, poscode, string.Empty);
                    Zhandou._instance.AddZhandouAction(za);
                }
                if (fx && zs.needcp > 0 && status == "normal")
                {
                    CheckJiangji();
                }
                BuffDeTime();
            }
        }
        else
        {
            // A cast whose cost could not be paid becomes a normal attack on a random enemy.
            NormalAttack();
        }
        // Revive pass after every cast, over a snapshot of the roster. Any dead unit still holding
        // buffs, such as the fuhuo buff that Dead leaves at four bugan or zaiqi stacks, returns
        // with a fifth of the caster's max hp, which can crit. A 再起 unit then casts skill3 for
        // free at a random enemy.
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs.ToArray()) {
            if (zw.status == "dead") {
                if (zw.buffs.Count > 0)
                {
                    int hf = hpmaxnow / 5;
                    bool isc = false;
                    if (UnityEngine.Random.Range(0, 100) < GetCrt())
                    {
                        hf = hf * GetCrd() / 100;
                        isc = true;
                    }
                    if (jianghun == "神农")
                    {
                        hf = hf * 12 / 10;
                    }
                    Fuhuo(hf, zw);
                    zw.buffs.Clear();
                    string js = zw.poscode + "+" + hf;
                    ZhandouAction za = new ZhandouAction("fuhuodanti", "1", zw.skill2.skillname, zw.poscode, js);
                    Zhandou._instance.AddZhandouAction(za);
                    if (zw.skill2.skillname == "再起") {
                        zw.SkillUse(zw.skill3, Zhandou._instance.GetARandomEnemy(zw), false, false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// If a jiangji mark sits on this unit, the unit in the stored slot strikes this one with its
    /// normal attack as a counter, provided its status is normal.
    /// </summary>
    public void CheckJiangji() {
        Buff b = GetBuffByType("jiangji");
        if (b != null)
        {
            ZhandouWujiang zw = Zhandou._instance.GetWJByPoscode(b.str);
            if (zw.status == "normal")
            {
                zw.SkillUse(zw.skill1, this, true);
            }
        }
    }
    /// <summary>
    /// Hook called before every out-of-turn action; its body is empty.
    /// </summary>
    public void WeihuiheBefore() {
    }
    /// <summary>
    /// Includes this unit itself, since IsTeamMate(this) is true, and skips only dead units.
    /// </summary>
    public bool IsTeamMateHasQisha() {
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs)
        {
            if (zw.status!="dead" && zw.IsTeamMate(this) && zw.jianghun == "七杀")
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Shield worth 10% of this unit's max hp, which can crit, lasting 1 turn and replacing the
    /// target's previous dun1.
    /// </summary>
    public void DizangDun(ZhandouWujiang target) {
        int dun = hpmaxnow / 10;
        bool isc = false;
        if (UnityEngine.Random.Range(0, 100) < GetCrt())
        {
            dun = dun * GetCrd() / 100;
            isc = true;
        }
        
        target.RemoveBuff("dun1");
        Buff b = new Buff("dun1+" + dun + "+1+dun");
        target.buffs.Add(b);
    }
    /// <summary>
    /// Shield worth dmg percent of the caster's max hp for 2 turns, or 3 on the caster, replacing
    /// the target's previous dun.
    /// </summary>
    public void Dun(int dmg,ZhandouWujiang target) {
        int dun = (dmg * hpmaxnow) / 100;
        bool isc = false;
        if (UnityEngine.Random.Range(0, 100) < GetCrt())
        {
            dun = dun * GetCrd() / 100;
            isc = true;
        }
        target.RemoveBuff("dun");
        Buff b = new Buff("dun+" + dun + "+2+dun");
        if (target.poscode == poscode)
        {
            b.time += 1;
        }
        target.buffs.Add(b);
    }
    /// <summary>
    /// Applied to a controlled target when the controller's side has a 七杀 unit: the target gains
    /// +30 speed for one turn, replacing one existing spd buff.
    /// </summary>
    public void QishaBuff() {
        RemoveBuff("spd");
        Buff b = new Buff("spd+30+1+spd");
        buffs.Add(b);
    }
    /// <summary>
    /// Control roll: the chance mz*(100+hit)/(100+resist) is compared with Random.Range(0,100),
    /// then a shipo charge on the target cancels a hit and is consumed. A landed confusion replaces
    /// any old one and records the caster's poscode.
    /// </summary>
    public bool Hunluan(int mz, ZhandouWujiang target) {
        int gailv = mz * (100 + GetHit()) / (100 + target.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        CheckShipo(ref ishit, target);
        if (ishit)
        {
            target.RemoveBuff("hunluan");
            Buff b = new Buff("hunluan+" + poscode + "+1+hunluan");
            target.buffs.Add(b);
            //检测七杀
            if (IsTeamMateHasQisha()) {
                target.QishaBuff();
            }
        }
        return ishit;
    }
    /// <summary>
    /// Same roll as Hunluan; huihe sets how many turns the stun lasts.
    /// </summary>
    public bool Xuanyun(int mz, ZhandouWujiang target, int huihe=1) {
        int gailv = mz * (100 + GetHit()) / (100 + target.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        CheckShipo(ref ishit, target);
        if (ishit)
        {
            target.RemoveBuff("xuanyun");
            Buff b = new Buff("xuanyun+" + poscode + "+"+huihe+"+xuanyun");
            target.buffs.Add(b);
            //检测七杀
            if (IsTeamMateHasQisha())
            {
                target.QishaBuff();
            }
        }
        return ishit;
    }
    public bool Shuimian(int mz, ZhandouWujiang target) {
        int gailv = mz * (100 + GetHit()) / (100 + target.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        CheckShipo(ref ishit, target);
        if (ishit)
        {
            target.RemoveBuff("shuimian");
            Buff b = new Buff("shuimian+" + poscode + "+1+shuimian");
            target.buffs.Add(b);
            //检测七杀
            if (IsTeamMateHasQisha())
            {
                target.QishaBuff();
            }
        }
        return ishit;
    }
    /// <summary>
    /// A shipo charge is used up only when the roll hit, so a miss keeps it.
    /// </summary>
    public void CheckShipo(ref bool ishit, ZhandouWujiang target) {
        if (ishit) {
            Buff fhg = target.GetBuffByType("shipo");
            if (fhg != null)
            {
                target.RemoveBuff("shipo");
                ishit = false;
            }
        }
    }
    /// <summary>
    /// The taunt records the caster's poscode. Attacks by a taunted unit are aimed through
    /// ChaofengPosc, and Dead frees every unit taunted by the dying one.
    /// </summary>
    public bool Chaofeng(int mz, ZhandouWujiang target) {
        int gailv = mz * (100 + GetHit()) / (100 + target.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        CheckShipo(ref ishit, target);
        if (ishit)
        {
            for (int i = 0; i < target.buffs.Count; i++) {
                if (target.buffs[i].type == "chaofeng") {
                    target.buffs.Remove(target.buffs[i]);
                    break;
                }
            }
            Buff b = new Buff("chaofeng+" + poscode + "+1+chaofeng");
            target.buffs.Add(b);

            //检测七杀
            if (IsTeamMateHasQisha())
            {
                target.QishaBuff();
            }
        }
        return ishit;
    }
    public int ChaofengPosc() {
        foreach (Buff bf in buffs) {
            if (bf.type == "chaofeng") {
                return bf.str;
            }
        }
        return 0;
    }
    /// <summary>
    /// DeCrt, DeStr, DeSpd and Derest use the same chance formula but do not check shipo. Each
    /// replaces the target's earlier buff of its type, and a self-applied one gets an extra turn
    /// because the caster's BuffDeTime runs at the end of the same action.
    /// </summary>
    public bool DeCrt(int mz,int dmg,int huihe,ZhandouWujiang w) {
        int gailv = mz * (100 + GetHit()) / (100 + w.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        if (ishit)
        {
            for (int i = 0; i < w.buffs.Count; i++)
            {
                if (w.buffs[i].type == "decrt")
                {
                    w.buffs.Remove(w.buffs[i]);
                    break;
                }
            }
            Buff b = new Buff("decrt+" + dmg + "+"+huihe+"+decrt");
            if (w.poscode == poscode)
            {
                b.time += 1;
            }
            w.buffs.Add(b);
        }
        return ishit;
    }
    public bool DeStr(int mz, int dmg, ZhandouWujiang w)
    {
        int gailv = mz * (100 + GetHit()) / (100 + w.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        if (ishit)
        {
            for (int i = 0; i < w.buffs.Count; i++)
            {
                if (w.buffs[i].type == "destr")
                {
                    w.buffs.Remove(w.buffs[i]);
                    break;
                }
            }
            Buff b = new Buff("destr+" + dmg + "+2+destr");
            if (w.poscode == poscode)
            {
                b.time += 1;
            }
            w.buffs.Add(b);
        }
        return ishit;
    }
    /// <summary>
    /// Unconditional buff appliers: each replaces the target's first buff of the same type and adds
    /// one turn when the target is the caster.
    /// </summary>
    public void AdCrtd(int dmg, int huihe, ZhandouWujiang w) {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "crtd")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("crtd+" + dmg + "+"+huihe+"+crtd");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    public void AdCrt(int dmg, int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "crt")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("crt+" + dmg + "+" + huihe + "+crt");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    public void AdStr(int dmg, int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "str")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("str+" + dmg + "+" + huihe + "+str");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    /// <summary>
    /// Only these five types can be cleansed from allies by Qusan; decrt, xuanyun, shuimian and
    /// hunluan are not included.
    /// </summary>
    public bool IsDebuff(string b) {
        if (b == "destr" || b == "dedef" || b == "derest" || b == "chaofeng"||b=="despd") {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes up to dmg positive buffs from an enemy. The first attempt always runs, each later
    /// one needs a 50% roll, and each attempt takes the first positive buff in list order. It
    /// returns the number removed, and allies are never stripped.
    /// </summary>
    public int Pochu(int dmg, ZhandouWujiang w)
    {
        int ss = 0;
        for (int i = 0; i < dmg; i++)
        {
            if (w.buffs.Count <= 0) {
                break;
            }
            int gl = 50;
            bool isyc = UnityEngine.Random.Range(0, 100) < gl;
            if (isyc || i == 0)
            {
                for (int j = 0; j < w.buffs.Count; j++)
                {
                    if (!IsTeamMate(w)) {
                        if (IsUpBuff(w.buffs[j].type)) {
                            if ((w.buffs[j].type == "tongxin" && w.GetBuffByType("guixin") != null)){
                                continue;
                            }
                            w.buffs.Remove(w.buffs[j]);
                            ss++;
                            break;
                        }
                    }
                }
            }
        }
        return ss;
    }
    /// <summary>
    /// Up to dmg attempts. On an ally every attempt succeeds and removes the first debuff in list
    /// order. On an enemy every attempt rolls the chance formula and removes the first positive
    /// buff.
    /// </summary>
    public void Qusan(int mz,int dmg, ZhandouWujiang w)
    {
        for (int i = 0; i < dmg; i++)
        {
            if (w.buffs.Count <= 0)
            {
                break;
            }
            int gl = mz * (100 + GetHit()) / (100 + w.GetResist());
            if (IsTeamMate(w))
            {
                gl = 100;
            }
            bool isyc = UnityEngine.Random.Range(0, 100) < gl;
            if (isyc)
            {
                for (int j = 0; j < w.buffs.Count; j++)
                {
                    if (IsTeamMate(w))
                    {
                        if (IsDebuff(w.buffs[j].type))
                        {
                            w.buffs.Remove(w.buffs[j]);
                            break;
                        }
                    }
                    else {
                        if (IsUpBuff(w.buffs[j].type))
                        {
                            w.buffs.Remove(w.buffs[j]);
                            break;
                        }
                    }
                }
            }
        }
    }
    public void AdHuchi(int dmg,int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "huchi")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("huchi+" + dmg + "+"+huihe+"+def");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    /// <summary>
    /// Speed penalty stored as a dehuchispd buff, which GetSpd subtracts just like despd.
    /// </summary>
    public void DeHuchiSpd(int dmg, int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "dehuchispd")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("dehuchispd+" + dmg + "+" + huihe + "+despd");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    public bool DeSpd(int mz,int dmg, int huihe, ZhandouWujiang w)
    {
        int gailv = mz * (100 + GetHit()) / (100 + w.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        if (ishit)
        {
            for (int i = 0; i < w.buffs.Count; i++)
            {
                if (w.buffs[i].type == "despd")
                {
                    w.buffs.Remove(w.buffs[i]);
                    break;
                }
            }
            Buff b = new Buff("despd+" + dmg + "+" + huihe + "+despd");
            if (w.poscode == poscode)
            {
                b.time += 1;
            }
            w.buffs.Add(b);
        }
        return ishit;
    }
    /// <summary>
    /// Healing cut of dmg percent for 3 turns. GetHuifu applies the first one found, so 50 halves a
    /// 1000 heal to 500.
    /// </summary>
    public bool Derest(int mz, int dmg, ZhandouWujiang w)
    {
        int gailv = mz * (100 + GetHit()) / (100 + w.GetResist());
        bool ishit = UnityEngine.Random.Range(0, 100) < gailv;
        if (ishit)
        {
            for (int i = 0; i < w.buffs.Count; i++)
            {
                if (w.buffs[i].type == "derest")
                {
                    w.buffs.Remove(w.buffs[i]);
                    break;
                }
            }
            Buff b = new Buff("derest+" + dmg + "+3+derest");
            if (w.poscode == poscode)
            {
                b.time += 1;
            }
            w.buffs.Add(b);
        }
        return ishit;
    }
    /// <summary>
    /// The mark stores dmg as the slot that CheckJiangji later resolves; the passive caller passes
    /// its own poscode.
    /// </summary>
    public void Jiangji(int dmg, int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "jiangji")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("jiangji+" + dmg + "+" + huihe + "+zhongdu");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    public void DeDef(int dmg, int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "dedef")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("dedef+" + dmg + "+" + huihe + "+dedef");
        if (w.poscode == poscode)
        {
            b.time += 1;
        }
        w.buffs.Add(b);
    }
    /// <summary>
    /// Permanent defence buff for 威震淮汝, replaced whenever its value changes.
    /// </summary>
    public void AdWeizhenDef(int dmg)
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].type == "defwz")
            {
                buffs.Remove(buffs[i]);
                break;
            }
        }
        Buff b = new Buff("defwz+" + dmg + "+100+def");
        buffs.Add(b);
    }
    /// <summary>
    /// Permanent speed buff that GetSpd adds like spd; only one is kept.
    /// </summary>
    public void AdLinweiSpd(int dmg){
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].type == "spdlw")
            {
                buffs.Remove(buffs[i]);
                break;
            }
        }
        Buff b = new Buff("spdlw+" + dmg + "+100+spd");
        buffs.Add(b);
    }
    /// <summary>
    /// Adds into a single permanent yzyy buff, which GetStr reads as flat strength.
    /// </summary>
    public void AdYZYY(int dmg)
    {
        bool flag = false;
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].type == "yzyy")
            {
                buffs[i].str = buffs[i].str + dmg;
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            Buff b = new Buff("yzyy+" + dmg + "+100+str");
            buffs.Add(b);
        }
    }
    /// <summary>
    /// Regeneration buff read by AtBeforeBuffDetime; it replaces any 援军 already on the target.
    /// </summary>
    public void AdZhengjun(int dmg, int huihe, ZhandouWujiang w)
    {
        for (int i = 0; i < w.buffs.Count; i++)
        {
            if (w.buffs[i].type == "援军")
            {
                w.buffs.Remove(w.buffs[i]);
                break;
            }
        }
        Buff b = new Buff("援军+" + dmg + "+"+huihe+"+res");
        w.buffs.Add(b);
    }
    /// <summary>
    /// Every living unit with the same teamcode gets a fresh 援军 regeneration that replaces its old
    /// one.
    /// </summary>
    public void AdYuanjun(int dmg, int huihe)
    {
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
            if (zw.teamcode == teamcode && zw.status == "normal") {
                for (int i = 0; i < zw.buffs.Count; i++)
                {
                    if (zw.buffs[i].type == "援军")
                    {
                        zw.buffs.Remove(zw.buffs[i]);
                        break;
                    }
                }
                Buff b = new Buff("援军+" + dmg + "+" + huihe + "+res");
                zw.buffs.Add(b);
            }
        }
    }
    public void Dejiuzhu()
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].type == "jiuzhu")
            {
                buffs.Remove(buffs[i]);
                break;
            }
        }
    }
    /// <summary>
    /// Records the guard slot pos on this unit; DamageTo and FentanDamageTo read it back as
    /// jiuzhupos.
    /// </summary>
    public void Adjiuzhu(int pos)
    {
        Dejiuzhu();
        Buff b = new Buff("jiuzhu+" + pos + "+100+res");
        buffs.Add(b);
    }
    /// <summary>
    /// bawang is a permanent shield that swallows one whole hit, and only one is kept.
    /// </summary>
    public void AdBawang(int dmg) {
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].type == "bawang")
            {
                buffs.Remove(buffs[i]);
                break;
            }
        }
        buffs.Add(new Buff("bawang+" + dmg + "+100+dun"));
    }
    /// <summary>
    /// With ishuihes, the 识破 renewal adds a 1-turn strsp and crtsp pair, which count as strength
    /// and crit points. Otherwise one permanent shipo charge replaces the old one.
    /// </summary>
    public void AdShipo(int dmg,bool ishuihes=true) {
        if (ishuihes)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].type == "strsp" || buffs[i].type == "crtsp")
                {
                    buffs.Remove(buffs[i]);
                    break;
                }
            }
            buffs.Add(new Buff("strsp+" + dmg + "+1+str"));
            buffs.Add(new Buff("crtsp+" + dmg + "+1+str"));
        }
        else
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].type == "shipo")
                {
                    buffs.Remove(buffs[i]);
                    break;
                }
            }
            buffs.Add(new Buff("shipo+" + dmg + "+100+dun"));
        }
    }
    /// <summary>
    /// Team-wide version: every non-dead unit with this teamcode gets a fresh strength buff, one
    /// turn longer on the caster.
    /// </summary>
    public void AdStr(int dmg, int huihe) {
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
            if (zw.teamcode == teamcode && zw.status != "dead") {
                for (int i = 0; i < zw.buffs.Count; i++)
                {
                    if (zw.buffs[i].type == "str")
                    {
                        zw.buffs.Remove(zw.buffs[i]);
                        break;
                    }
                }
                Buff b = new Buff("str+" + dmg + "+"+huihe+"+str");
                if (zw.poscode == poscode)
                {
                    b.time += 1;
                }
                zw.buffs.Add(b);
            }
        }
    }
    public void Latiao() {
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
            if (zw.teamcode == teamcode && zw.status != "dead")
            {
                zw.AtAd(300000);
            }
        }
    }
    public void Huifu(int res, ZhandouWujiang target)
    {
        target.AdHp(res);
    }
    /// <summary>
    /// Revival only sets status back to normal and calls AdHp; buffs and gauge are left as they
    /// were.
    /// </summary>
    public void Fuhuo(int res, ZhandouWujiang target)
    {
        target.status = "normal";
        target.AdHp(res);
    }
    /// <summary>
    /// Points live in up to three places. For teamcode 10 or more, only the unit's own cp changes,
    /// floored at 0. For pve or team 1, the team1cp pool changes through DeTeamCp1, and the unit's
    /// own cp too when at most one point is removed. Other player teams change only team2cp.
    /// </summary>
    public void CPDown(int i = 1) {
        if (teamcode >= 10)
        {
            cp = cp - i;
            if (cp < 0)
            {
                cp = 0;
            }
        }
        else if (Zhandou._instance.zhandoutype == "pve")
        {
            Zhandou._instance.DeTeamCp1(i);
            if (i <= 1) {
                cp = cp - i;
                if (cp < 0)
                {
                    cp = 0;
                }
            }
        }
        else if (teamcode == 1)
        {
            Zhandou._instance.DeTeamCp1(i);
            if (i <= 1)
            {
                cp = cp - i;
                if (cp < 0)
                {
                    cp = 0;
                }
            }
        }
        else
        {
            Zhandou._instance.DeTeamCp2(i);
        }
    }
    /// <summary>
    /// Mirror of CPDown, with the unit's own cp capped at 3. A 3-point gain for a team 1 unit
    /// raises only the team pool.
    /// </summary>
    public void CPUp(int i = 1) {
        if (teamcode >= 10)
        {
            cp = cp + i;
            if (cp > 3)
            {
                cp = 3;
            }
        }else if (Zhandou._instance.zhandoutype == "pve")
        {
            Zhandou._instance.AdTeamCp1(i);
            if (i <= 1)
            {
                cp = cp + i;
                if (cp > 3)
                {
                    cp = 3;
                }
            }
        }
        else if (teamcode == 1)
        {
            Zhandou._instance.AdTeamCp1(i);
            if (i <= 1)
            {
                cp = cp + i;
                if (cp > 3)
                {
                    cp = 3;
                }
            }
        }
        else
        {
            Zhandou._instance.AdTeamCp2(i);
        }
    }
    /// <summary>
    /// Reads the pool matching CanUseSkill: the unit's own cp for teamcode 10 or more, team1cp for
    /// pve or team 1, and team2cp otherwise.
    /// </summary>
    public int GetCp() {
        int re = 0;
        if (teamcode >= 10)
        {
            re = cp;
            return re;
        }
        if (Zhandou._instance.zhandoutype == "pve")
        {
            re = Zhandou._instance.team1cp;
        }
        else if (teamcode == 1)
        {
            re = Zhandou._instance.team1cp;
        }
        else
        {
            re = Zhandou._instance.team2cp;
        }
        return re;
    }
    /// <summary>
    /// Buff entries joined with '|', forming the tail of the snapshot that the '|' constructor
    /// reads from section 5 on.
    /// </summary>
    public string BuffsToString() {
        string str = string.Empty;
        for (int i = 0; i < buffs.Count; i++) {
            if (str == string.Empty)
            {
                str = str + buffs[i].BuffToString();
            }
            else
            {
                str = str + @"|" + buffs[i].BuffToString();
            }
        }
        return str;
    }
    /// <summary>
    /// A taiping buff marks a revived puppet that IsCanAt will not let act on its own.
    /// </summary>
    public bool Iskuilei()
    {
        foreach (Buff bf in buffs)
        {
            if (bf.type == "taiping")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same list as IsUpBuff plus tongxin.
    /// </summary>
    public bool IsUpBuff2(string b) {
        if (b == "str" || b == "def" || b == "spd" || b == "crt" || b == "crtd" || b == "dun" || b == "hit" || b=="dun1" || b=="tongxin" )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Positive buff types that Pochu and Qusan may strip from enemies; the same list in
    /// IsHasUpBuff raises 破军's push chance.
    /// </summary>
    public bool IsUpBuff(string b)
    {
        if (b == "str" || b == "def" || b == "spd" || b == "crt" || b == "crtd" || b == "dun" || b == "hit" || b == "dun1" )
        {
            return true;
        }
        return false;
    }
    public bool IsHasUpBuff() {
        foreach (Buff bf in buffs) {
            if (bf.type == "str" || bf.type == "def" || bf.type == "spd" || bf.type == "crt" || bf.type == "crtd" || bf.type == "dun" || bf.type == "hit" || bf.type == "dun1")
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Healing is cut by the target's first derest buff as res*(100-str)/100.
    /// </summary>
    public int GetHuifu(int res,ZhandouWujiang t) {
        foreach (Buff bf in t.buffs) {
            if (bf.type == "derest") {
                res = (100 - bf.str) * res / 100;
                break;
            }
        }
        return res;
    }
    public bool HasZhenlong() {
        if (skill2.skillname == "真龙护体") {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes every tongxin and guixin buff from w.
    /// </summary>
    public void DeTongxin(ZhandouWujiang w) {
        for (int i = w.buffs.Count - 1; i >= 0; i--)
        {
            if (w.buffs[i].type == "tongxin" || w.buffs[i].type == "guixin")
            {
                w.buffs.Remove(w.buffs[i]);
            }
        }
    }
    /// <summary>
    /// Links every living teammate of z, clearing any old link and any guixin it held first.
    /// </summary>
    public void AdTongxin(ZhandouWujiang z,int res) {
        foreach (ZhandouWujiang zw in Zhandou._instance.wujiangs) {
            if (z.IsTeamMate(zw) && zw.status == "normal")
            {
                DeTongxin(zw);
                Buff b = new Buff("tongxin+"+ res + "+100+res");
                zw.buffs.Add(b);
            }
        }
    }
    /// <summary>
    /// The guixin timer carries no value. ZhenhuiheAtBeforeBuffDetime counts it down and dissolves
    /// the team's links when it runs out.
    /// </summary>
    public void AdGuixin(int huihe)
    {
        for (int i = buffs.Count - 1; i >= 0; i--)
        {
            if (buffs[i].type == "guixin")
            {
                buffs.Remove(buffs[i]);
                break;
            }
        }
        Buff b = new Buff("guixin+0+"+ huihe + "+res");
        buffs.Add(b);
    }
    /// <summary>
    /// Returns the first buff of the given type in list order, or null.
    /// </summary>
    public Buff GetBuffByType(string t) {
        foreach (Buff bf in buffs) {
            if (bf.type == t) {
                return bf;
            }
        }
        return null;
    }
}
