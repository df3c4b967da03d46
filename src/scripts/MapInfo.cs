/*
 * Holds one battle map: a grid of Node cells, the party of ZhandouWujiang members, the round
 * counter and the rewards. The map is built either by parsing the string that ToStr produces or by
 * Init, which decodes a hard-coded '|' layout. Play then moves through the cell under zhujue:
 * IsFight and GetFightEnemy read its enemies, the Get...Node methods return its neighbours, and
 * RoundUp, Rest and BeiMaifu change rounds and hit points. RoundCheck posts messages through the
 * ZhandouMapManager._instance singleton, so that object must exist before rounds pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapInfo
{
    public int zhangjieId=0;
    public int hang=0;//行
    public int lie=0;//列
	/// <summary>
	/// Indexed as [x, y], that is [column, row], and sized [lie, hang].
	/// </summary>
	public Node[,] nodes;
    public int round = 0;
     public int roundMax = 0;
    public string viccon=string.Empty;
    public string defcon = string.Empty;
    public List<ZhandouWujiang> zhujues = new List<ZhandouWujiang>();

    public string zhandoutypeinfo = string.Empty;
    /// <summary>
    /// podiMax is the total enemy count summed while parsing a saved map, and Podiup never lets
    /// podi pass it.
    /// </summary>
    public int podi =0;
    public int podiMax = 0;
    /// <summary>
    /// Current cell of the party; its float components are cast to int for every grid lookup.
    /// </summary>
    public  Vector2 zhujue;
    public int exp=0;
    public int gold=0;
    /// <summary>
    /// Also used as the running counter that SetDijunid hands out as enemy ids.
    /// </summary>
    public int id;
    public int zhengjiucunzhuangnum=0;

    public List<string> items = new  List <string>();

    public string startdia = string.Empty;
    public string enddia = string.Empty;
    public int needjl;

    public MapInfo()
    {

    }

	/// <summary>
	/// Parses the ToStr format: a '_' header of 17 fields, then '='-separated segments. The middle
	/// segments are party members, and the last segment holds the '-'-separated items whose final
	/// piece is the '.'-separated node list.
	/// </summary>
	public MapInfo(string info)
	{

	string[] strs1 = info.Split('=');
	string[] header = strs1[0].Split('_');
	zhangjieId = int.Parse(header[0]);

		hang = int.Parse(header[1]);
		lie = int.Parse(header[2]);
        round = int.Parse(header[3]);
        roundMax= int.Parse(header[4]);
         viccon = header[5];
         defcon = header[6];
         zhandoutypeinfo = header[7];
        exp= int.Parse(header[8]);
        gold = int.Parse(header[9]);
        id = int.Parse(header[10]);
        zhengjiucunzhuangnum=int.Parse(header[11]);
         startdia = header[12];
         enddia=header[13];
        zhujue.x = int.Parse(header[14]);
        zhujue.y = int.Parse(header[15]);
        needjl = int.Parse(header[16]);
        zhujues = new List<ZhandouWujiang>();

         // The first segment is the header and the last holds items and nodes, so only segments 1
         // to Length-2 are members. For example, "H=A=B=I1-N1.N2." gives members A and B, item I1
         // and nodes N1 and N2.
         for (int j = 1; j < strs1.Length-1; j++)
        {
            zhujues.Add(new ZhandouWujiang(strs1[j]));
        }

        string[] itm = strs1[strs1.Length - 1].Split('-');
        for (int i = 0; i < itm.Length-1; i++)
        {
            items.Add(itm[i]);
        }

        // ToStr puts a '.' after every node, so the last piece is empty and is skipped below.
        string[] strs = itm[itm.Length - 1].Split('.');
		nodes = new Node[lie,hang];


		foreach (string s in strs)
		{
			if(s!=string.Empty)
			{
			Node temp = new Node(s);
			// Each node is placed by its own x and y, not by its order in the list; cells that are
			// not listed stay null.
			nodes[temp.x,temp.y]=temp;
			// Adds to the existing podiMax, so a map parsed once starts its total from 0.
			podiMax += temp.enemylist.Count;
			}
		}
	}


    //返回地图信息字符串
    public string ToStr()
    {
        string info = string.Empty;
        info += zhangjieId + "_" + hang + "_" + lie + "_" + round + "_" + roundMax + "_" + viccon + "_" + defcon + "_"+zhandoutypeinfo + "_";
        info += exp + "_" + gold + "_" + id + "_" + zhengjiucunzhuangnum + "_" + startdia + "_" + enddia + "_" + zhujue.x+"_"+zhujue.y + "_" + needjl+"=";

        foreach (ZhandouWujiang z in zhujues)
        {
            info += z.ZdwjToString() + "=";
        }
        foreach (string s in items)
        {
            info += s + "-";
        }
        foreach(Node n in nodes)
        {
           info += n.ToStr() + ".";
        }

        return info;
    }

    /// <summary>
    /// True only when no member has hpnow below hpmaxnow; an empty party gives true.
    /// </summary>
    public bool IsMaxHp()
    {
        bool flag = true;
        foreach (ZhandouWujiang zd in zhujues)
        {
            if (zd.hpnow < zd.hpmaxnow)
            {
                flag = false;
            }
        }
        return flag;
    }

	/// <summary>
	/// Builds a fixed map. Five members go to team 1 at positions 1 to 5, then the '|' data is
	/// decoded. Segment 0 holds the settings, 1 lists alternate-terrain cells, 2 lists 城池 cells, 3
	/// lists 村庄 cells, 4 lists 营寨 cells, 5 is the start cell, 6 lists terrain cells, 7 holds
	/// dialogues, 8 holds items, and segments from 9 on are enemy groups.
	/// </summary>
	public void Init()
	{
        zhandoutypeinfo = "tansuo";
        zhujues.Add(new ZhandouWujiang("孙策,孙策,50",  "1"));
        zhujues.Add(new ZhandouWujiang("荀彧,荀彧,50", "1"));
        zhujues.Add(new ZhandouWujiang("孙坚,孙坚,50","1"));
        zhujues.Add(new ZhandouWujiang("糜竺,糜竺,50", "1"));
        zhujues.Add(new ZhandouWujiang("李儒,李儒,50", "1"));

        for(int i=0;i< zhujues.Count;i++)
        {
            zhujues[i].teamcode = 1;
            zhujues[i].poscode = i + 1;
        }

        string infotemp = "100,击败曹操,全军溃败,15,3,平原,山地,:东风已起;:开始这决定天下大势的一战吧,25,0,0,0|" +
"0,0+0,1+0,2+0,3+0,4+0,5+0,6+0,7+2,0+2,1+2,2+2,3+2,4+2,5+2,6+2,7|" +
"1,0,曹操|" +
"|" +
"1,8,曹操|" +
"1,14|" +
"1,9,平原,江河.1,10,平原,江河.1,11,平原,江河.1,12,平原,江河.0,8,江河,江河.0,9,江河,江河.0,10,江河,江河.0,11,江河,江河.0,12,江河,江河.2,8,江河,江河.2,9,江河,江河.2,10,江河,江河.2,11,江河,江河.2,12,江河,江河" +
"|||" +
"1,0_曹操:哈哈哈哈;曹操:人皆言周瑜诸葛亮足智多谋;曹操:以吾观之;曹操:到底是无能之辈;曹操:若在此地伏一旅之师;曹操:吾等束手受缚矣;:言未罢;:一声炮响;:一路彪军杀出;:为首大将提青龙刀跨赤兔马;:截住去路+:关羽记昔日五关斩将之情;:放曹操去了_曹操,曹操1,50" +
"|1,4_曹操:哈哈哈哈;曹操:吾笑诸葛亮周瑜毕竟智谋不足;曹操:若是我用兵时;曹操:就在这个地方也埋伏一彪军马;曹操:以逸待劳;曹操:我等纵脱的性命;曹操:也不免重伤;张飞:曹贼哪里去;:许褚典韦来战张飞;:曹操飞逃+_许褚,许褚1,50_典韦,典韦1,50" +
"|1,6_曹操:哈哈哈哈;曹操:我笑周瑜无谋;曹操:诸葛亮少智;曹操:若吾用兵预先在此地设伏如之奈何;赵云:我赵子龙奉军师命在此等候多时了;:徐晃张郃双敌赵云;:曹操飞逃+_徐晃,徐晃1,50_张合,张合1,50" +
"|1,8_夏侯惇:战而降者不授+_夏侯惇,夏侯惇1,50_乐进,乐进1,50_张辽,张辽1,50_于禁,于禁1,50_徐晃,徐晃1,50" +
"|1,8_曹操:哈哈;曹操:区区几万兵力如何挡我百万雄师+:火趁风威;:风助火势;:曹寨船只一时尽着;:曹操引残部投华容道去了_曹操,曹操1,50_许褚,许褚1,50_典韦,典韦1,50_张合,张合1,50_李典,李典1,50";

        string[] strs = infotemp.Split('|');

		//设置边演变行列
        string[] strsinfo1 = strs[0].Split(',');
        roundMax = int.Parse(strsinfo1[0]);
        // Rounds count down from roundMax, so a new map starts full.
        round = roundMax;
        viccon = strsinfo1[1];
        defcon = strsinfo1[2];
        hang = int.Parse(strsinfo1[3]);
		lie = int.Parse(strsinfo1[4]);
        startdia = strsinfo1[7];

        zhangjieId = int.Parse(strsinfo1[8]);
        needjl = int.Parse(strsinfo1[11]);

		string[] strs3= strs[1].Split('+');
		string[] strs4= strs[2].Split('+');
		string[] strs5= strs[3].Split('+');
		string[] strs7= strs[4].Split('+');


	//特殊点
		List<string[]> strsds = new List<string[]>();
        // Segment 5 is "x,y" of the starting cell, here column 1, row 14.
        zhujue = new Vector2( int.Parse(strs[5].Split(',')[0]) , int.Parse(strs[5].Split(',')[1]) );


        // Each enemy group splits on '_'; its first piece is the "x,y" key of the cell it sits on.
        for (int i = 9; i < strs.Length; i++)
        {
            string[] temps = strs[i].Split('_');
            strsds.Add(temps);
        }
		
		//地形
		string[] strs8= strs[6].Split('.');
		//对白
		string[] strs10= strs[7].Split('.');
		//物品
		string[] strs11= strs[8].Split('.');

        //对白
        List<string[]> strsz10 = new List<string[]>();
        //物品
        List<string[]> strsz11 = new List<string[]>();
        for (int i = 0; i < strs10.Length; i++)
		{
			string[] temps = strs10[i].Split('_');
			strsz10.Add(temps);
		}
		for (int i = 0; i < strs11.Length; i++)
		{
			string[] temps = strs11[i].Split('_');
			strsz11.Add(temps);
		}
		
		
		 // Loops i over rows (hang) and j over columns (lie), and builds the key "j,i" to match
		 // against every list.
		 nodes = new Node[lie,hang];

		for (int i = 0; i < hang; i++) 
		{
			for (int j = 0; j < lie; j++)
			{
                // Field 5 of the settings is the default terrain, used as both type and name.
                Node n = new Node(j,i,strsinfo1[5],strsinfo1[5]);

				string key = j.ToString()+","+i.ToString();
                bool isset = false;

				// Categories are tried in this order: alternate terrain, 营寨, 村庄, 城池, terrain list.
				// isset stops later categories once one matches, but inside one category a later
				// matching entry replaces an earlier one because the loops do not break.
				if(IsContain(strs3,key))
				{
                    n = new Node(j, i, strsinfo1[6],strsinfo1[6]);
                    isset = true;
				}


                if (!isset)
                {
                    foreach (string temp in strs7)
                    {
                        if (IsContain(temp, key))
                        {
                            Debug.Log("sa");
                            // A camp takes its name from the third comma field, so "1,8,曹操" gives
                            // a 营寨 node named 曹操.
                            n = new  Node(j,i,"营寨",temp.Split(',')[2]);
                            isset = true;
                        }
                    }
				}


                if (!isset)
                {

                    foreach (string temp in strs5)
				{
                    if (IsContain(temp, key))
                    {
                            // The third field is the village durability; the Node constructor
                            // copies it into naijiunow.
                            n = new  Node(j,i,"村庄","村庄",int.Parse(temp.Split(',')[2]));
                            isset = true;
						}
				}
				
				}


				if(!isset)
				{
					foreach (string temp in strs4)
				{
						if (IsContain(temp, key))
						{
                            n = new  Node(j,i,"城池",temp.Split(',')[2]);
                            isset = true;
						}
				}
				}

                if (!isset)
                {
                    foreach (string temp in strs8)
                    {
                        if (IsContain(temp, key))
                        {
                            n = new  Node(j,i,temp.Split(',')[2],temp.Split(',')[3]);
                            isset = true;
                        }
                    }
				}
				
				//处理特殊点
				if(j== zhujue.x && i == zhujue.y)
				{
                    n.istansuo = true;
				}
				// Every group on this cell becomes its own Dijun with a fresh sequential id. Two
				// groups keyed "1,8" therefore give that cell two enemies.
				foreach (string[] temp in strsds)
				{
					if (IsContain(temp, key))
					{
                        Dijun dj = new Dijun(temp);
                        SetDijunid(dj);
                        n.enemylist.Add(dj);
				}
				}
				
								//处理对白
				foreach (string[] temp in strsz10)
				{
					// Only the first matching entry is used. Empty segments 7 and 8 split into a
					// single "", which IsContain never matches.
					if (IsContain(temp, key))
					{
                        n.dia = temp[1];
						break;
				}
				}
				
								//处理物品
				foreach (string[] temp in strsz11)
				{
					if (IsContain(temp, key))
					{
                        n.item = temp[1];
						break;
				}
				}
				
				nodes[j,i] = n;
				
				}
		}
	
    }

    //本地具体回合细节
    public void RoundUp(int i)
    {
        round -= i;
        if (round < 0)
        {
            round = 0;
        }
        RoundCheck(i);
    }
//具体回合变化
    public void RoundCheck(int i)
    {
        Debug.Log("asssssssssss");
            foreach (Node n in nodes)
            {
                if (n.type=="村庄")
                {
                Debug.Log("asssssssssss");

                if (n.enemylist.Count>0 && n.naijiunow > 0)
                    {
                        n.naijiunow -= i;
                        ZhandouMapManager._instance.AddMsg("强盗正在攻击村庄(" + n.naijiunow + "/" + n.naijiu + ")", "r", 1, 1);
                        if (n.naijiunow <= 0)
                        {
                            //村庄被强盗攻破，设为废弃村庄   
                            n.name = "废弃村庄";
                            n.type = "废弃村庄";
                        ZhandouMapManager._instance.AddMsg("村庄被攻破强盗消灭了全村", "r", 1, 1);
                        n.enemylist.Remove(n.enemylist[0]);
                        }
                    }


                }
                else if (n.name == "曹操" && n.type == "城池" && zhangjieId == 25 && n.naijiunow > 0)
                {
                    n.naijiunow -= i;
                    ZhandouMapManager._instance.AddMsg("曹操正在逃离华容道(" + n.naijiunow + "/" + n.naijiu + ")", "r", 1, 1);
                }
            }

    }

    /// <summary>
    /// Clamps at podiMax; while podiMax is 0, podi stays 0.
    /// </summary>
    public void Podiup()
    {
        podi ++;
        if (podi > podiMax)
        {
            podi = podiMax;
        }

    }

    /// <summary>
    /// Compares only the first two comma fields with the key, so "1,8,曹操" matches "1,8". A string
    /// with fewer than two fields, such as "", never matches.
    /// </summary>
    public bool IsContain(string d, string s)
    {
        string[] strs = d.Split(',');
        if (strs.Length > 1)
        {
        string temp = strs[0] + ","+ strs[1];
        if (s == temp)
            return true;
        }
        return false;
    }

    /// <summary>
    /// True if any element matches, not just the first, so every piece of an enemy group is tested
    /// against the key.
    /// </summary>
    public bool IsContain(string[] ds, string s)
    {

        foreach (string temp in ds)
        {
            string[] strs = temp.Split(',');
            if (strs.Length > 1)
            {
                string temp1 = strs[0] + "," + strs[1];
                if (s == temp1)
                    return true;
            }

        }
        return false;
    }

    /// <summary>
    /// zhujue must lie inside the grid on a non-null cell.
    /// </summary>
    public bool IsFight()
    {
       return nodes[(int)zhujue.x, (int)zhujue.y].enemylist.Count>0;

    }

    /// <summary>
    /// Takes the first enemy on the current cell; call it only after IsFight is true, because an
    /// empty list throws.
    /// </summary>
    public Dijun GetFightEnemy()
    {
        return nodes[(int)zhujue.x, (int)zhujue.y].enemylist[0];
    }

    public Node GetCurrentNode()
    {
        return nodes[(int)zhujue.x, (int)zhujue.y];
    }

    /// <summary>
    /// Left and right change x and are bounded by lie; up and down change y and are bounded by
    /// hang. Each returns null at the edge.
    /// </summary>
    public Node GetCurrentLeftNode()//zuo
    {
        if (zhujue.x - 1 >= 0)
        {
            return nodes[(int)zhujue.x - 1, (int)zhujue.y];
        }
        return null;
    }

    public Node GetCurrentRightNode()
    {
        if (zhujue.x +1 < lie)
        {
            return nodes[(int)zhujue.x + 1, (int)zhujue.y];
        }
        return null;
    }

    public Node GetCurrentUpNode()
    {
        if (zhujue.y - 1 >= 0)
        {
            return nodes[(int)zhujue.x , (int)zhujue.y-1];
        }
        return null;
    }

    public Node GetCurrentDownNode()
    {
        if (zhujue.y + 1 < hang)
        {
            return nodes[(int)zhujue.x, (int)zhujue.y + 1];
        }
        return null;
    }

   /// <summary>
   /// Also resets each member's atbar to 0. Members are joined with '_', the separator UpdateZhujue
   /// splits on; an empty party gives an empty string.
   /// </summary>
   public string ZhujuetoStr()
    {
       string info = string.Empty;
       foreach (ZhandouWujiang z in zhujues  )
       {
           z.atbar = 0;
           if (info == string.Empty)
               info = z.ZdwjToString();
           else
           {
               info += "_" + z.ZdwjToString();
           }

       }


       return info;

    }

   /// <summary>
   /// Walks each list backwards so that removing an element does not skip the next one, and removes
   /// every enemy with that id on every cell.
   /// </summary>
   public void RemoveDijunById(int id)
   {
       foreach (Node n in nodes)
       {
           if (n.enemylist.Count > 0)
           {
               for (int i = n.enemylist.Count - 1; i >=0;i--)
               {
                   if (n.enemylist[i].id == id)
                   {
                       n.enemylist.Remove(n.enemylist[i]);

                   }
               }

           }
       }


   }

   /// <summary>
   /// Hands out the current counter and then increments it. Enemies from Init are therefore
   /// numbered in row-then-column order, and a parsed map continues from its saved id.
   /// </summary>
   public void SetDijunid(Dijun dj)
   {
       dj.id = id;
       id++;

   }

   /// <summary>
   /// Replaces the whole party; each '_' piece becomes one member.
   /// </summary>
   public void UpdateZhujue(string s)
   {
       zhujues.Clear();
       string[] strs = s.Split('_');
       for (int i = 0; i < strs.Length; i++)
       {
           ZhandouWujiang zd = new ZhandouWujiang(strs[i]);
           zhujues.Add(zd);

       }

   }
//被埋伏
   public void BeiMaifu()
   {
       foreach (ZhandouWujiang zd in zhujues)
       {
           int hpmaxf = zd.hpmaxnow / 20;
           int hpf = zd.hpmaxnow / 10;
           zd.hpmaxnow -= hpmaxf;
           if (zd.hpmaxnow < 1)
               zd.hpmaxnow = 1;
           zd.hpnow -= hpf;
           if (zd.hpnow < 1)
               zd.hpnow = 1;
       }
   }

   /// <summary>
   /// Resting costs one round, which also runs RoundCheck, and then each member regains a tenth of
   /// its max; the notice reports the amount that AdHp returns.
   /// </summary>
   public List<string> Rest()
   {
       Debug.Log("assasas");

       List<string> notices = new List<string>();
       RoundUp(1);
       foreach (ZhandouWujiang zd in zhujues)
       {

        int ad = zd.AdHp(zd.hpmaxnow / 10);
           notices.Add( zd.name+"的"+ad+"名士兵恢复了战斗力");

       }
       return notices;
   }

   //战斗胜利获得经验值和金粮资源
   public void FightVicGetExpAndGold()
   {
       // Adds the fixed 500 experience and 100 gold below, whatever the map.
       exp +=GetCurrentMapExpPerFight();
       gold += GetCurrentMapGoldPerFight();
   }

   //根据地图信息返回每次胜利后的经验值
   public int GetCurrentMapExpPerFight()
   {
       return 500;
   }

   //根据地图信息返回每次胜利后的金粮资源
   public int GetCurrentMapGoldPerFight()
   {
       return 100;
   }

   

    //检测是不是所有城池攻陷
   public bool IsAllchengchiOver()
   {
       bool isover = true;

       foreach (Node n in nodes)
       {
           if (n.enemylist.Count > 0 && n.type=="城池")
           {
               isover = false;
           }
       }

       return isover;
   }
}
