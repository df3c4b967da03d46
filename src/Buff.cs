/*
 * Holds one battle status effect parsed from a '+'-separated record of type, strength, duration
 * and icon. It can write the effect back in the same format and turns its type code into
 * description text for the player.
 */
using UnityEngine;

public class Buff
{
    public string type;
    /// <summary>
    /// Magnitude of the effect. GetDesc shows it either as a percentage or as a flat amount,
    /// depending on type.
    /// </summary>
    public int str;
    /// <summary>
    /// Duration, taken from the third '+' field.
    /// </summary>
    public int time;
    public string icon;

    /// <summary>
    /// Needs at least four fields, with integer strength and duration, or indexing or int.Parse
    /// throws. Example: "def+20+2+x" gives type def, str 20, time 2, icon x.
    /// </summary>
    public Buff(string info)
    {
        string[] info2 = info.Split('+');
        type = info2[0];
        str = int.Parse(info2[1]);
        time = int.Parse(info2[2]);
        icon = info2[3];
    }

    /// <summary>
    /// Inverse of the constructor, so a Buff survives being stored as a string and parsed again.
    /// </summary>
    public string BuffToString()
    {
        return type + "+" + str + "+" + time + "+" + icon;
    }

    /// <summary>
    /// Matches the type code against fixed groups of codes. Percentage types append str with a
    /// percent sign, flat types show it as a plain number, and some types ignore str entirely.
    /// Example: type crt with str 15 yields the +15% crit-rate text.
    /// </summary>
    public string GetDesc()
    {
        string s = string.Empty;
        // These six distinct effect codes all share the same percentage attack-increase text.
        if (type == "str" || type == "sstr" || type == "zuiwo" || type == "strsp" || type == "xiliang" || type == "jibian")
            s = "增加" + str + "%攻击";
        else if (type == "danqi")
            s = "增加" + str + "攻击且减免部分伤害";
        else if (type == "yzyy")
            s = "增加" + str + "攻击";
        else if (type == "destr" || type == "desstr")
            s = "减少" + str + "%攻击";
        else if (type == "def" || type == "sdef" || type == "defwz")
            s = "增加" + str + "%防御";
        else if (type == "dedef" || type == "desdef")
            s = "减少" + str + "%防御";
        else if (type == "spd" || type == "spdlw")
            s = "增加"+str+"速度";
        else if (type == "despd" || type == "dehuchispd")
            s = "减少" + str + "速度";
        else if (type == "crt" || type == "crtsp" || type == "zhiming")
            s = "增加" + str + "%暴击率";
        else if (type == "decrt")
            s = "减少" + str + "%暴击率";
        else if (type == "yongguan" || type == "crtd")
            s = "增加" + str + "%暴击伤害";
        else if (type == "decrtd")
            s = "减少" + str + "%暴击伤害";
        else if (type == "hit")
            s = "增加" + str + "%谋略命中";
        else if (type == "dehit")
            s = "减少" + str + "%谋略命中";
        else if (type == "resist")
            s = "增加" + str + "%谋略抵抗";
        else if (type == "deresist")
            s = "减少" + str + "%谋略抵抗";
        else if (type == "derest")
            s = "治疗量减少" + str + "%";
        else if (type == "fuhuo")
            s = "即将复活";
        else if (type == "huwei")
            s = "替队友承担所有剑枪骑弓伤害";
        else if (type == "zaiqi")
            s = "集齐四层标记死亡后立即复活并反扑";
        else if (type == "bugan")
            s = "集齐四层标记死亡后立即复活";
        else if (type == "nuqi")
            s = "受到伤害减少5%让方天画戟多一段伤害";
        else if (type == "taiping")
            s = "再次行动时会复活";
        else if (type == "dun" || type == "dun1")
            s = "吸收伤害的护盾";
        else if (type == "pohuwei")
            s = "无法替友军承担伤害";
        else if (type == "hunluan")
            s = "无法控制并会向友军攻击";
        else if (type == "hunluan2")
            s = "无法控制并会向友军攻击(无法驱散)";
        else if (type == "xuanyun")
            s = "无法行动";
        else if (type == "shuimian")
            s = "无法行动,受到伤害会立刻解除";
        else if (type == "chaofeng")
            s = "无法控制并强制攻击嘲讽目标";
        else if (type == "huchi")
            s = "受到伤害减少"+str+"%";
        else if (type == "getdmg")
            s = "受到伤害增加" + str + "%";
        else if (type == "dmg")
            s = "造成伤害增加" + str + "%";
        else if (type == "dedmg")
            s = "受到伤害减少" + str + "%";
        else if (type == "sdmg")
            s = "造成伤害增加" + str + "%";
        else if (type == "jiangji")
            s = "使用谋略点后会被张辽攻击";
        else if (type == "援军")
            s = "下次行动前会回复" + str + "士兵";
        else if (type == "jiuzhu")
            s = "受到伤害后典韦会攻击伤害来源";
        else if (type == "bawang")
            s = "免疫一次攻击的护盾";
        else if (type == "shipo")
            s = "免疫一次行动控制的护盾";
        else if (type == "tongxin")
            s = "会与所有其他带此状态的队友分摊伤害";
        else if (type == "guixin")
            s = "无法被驱散天下归心状态";
        else if (type == "wudi")
            s = "免疫行动控制与任何伤害";
        else if (type == "mianyi")
            s = "免疫一切减益状态";
        else if (type == "douzhi")
            s = "攻击前和被单体攻击后会回复20%士兵";
        else if (type == "wuyan")
            s = "可以额外一段无言之策并几率抵档队友控制";
        else if (type == "jianxiong")
            s = "每层增加25%伤害叠到四层触发反击";
        else if (type == "niepan")
            s = "攻击前和被单体攻击后回复" + str + "士兵";
        // Stays empty when no branch matched, so an unknown type yields an empty description.
        return s;
    }
}
