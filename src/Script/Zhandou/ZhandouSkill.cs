/*
 * Holds one skill as eight '+'-separated fields; SkillToString writes them in the order the
 * constructor reads them, so desc must not contain '+'. Empty info sets only skillname, leaving
 * numbers at 0.
 */
using UnityEngine;

public class ZhandouSkill {
public string skillname;//name
public string type;
public string smalltype;
public int needcp;
public int dmg;
public string desc;
public int needcd;
public int nowcd;
public ZhandouSkill(string info){
    if(info != string.Empty){
	string[] s=info.Split('+');
    skillname = s[0];type = s[1];smalltype=s[2];needcp = int.Parse(s[3]);dmg=int.Parse(s[4]);desc = s[5];needcd = int.Parse(s[6]);nowcd=int.Parse(s[7]);
    }else{
        skillname = string.Empty;
    }
}
public string SkillToString(){
	return skillname+"+"+type+"+"+smalltype+"+"+needcp+"+"+dmg+"+"+desc+"+"+needcd+"+"+nowcd;
}
};
