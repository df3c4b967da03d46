/*
 * Controls how one unit appears in battle: idle and melee sprite frames, HP bars, energy pips,
 * buff icons, selection pulses and floating tips. ParseZDAction takes each ZhandouAction, queues
 * tips, and either starts a melee run through HitAnim or applies results at once. It hands control
 * back to ZhandouManager by clearing isParsing or by calling NoAnimparse. Update drains the
 * queues, moves the unit to its target and back, applies UpdateHp and UpdateBuffs when it arrives,
 * and eases hpSlider toward hpvalue.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZhandouWujiangManager : MonoBehaviour {
	
	public GameObject person;
	public GameObject atnode;
	public GameObject pos;
	
	/// <summary>
	/// Point that atnode is pulled toward while istongbubuffatnod is set.
	/// </summary>
	public Vector3 buffpos;
	
	public UILabel wujiangnameLabel;
	
	public UISlider hpSlider;
	public UISlider hpmaxSlider;
	
	public ZhandouWujiang zdwj;
	
	public UISprite sprite;
	public UISprite sprite2;
	
	public GameObject hpbarg;
	public GameObject energyg;
	
	public GameObject buffpref;

	public UISprite man;

	public int teamcode;
	public int poscode;
	
	public bool istongbubuffatnod;
	
	public float hitspd;
	
	/// <summary>
	/// Seconds since the current hit began. Movement starts once it passes redtime.
	/// </summary>
	public float cTimer;
	
	public List<GameObject> bufflist = new List<GameObject>();
	
	public float tongbuspd = 1;
	
	public Vector3 oldpos;
	
	public Vector3 targetpos;
	
	public bool ishiting = false;
	
	/// <summary>
	/// Queued HP changes: "n" or "n," subtracts n, "n,g" adds n. Update consumes them.
	/// </summary>
	public List<string> hptiplist = new List<string>();
	public List<string> skilltiplist = new List<string>();
	
	public bool ishitover = false;
	
	/// <summary>
	/// Starts at 1 so the first queued HP tip can show without waiting.
	/// </summary>
	public float hptipTimer = 1.0f;
	
	public GameObject target;
	
	public GameObject pref;
	public GameObject skillpref;
	
	public bool isSelect = false;
	
	public bool isActioning = false;
	
	/// <summary>
	/// Pulse direction shared by the sprite2 and sprite blinks: 0 fades in, 1 fades out.
	/// </summary>
	public int index;
	
	public int manindex = 1;
	public float manindexspd = 0.5f;
	public float manTimer;
	
	public float zonghitspd = 0.5f;

	public UISprite energy1;
	public UISprite energy2;
	public UISprite energy3;

    public UILabel pro;//职业
	
	void Start () 
	{
		sprite.alpha = 0;
		sprite2.alpha = 0;
	}
	
	/// <summary>
	/// Target fraction of zdwj.hp that hpSlider eases toward.
	/// </summary>
	public float hpvalue;
	public float truehpvalue;
	
	public bool isuse;
	
	public float hitspd1 = 1.5f;
	
	public float redtime = 1;

	/// <summary>
	/// Distance to the target when the hit began. Update uses it to pick the melee frame.
	/// </summary>
	public float hitdis = 0;
	
	public ZhandouAction zaction;
	
	// Update is called once per frame
	void Update () 
	{
		// manTimer grows at manindexspd per second and selects frames 1 to 4 in quarter steps. At
		// 0.5 a full cycle takes 2 s. When it reaches 1.0 it resets and manindex stays 4 for that
		// frame.
		manTimer += Time.deltaTime * manindexspd;
		if(manTimer < 0.25f)
		{
			manindex = 1;
		}
		else if(manTimer < 0.5f)
		{
			manindex = 2;
		}
		else if(manTimer < 0.75f)
		{
			manindex = 3;
		}
		else if(manTimer < 1.0f)
		{
			manindex = 4;
		}
		else
		{
			manTimer = 0;
		}
		
		if(istongbubuffatnod && atnode != null && atnode.activeInHierarchy)
		{
			// If atnode has passed buffpos along x, it snaps back to atzero. Otherwise it moves at
			// 2 * spd / 100 units per second (spd 50 gives 1 unit/s) and snaps onto buffpos within
			// 0.1.
			if((atnode.transform.position - buffpos).magnitude > 0.1f)
			{
				if(atnode.transform.position.x > buffpos.x)
				{
					atnode.transform.position = ZhandouManager._instance.atzero.transform.position;
				}
				else
				{
					Vector3 temp = (buffpos - atnode.transform.position).normalized;
					atnode.transform.position += temp * Time.deltaTime * 2 * zdwj.spd / 100;
				}
			}
			else
			{
				atnode.transform.position = buffpos;
			}
		}
		
		if(isActioning)
		{
			if(index == 0)
			{
				// This fades at a fifth of the selection rate, so 0 to 0.3 takes about 1.5 s.
				sprite2.color += new Color(0,0,0,1) * Time.deltaTime *0.2f;
				if(sprite2.alpha >= 0.3f)
				{
					index = 1;
				}
			}
			else
			{
				sprite2.color -= new Color(0,0,0,1) * Time.deltaTime *0.2f;
				if(sprite2.alpha <= 0.01f)
				{
					index = 0;
				}
			}
		}
		
		// Skipped once the name label is hidden, as Dead does.
		if(isSelect && wujiangnameLabel.alpha > 0)
		{
			if(index == 0)
			{
				sprite.color += new Color(0,0,0,1) * Time.deltaTime;
				if(sprite.alpha >= 0.8f)
				{
					index = 1;
				}
			}
			else
			{
				sprite.color -= new Color(0,0,0,1) * Time.deltaTime;
				if(sprite.alpha <= 0.01f)
				{
					index = 0;
				}
			}
			
		}

		//冒技能说话字体需要的时间
		hptipTimer += Time.deltaTime;

		//技能有效果
		if(skilltiplist.Count > 0)
		{
			// One queued skill tip is spawned per frame, just below the unit.
			GameObject tippref = NGUITools.AddChild(gameObject,skillpref);
			tippref.transform.position = gameObject.transform.position - new Vector3(0,0.01f,0);
			tippref.GetComponent<SkilltipPref>().PlayAnim(skilltiplist[0],"w");
			skilltiplist.Remove(skilltiplist[0]);
		}

		//冒血量变化的提示
		if(hptiplist.Count > 0 && hptipTimer >= 0.2f)
		{
			hptipTimer = 0;
			GameObject tippref = NGUITools.AddChild(gameObject,pref);
			tippref.transform.position = gameObject.transform.position + new Vector3(0.08f,0.08f,0);

			// A suffix after the comma picks the tip style. "g" heals, and any other suffix,
			// including empty, subtracts.
			string[] tiparr = hptiplist[0].Split(',');
			if(tiparr.Length > 1)
			{
				tippref.GetComponent<ZhandouHpTipPref>().PlayAnim(tiparr[0],tiparr[1]);
				
				if(tiparr[1] == "g")
				{
					AddHpAnim(int.Parse(tiparr[0]));
				}
				else
				{
					DeHpAnim(int.Parse(tiparr[0]));
				}
			}
			else
			{
				// A bare number gets the "w" style and is treated as a loss.
				tippref.GetComponent<ZhandouHpTipPref>().PlayAnim(hptiplist[0],"w");
                Debug.Log(hptiplist[0]);
                DeHpAnim(int.Parse(hptiplist[0]));
			}
			hptiplist.Remove(hptiplist[0]);
		}

		if(ishiting)
		{
			cTimer += Time.deltaTime;
			
			// Until redtime, the name's green and blue channels drop 0.9 per second, tinting it
			// red. After 1 s they fall from 1 to about 0.1.
			if(cTimer < redtime)
			{
				wujiangnameLabel.color = new Color(1,wujiangnameLabel.color.g - Time.deltaTime * 0.9f,wujiangnameLabel.color.b - Time.deltaTime * 0.9f);
			}
			else
			{
				if(!ishitover)
				{
					// dis is how far the unit is past the midpoint of its run; it is negative
					// before the midpoint. Example: hitdis 2 and 0.6 left gives dis 0.4, yxdis 1.6
					// and frame 2. Arrival gives 5, clamped to 4.
					float dis = hitdis/2 - (target.transform.position - transform.position).magnitude;

					if(dis > 0)
					{
						float yxdis = dis * 4 / (hitdis/2);
						int frame = (int)yxdis + 1;
						
						if(frame < 1)
						{
							frame = 1;
						}
						if(frame > 4)
						{
							frame = 4;
						}
						
						// Team 1 uses frames 13 to 16. Others use 01 to 04, except that in pve or
						// tve a teamcode below 10 also uses 13 to 16. The idle frames follow the
						// same mapping.
						if(zdwj.teamcode == 1)
						{
							man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_" + (frame + 12);
						}
						else
						{
							if((ZhandouManager._instance.zhandoutype == "pve" || ZhandouManager._instance.zhandoutype == "tve"))
							{
								if(teamcode >= 10)
								{
									man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_0" + frame;
								}
								else
								{
									man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_" + (frame + 12);
								}
							}
							else
							{
								man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_0" + frame;
							}
						}
						
						
						
						man.MakePixelPerfect();
					}
					else
					{
						if(zdwj.teamcode == 1)
						{
							man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_13";
						}
						else
						{
							if((ZhandouManager._instance.zhandoutype == "pve" || ZhandouManager._instance.zhandoutype == "tve"))
							{
								if(teamcode >= 10)
								{
									man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_01";
								}
								else
								{
									man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_13";
								}
							}
							else
							{
								man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_melee_01";
							}
						}
						
						
						man.MakePixelPerfect();
					}
					
					Vector3 temp = (target.transform.position - transform.position).normalized;
					// Speed is hitspd1 times SGManager.zonghitspd. ishitover makes sure UpdateHp
					// and UpdateBuffs run once, on arriving within 0.1 of the target.
					transform.position += temp * Time.deltaTime * hitspd1 * SGManager._instance.zonghitspd;
					if((transform.position - target.transform.position).magnitude <= 0.1f)
					{
						ishitover = true;
						
						UpdateHp();
						
						ZhandouManager._instance.UpdateBuffs(zaction);
					}
				}
				else
				{
                        // Return leg. On reaching oldpos the hit state resets, and the name turns
                        // white again unless the unit is dead. Clearing isParsing lets
                        // ZhandouManager move on to the next action.
                        Vector3 temp = (oldpos - transform.position).normalized;
                        transform.position += temp * Time.deltaTime * hitspd1 * SGManager._instance.zonghitspd;
                        if ((transform.position - oldpos).magnitude <= 0.1f)
                        {
                            ishiting = false;
                            ishitover = false;
                            transform.position = oldpos;
                            cTimer = 0;
                            if (zdwj.status != "dead")
                                wujiangnameLabel.color = new Color(1, 1, 1);

                            ZhandouManager._instance.isParsing = false;
                        }
				}
			}
		}
		else
		{
			if(zdwj.teamcode == 1)
			{
				man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_" + (manindex + 12);
			}
			else
			{
				if((ZhandouManager._instance.zhandoutype == "pve" || ZhandouManager._instance.zhandoutype == "tve"))
				{
					if(teamcode >= 10)
					{
						man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_0" + manindex;
					}
					else
					{
						man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_" + (manindex + 12);
					}
				}
				else
				{
					man.spriteName = (zdwj.IsSp()?zdwj.name:zdwj.GetIcon()) + "_0" + manindex;
				}
			}

			man.MakePixelPerfect();
		}

		//变化血量的进度
		if(Mathf.Abs(hpvalue - hpSlider.value) > 0.01f)
		{
			// Steps toward hpvalue by at most deltaTime per frame, which is one full bar per
			// second, without overshooting. From 1.0 to 0.4 takes 0.6 s.
			hpSlider.value += (hpvalue - hpSlider.value)/Mathf.Abs(hpvalue - hpSlider.value) * Mathf.Min(Time.deltaTime, Mathf.Abs(hpvalue - hpSlider.value));
			// Position 6 mirrors its bar onto booshpslider.
			if(poscode == 6)
			{
				ZhandouManager._instance.booshpslider.value = hpSlider.value;
			}
		}
		else
		{
			hpSlider.value = hpvalue;
			// Once the bar has settled, hpmaxSlider shows hpmaxnow as a fraction of hp.
			hpmaxSlider.value = (1.0f * zdwj.hpmaxnow/zdwj.hp);
			if(poscode == 6)
			{
				ZhandouManager._instance.booshpslider.value = hpSlider.value;
			}
		}
	}

    /// <summary>
    /// 更新怒气值UI
    /// </summary>
    public void UpdateEnergy()
	{
        // cp 0 to 3 sets how many of the three pips switch to the second sprite. Any other cp
        // leaves the pips unchanged.
        switch (zdwj.cp)
        {
            case 0:
                {
                    energy1.spriteName = "气灰改";
                    energy2.spriteName = "气灰改";
                    energy3.spriteName = "气灰改";
                    break;
                }
            case 1:
                {
                    energy1.spriteName = "气黄改";
                    energy2.spriteName = "气灰改";
                    energy3.spriteName = "气灰改";
                    break;
                }
            case 2:
                {
                    energy1.spriteName = "气黄改";
                    energy2.spriteName = "气黄改";
                    energy3.spriteName = "气灰改";
                    break;
                }
            case 3:
                {
                    energy1.spriteName = "气黄改";
                    energy2.spriteName = "气黄改";
                    energy3.spriteName = "气黄改";
                    break;
                }
        }
	}

    /// <summary>
    /// 怪物扣血
    /// </summary>
    /// <param name="dehp"></param>
    public void DeHpAnim(int dehp)
	{
		// hpvalue comes from hpnow before the subtraction. With hpnow 80, hp 100 and dehp 30 this
		// gives 0.5 and hpnow 50, and both values clamp at 0.
		hpvalue = (1.0f * (zdwj.hpnow - dehp))/zdwj.hp;
		zdwj.hpnow = zdwj.hpnow - dehp;
		if(hpvalue < 0)
		{
			hpvalue = 0;
		}
		if(zdwj.hpnow < 0)
		{
			zdwj.hpnow = 0;
		}
		if(zaction != null)
		{
			// hpmaxSlider is refreshed at once except for dehp actions or a teamcode of 10 or
			// more.
			if(zaction.type != "dehp" && teamcode < 10)
			{
			hpmaxSlider.value =(1.0f * zdwj.hpmaxnow/zdwj.hp);	
			}	
		}				
	}
	
	public void AddHpAnim(int adhp)
	{
		// Heals cap at hpmaxnow, not hp. With hpnow 90, adhp 30 and hpmaxnow 100, the result is
		// 100, or hpvalue 1.0 when hp is 100.
		int temphp = (zdwj.hpnow + adhp);
		
		if(temphp > zdwj.hpmaxnow)
		{
			temphp = zdwj.hpmaxnow;
		}
		zdwj.hpnow = temphp;
		
		hpvalue = (1.0f * temphp)/zdwj.hp;		
		
	}

	public void UpdateStatus()
	{
	}

	/// <summary>
	/// 点击人物头像进行选择技能作用的地点
	/// </summary>
	public void OnClickPerson()
	{
        if (FriendsManager._instance.IsFriendInterActive())
        {
            return;
        }

        //点击人物信息界面后不能点击战斗界面内的按钮
        if (ZhandouManager._instance.enemeyinfoDesc.activeInHierarchy)
        {
            return;
        }
		
		// Only units in targetlist respond. The command joins the actor's poscode, nowskill's name
		// and this poscode with commas, then clears the targets and stops the actor's pulse.
		if(ZhandouManager._instance.targetlist.Contains(this))
		{
			SGGameManager._instance.SetAction2000("sendexcute",ZhandouManager._instance.nwj.poscode + "," + ZhandouManager._instance.nowskill.skillname + "," + poscode);
			
			ZhandouManager._instance.ClearTarget();
			ZhandouManager._instance.wujianginfoframe.alpha = 0;
			ZhandouManager._instance.nwj.isActioning = false;
			ZhandouManager._instance.nwj.sprite2.alpha = 0;
		}
	}
	
	public void ResetPos()
	{
		transform.position = pos.transform.position;
	}
	
	public void Init()
	{
		// Sets both bars directly, so no easing shows on the first frame.
		zdwj.buffs.Clear();
		ResetPos();
		wujiangnameLabel.text = zdwj.name;
		hpvalue = 1.0f * zdwj.hpnow/zdwj.hp;
		
		hpSlider.value = 1.0f * zdwj.hpnow/zdwj.hp;
		hpmaxSlider.value = 1.0f * zdwj.hpmaxnow/zdwj.hp;

        pro.text = zdwj.pro;
	}
	
	public void HpTipAnim(string t)
	{
		hptiplist.Add(t);
	}
	
	public void SkillTipAnim(string t)
	{
		skilltiplist.Add(t);
	}

	public void HitAnim(ZhandouWujiangManager zwm)
	{
		// Records the start point for the return leg and the distance used to pick frames. Update
		// does the moving.
		oldpos = transform.position;
		target = zwm.gameObject;
		hitdis = (target.transform.position - oldpos).magnitude;
		ishiting = true;
	}
	
	#region 战斗时打斗的动画
    /// <summary>
    /// 战斗时打斗的动画
    /// </summary>
    /// <param name="za"></param>
	public void ParseZDAction(ZhandouAction za)
	{
		// Kept for UpdateHp and UpdateBuffs, which may run later when the hit lands.
		zaction = za;
		
		if(za.type == "ddmg1duan" || za.type == "admg1duan")
		{
            if (za.skname != string.Empty)
            {
                SkillTipAnim(za.skname);

                // Fields are separated by "+", and field 1 is the target's poscode.
                string[] tarr = za.bposanddmgandres.Split('+');
                Debug.Log(za.skname + "|" + za.bposanddmgandres);
                ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[1]));
                HitAnim(temp);
                hitspd1 = 4;
                redtime = 1;
            }
            else
            {
                // With no skill name, results apply at once and the unit does not move.
                UpdateHp();
                ZhandouManager._instance.UpdateBuffs(zaction);
                ZhandouManager._instance.isParsing = false;
            }
		}
		else if(za.type == "atbefore")
		{
			// atbefore only shows a tip. It neither clears isParsing nor calls NoAnimparse.
			if(za.bposanddmgandres != string.Empty)
			{
				SkillTipAnim(za.bposanddmgandres);
			}
		}
		//施放技能最后动画是打击   技能是3段  0打击
		else if(za.type == "ddmg3duan0" || za.type == "admg3duan0" || za.type == "ddmg2duan0")
		{
			SkillTipAnim(za.skname);
				
			string[] tarr = za.bposanddmgandres.Split('+');
			ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[1]));
			HitAnim(temp);
			
			hitspd1 = 4;
			redtime = 1;
		}
		else if(za.type == "ddmg3duan01"||za.type == "ddmg3duan012" 
		        || za.type == "ddmg2duan01"||za.type == "ddmg2duan012"
		        || za.type == "admg3duan01"||za.type == "admg3duan012")
		{
			// These later segments apply their results without another run.
			UpdateHp();
			ZhandouManager._instance.UpdateBuffs(zaction);
			ZhandouManager._instance.isParsing = false;
		}
		//复活
		else if(za.type == "fuhuodanti")
		{
			SkillTipAnim(za.skname);
			
			string[] tarr = za.bposanddmgandres.Split('+');
			ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));

			temp.Fuhuo();//先复活，再显示血量，让玩家明白复活是回血
			temp.HpTipAnim(tarr[1] + ",g");
			
			ZhandouManager._instance.NoAnimparse(1);
		}
		else if(za.type == "fuhuoaoe")
		{
			SkillTipAnim(za.skname);

			// Entries are separated by ".", each written as "poscode+amount".
			string[] arr = za.bposanddmgandres.Split('.');
			foreach(string st in arr)
			{
				string[] tarr = st.Split('+');
				ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));
				temp.Fuhuo();
				temp.HpTipAnim(tarr[1] + ",g");
			}
			
			ZhandouManager._instance.NoAnimparse(1);
		}
		//回复
		else if(za.type == "huifudanti")
		{
            // These cases pass a shorter 0.1 delay to NoAnimparse than the default of 1.
            if (za.skname == "同心" || za.skname == string.Empty)
            {
                string[] tarr = za.bposanddmgandres.Split('+');
                ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));
                temp.HpTipAnim(tarr[1] + ",g");
                ZhandouManager._instance.NoAnimparse(0.1f);
            }
            else if (za.skname == "无言之策" || za.skname == "援军" || za.skname == "征服" ||
                     za.skname == "涅槃" || za.skname == "伏兵" || za.skname == "斗志")
            {
                SkillTipAnim(za.skname);
                string[] tarr = za.bposanddmgandres.Split('+');
                ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));
                temp.HpTipAnim(tarr[1] + ",g");
                ZhandouManager._instance.NoAnimparse(0.1f);
            }
            else
            {
                SkillTipAnim(za.skname);

                string[] tarr = za.bposanddmgandres.Split('+');
                ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));
                temp.HpTipAnim(tarr[1] + ",g");

                ZhandouManager._instance.NoAnimparse(1); 
            }
		}
		//回复
		else if(za.type == "huifuaoe")
		{
            if (za.skname == "智迟")
            {
            }
            else
            {
                SkillTipAnim(za.skname);
            }
			
			string[] arr = za.bposanddmgandres.Split('.');
            Debug.Log(za.bposanddmgandres);
            // The guard matters because splitting an empty string yields one empty entry, which
            // int.Parse would reject. NoAnimparse is still called either way.
            if (za.bposanddmgandres != string.Empty)
            {
                foreach (string st in arr)
                {
                    string[] tarr = st.Split('+');
                    Debug.Log(tarr[0]);
                    ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));
                    temp.HpTipAnim(tarr[1] + ",g");
                }
            }

            if (za.skname == "智迟")
            {
                ZhandouManager._instance.NoAnimparse(0.1f);
            }
            else
            {
                ZhandouManager._instance.NoAnimparse(1);
            }
		}
		else if(za.type == "latiaonormal" || za.type == "actionnow")
		{
			SkillTipAnim(za.skname);
			ZhandouManager._instance.UpdateAt(za);
			
			ZhandouManager._instance.NoAnimparse(1);
		}
		//嘲讽
		else if(za.type == "chaofengaoe")
		{
			SkillTipAnim(za.skname);
			ZhandouManager._instance.NoAnimparse(1);
		}
		else if(za.type == "shuimianaoe")
		{
			SkillTipAnim(za.skname);
			ZhandouManager._instance.NoAnimparse(1);
		}
		else if(za.type == "dunaoe")
		{
			SkillTipAnim(za.skname);
			ZhandouManager._instance.NoAnimparse(1);
		}
		else if(za.type == "buff")
		{
			SkillTipAnim(za.skname);
			ZhandouManager._instance.NoAnimparse(1);
		}
		else if(za.type == "bebuff")
		{
			SkillTipAnim(za.skname);
			ZhandouManager._instance.NoAnimparse(0.5f);
		}
		else if(za.type=="dehp")
		{
			if(za.skname != string.Empty)
			{
				SkillTipAnim(za.skname);
			}
			
			string[] tarr = za.bposanddmgandres.Split('+');
			ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(tarr[0]));
			// The trailing comma makes a two-part entry with an empty suffix, which Update treats
			// as a loss.
			temp.HpTipAnim(tarr[1] + ",");
			
			if(za.skname == string.Empty)
			{
				ZhandouManager._instance.NoAnimparse(0.1f);
			}
			else
			{
				ZhandouManager._instance.NoAnimparse(0.5f);
			}
			
		}
	}
	#endregion

    /// <summary>
    /// 
    /// 杀死怪物的技能队列
    /// </summary>
	public void UpdateHp()
	{
		// Results are separated by "|", each written as "flag+poscode+losses+gains+skillname",
		// with "-" between several amounts; empty entries are skipped. Each entry needs at least
		// three fields. "d+6+50-20" queues losses of 50 and 20 on poscode 6, then calls Dead.
		string[] tarr = zaction.bposanddmgandres.Split('|');

		for(int i = 0;i < tarr.Length;i++)
		{
			if(tarr[i] == string.Empty) 
                continue;

			//1+poscode+50
			string[] t = tarr[i].Split('+');
			ZhandouWujiangManager temp = ZhandouManager._instance.GetZDWJMByPoscode(int.Parse(t[1]));

            if (t[2] != string.Empty)
            {
                string[] t1 = t[2].Split('-');
                for (int j = 0; j < t1.Length; j++)
                {
                    temp.HpTipAnim(t1[j]);
                }
            }

            if (t.Length >= 4 && t[3] != string.Empty)//3+poscode+ +30
            {
                string[] t1 = t[3].Split('-');
                for (int j = 0; j < t1.Length; j++)
                {
                    temp.HpTipAnim(t1[j] + ",g");
                }
            }

            //技能名
            if (t.Length >= 5 && t[4] != string.Empty)
            {
                temp.SkillTipAnim(t[4]);
            }

            if (t[0] == "d")//1+6+50
            {
                temp.Dead();
            }
		}
	}
    /// <summary>
    /// 属性值更新
    /// </summary>
	public void UpdateCP()
	{
		UpdateEnergy();
	}
	
	public void UpdateBuffs(string buffsinfo)
	{
		// Old icons are destroyed on every call. Field 0 is skipped, and each later field is
		// parsed as one Buff.
		for(int i = 0;i < bufflist.Count;i++)
		{
			Destroy(bufflist[i]);
		}
		bufflist.Clear();
		
		string[] buffsarr = buffsinfo.Split('|');
		bool istaiping = false;
		if(buffsarr.Length > 1)
		{
			// An empty second field means no buffs, so only the name is reset.
			if(buffsarr[1] == string.Empty)
			{
				wujiangnameLabel.text = zdwj.name;
				return;
			}
			
			for(int i = 1;i < buffsarr.Length;i++)
			{
				Buff bf = new Buff(buffsarr[i]);
				zdwj.buffs.Add(bf);
				
				// type+str+time+icon
				GameObject bufficon = NGUITools.AddChild(gameObject,buffpref);
				bufficon.GetComponent<UISprite>().spriteName = bf.icon;
				// A time of 100 or more shows no countdown.
				if(bf.time >= 100)
				{
					bufficon.transform.GetChild(0).GetComponent<UILabel>().text = string.Empty;
				}
				else
				{
					bufficon.transform.GetChild(0).GetComponent<UILabel>().text = bf.time.ToString();
				}
				
				// Icons sit in rows of four. The 5th buff (i 5) goes to across 0, down 1, offset
				// (-0.065, 0.16).
				int down = (i - 1)/4;
				int across = (i-1)%4;
				
				float oldbufx = -0.065f;
				float oldbufy = 0.115f;
				float dis = 0.045f;
				
				bufficon.transform.position += new Vector3(oldbufx + across * dis,oldbufy + down * dis,0);
				
				bufflist.Add(bufficon);
				// Any taiping buff replaces the displayed name.
				if(bf.type == "taiping")
				{
					istaiping = true;
				}
			}
			
			if(istaiping)
			{
				wujiangnameLabel.text = "傀儡";
			}
			else
			{
				wujiangnameLabel.text = zdwj.name;
			}
			
		}

	}
	
	public void Dead()
	{
		// Poscodes 11 and 12 are removed from wujiangs and destroyed. Other units are only hidden
		// and marked dead, so Fuhuo can restore them.
		if(poscode == 11 || poscode == 12)
		{
			Destroy(atnode);
			ZhandouManager._instance.wujiangs.Remove(this);
			Destroy(gameObject);
		}
		else
		{
			for(int i = bufflist.Count - 1;i >= 0;i--)
			{
				Destroy(bufflist[i]);
			}
			bufflist.Clear();
			
			atnode.SetActive(false);
			hpbarg.SetActive(false);
			man.gameObject.SetActive(false);
			CloseCanSelect();
			wujiangnameLabel.alpha = 0;
			sprite2.alpha = 0;
			
			zdwj.status = "dead";
		}
		
	}
	
	public void Fuhuo()
	{
		// Re-shows what Dead hid and resets the name colour. HP is not refilled here; callers
		// queue a heal tip.
		atnode.SetActive(true);
		hpbarg.SetActive(true);
		man.gameObject.SetActive(true);
		wujiangnameLabel.color = new Color(1,1,1,1);
		
		zdwj.status = "normal";
	}
	
	public void OpenCanSelect(string _type = "")
	{
		// "fuhuo" dims the name to grey at 0.4 alpha. CloseCanSelect with "fuhuo" makes it fully
		// transparent.
		if(_type == "fuhuo")
		{
			wujiangnameLabel.color = new Color(0.3f,0.3f,0.3f,0.4f);
		}
		
		isSelect = true;
	}
	
	public void CloseCanSelect(string _type = "")
	{
		if(_type == "fuhuo")
		{
			wujiangnameLabel.color = new Color(1,1,1,0);
		}

		isSelect = false;
		sprite.alpha = 0;
	}
	
	/// <summary>
	/// 判断当前技能是否可以放出去
	/// </summary>
	/// <param name="sk"></param>
	/// <returns></returns>
	public bool CanUseTheSkill(ZhandouSkill sk)
	{
		// beidong is never usable. Other skills need cpower ≥ needcp and nowcd ≥ needcd, and fuhuo
		// also needs a dead teammate. With enough cp but cooldown left, a tip shows the remaining
		// rounds: needcd 3 and nowcd 1 give 2. Too little cp returns false with no tip.
		bool isCan = false;
	
		if(sk.type != "beidong")
		{
			if(sk.type != "fuhuo")
			{
				if(ZhandouManager._instance.cpower >= sk.needcp)
				{
					if(sk.nowcd >= sk.needcd)
					{
						isCan = true;
					}
					else
					{
						AllSTipManager._instance.Add("还需要" + (sk.needcd - sk.nowcd) + "回合才可使用");
					}
				}
			}
			else
			{
				Debug.Log(ZhandouManager._instance.cpower + "|" + sk.needcp + "|" + sk.nowcd + "|" + sk.needcd);
				if(ZhandouManager._instance.cpower >= sk.needcp)
				{
					if(sk.nowcd >= sk.needcd)
					{
						if(ZhandouManager._instance.HasTeamMateDead())
						{
							isCan = true;
						}
					}
					else
					{
						AllSTipManager._instance.Add("还需要" + (sk.needcd - sk.nowcd) + "回合才可使用");
					}
				}
			}
		}

		return isCan;
	}
}
