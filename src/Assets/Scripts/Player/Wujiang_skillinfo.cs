/*
 * Holds per-general skill templates parsed from a comma-separated line (id, then four skill
 * strings) and merges them into a Wujiang. Each template is split on '='. Segment 0 and segments 2
 * onward are kept, while segment 1 is replaced by whatever the Wujiang's matching skill field
 * holds at call time. The Wujiang string constructor calls GetWujiangByWujiang right after
 * parsing, so that field then supplies the value IsSkillMan later parses as an integer.
 */
using UnityEngine;
public class WujiangInfoSkill
{
    public int wujiangid;
    public string skill1;
    public string skill2;
    public string skill3;
    public string skillsp;
    public WujiangInfoSkill(string info)
    {
        string[] infos = info.Split(',');
        wujiangid = int.Parse(infos[0]);
        skill1 = infos[1];
        skill2 = infos[2];
        skill3 = infos[3];
        skillsp = infos[4];
    }
    /// <summary>
    /// Example: template "X=0=a=b" with wj.skill1 "2" becomes "X=2=a=b". A template with no '=' is
    /// copied unchanged.
    /// </summary>
    public void GetWujiangByWujiang(Wujiang wj)
    {
        string[] t1s = skill1.Split('=');
        string output = string.Empty;
        for (int i = 0; i < t1s.Length; i++)
        {

            if (output == string.Empty)
            {
                output = t1s[i];
            }
            else if (i == 1)
            {
                output += "=" + wj.skill1;
            }
            else
            {
                output += "=" + t1s[i];
            }
        }
        wj.skill1 = output;

        string[] t3s = skill3.Split('=');
        output = string.Empty;
        for (int i = 0; i < t3s.Length; i++)
        {

            if (output == string.Empty)
            {
                output = t3s[i];
            }
            else if (i == 1)
            {
                output += "=" + wj.skill3;
            }
            else
            {
                output += "=" + t3s[i];
            }
        }
        wj.skill3 = output;
        // skill2 and skillsp are merged only when zhenying is non-empty; otherwise they keep the
        // raw values from the Wujiang's own data.
        if (wj.zhenying != string.Empty)
        {
            string[] t2s = skill2.Split('=');
            output = string.Empty;
            for (int i = 0; i < t2s.Length; i++)
            {

                if (output == string.Empty)
                {
                    output = t2s[i];
                }
                else if (i == 1)
                {
                    output += "=" + wj.skill2;

                }
                else
                {
                    output += "=" + t2s[i];
                }
            }
            wj.skill2 = output;

            string[] tsps = skillsp.Split('=');
            output = string.Empty;
            for (int i = 0; i < tsps.Length; i++)
            {

                if (output == string.Empty)
                {
                    output = tsps[i];
                }
                else if (i == 1)
                {
                    output += "=" + wj.skillsp;
                }
                else
                {
                    output += "=" + tsps[i];
                }
            }
            wj.skillsp = output;
        }
    }
}
