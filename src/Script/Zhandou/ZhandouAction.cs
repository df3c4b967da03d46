/*
 * Holds one battle step as six text fields joined by '#': ToStr writes them in a fixed order and
 * the string constructor reads them back in that order. The other constructors fill at and status
 * from the live state of Zhandou._instance.
 */
using UnityEngine;

public class ZhandouAction{
public string skname;
public string type;//start attack defend end
public int aposcode;
public string status;//cp buff
public string bposanddmgandres=string.Empty;
public string at = string.Empty;//"1+0|2+0" atbar
public ZhandouAction(string info){
    Debug.Log (info);
    // Fields must not contain '#'; fewer than six parts throws, and a non-integer third part makes
    // int.Parse throw.
    string []a=info.Split('#');
    skname = a [0];type = a [1];aposcode = int.Parse(a [2]);bposanddmgandres=a[3];at = a [4];status=a[5];
}
public ZhandouAction(string tp,string stats,string skn,int aposc,string bag,string a=""){
        skname = skn; status = stats; type = tp; aposcode = aposc;bposanddmgandres = bag;
    if(a != string.Empty){
        foreach(ZhandouWujiang wj in Zhandou._instance.wujiangs){
            if(at == string.Empty){ at = wj.poscode+"+"+wj.atbar;}
            else{ at += "|" + wj.poscode+"+"+wj.atbar;}
        }
    }else{
        at = a;
    }
    if(stats == "1"){
        ZhandouWujiang attwj = Zhandou._instance.GetWJByPoscode(aposc);
        int result = attwj.GetCp();
        // Example: GetCp returning 3 with cp 5 gives "3_5|5|5|5", then "_poscode|buffs" is
        // appended for each wujiang.
        status = result+"_"+attwj.cp+"|"+attwj.cp+"|"+attwj.cp+"|"+attwj.cp;
        foreach(ZhandouWujiang wj in Zhandou._instance.wujiangs){
            status += "_" +wj.poscode + "|" + wj.BuffsToString();
        }
    }
}
/// <summary>
/// Chains with an empty status so the "1" snapshot branch never runs, then stores stas unchanged;
/// aposcode is 0.
/// </summary>
public ZhandouAction(string t,string stas,string a):this(t,string.Empty,a,0){status = stas;}
public ZhandouAction(string t,string stas,string a,int apos){
    status = stas;
    type = t;
    if(a != string.Empty){
        foreach(ZhandouWujiang wj in Zhandou._instance.wujiangs){
            if(at == string.Empty){ at = wj.poscode+"+"+wj.atbar;}
            else{ at += "|" + wj.poscode+"+"+wj.atbar;}
        }
    }else{
        at = a;
    }
    if(stas == "1"){
        ZhandouWujiang attwj = Zhandou._instance.GetWJByPoscode(apos);
        int result = attwj.GetCp();
        status = result+"_"+attwj.cp+"|"+attwj.cp+"|"+attwj.cp+"|"+attwj.cp;            
        foreach(ZhandouWujiang wj in Zhandou._instance.wujiangs){
            status += "_" +wj.poscode + "|" + wj.BuffsToString();
        }
    }
    aposcode = apos;
    // Runs after at is built, so "mapovervic" replaces it when a is "2".
    if(t == "end"){
        if(Zhandou._instance.zhandoutypeinfo == "tansuo"){
            bposanddmgandres = 500+"|"+100;
        }
        if(a == "2"){
            at = "mapovervic";
        }
    }
}

public string ToStr(){
    return skname+"#"+type+"#"+aposcode+"#"+bposanddmgandres+"#"+at+"#"+status;
}
}
