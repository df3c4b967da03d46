/*
 * Drives one battle skill button, chosen by its GameObject name: skill1, skill2, skill3 or
 * skillsp. OnPress(true) looks up that skill on the acting unit ZhandouManager.nwj and always
 * shows its desc and needcp. If CanUseTheSkill allows it, the skill also becomes
 * ZhandouManager.nowskill, this button starts blinking and every other entry in skilclicks stops.
 * OnPress(false) shows nowskill's text again. Update pulses the highlight sprite while isSelect is
 * set.
 */
using UnityEngine;

public class ZhandouSkillClick : MonoBehaviour {
	
	public UISprite sprite;
	
	public bool isSelect = false;

	/// <summary>
	/// Pulse direction: 0 fades the highlight in, 1 fades it out.
	/// </summary>
	public int index;

    void Awake()
	{
		// The highlight is the second child's sprite and starts hidden.
		sprite = transform.GetChild(1).GetComponent<UISprite>();
		sprite.alpha = 0;
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isSelect)
		{
			if(index == 0)
			{
				// Alpha rises about one unit per second. At 60 fps each frame adds about 0.0167,
				// so it reaches 0.5 in about half a second, then fades back to 0.01.
				sprite.color += new Color(0,0,0,1) * Time.deltaTime;
				if(sprite.alpha >= 0.5f)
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
	}
	
	/// <summary>
	/// isP is true on press and false on release.
	/// </summary>
	public void OnPress(bool isP = false)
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
		
		if(isP)
		{
            bool f = false;

			ZhandouWujiangManager zwm = ZhandouManager._instance.nwj;
			
			// An empty skillname means the slot is unfilled, so the press is ignored and the
			// description is left unchanged.
			if(gameObject.name == "skill2" && zwm.zdwj.skill2.skillname == string.Empty)
			{
				return;
			}
			if(gameObject.name == "skillsp" && zwm.zdwj.skillsp.skillname == string.Empty)
			{
				return;
			}

			// With && short-circuiting, only the check that matches this button's name calls
			// CanUseTheSkill, which may also post a cooldown tip.
			if(gameObject.name == "skill1" && zwm.CanUseTheSkill(zwm.zdwj.skill1) == true)
			{
				f = true;
			}
			if(gameObject.name == "skill2" && zwm.CanUseTheSkill(zwm.zdwj.skill2) == true)
			{
				f = true;
			}	
			if(gameObject.name == "skill3" && zwm.CanUseTheSkill(zwm.zdwj.skill3) == true)
			{
				f = true;
			}
			if(gameObject.name == "skillsp" && zwm.CanUseTheSkill(zwm.zdwj.skillsp) == true)
			{
				f = true;
			}
			
			if(f)
			{
				if(gameObject.name == "skill1")
				{ZhandouManager._instance.nowskill = zwm.zdwj.skill1;
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skill1.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skill1.needcp.ToString();
                }
				else if(gameObject.name == "skill2")
				{
					ZhandouManager._instance.nowskill = zwm.zdwj.skill2;
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skill2.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skill2.needcp.ToString();
                }
				else if(gameObject.name == "skill3")
				{
					ZhandouManager._instance.nowskill = zwm.zdwj.skill3;
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skill3.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skill3.needcp.ToString();
                }
				else if(gameObject.name == "skillsp")
				{
					ZhandouManager._instance.nowskill = zwm.zdwj.skillsp;
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skillsp.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skillsp.needcp.ToString();
                }
				
				OnSelect1();
				
				// Deselecting the other buttons resets their alpha, so only one button blinks at a
				// time.
				foreach(ZhandouSkillClick zsc in ZhandouManager._instance.skilclicks)
				{
					if(zsc != this)
					{
						zsc.NoSelect1();
					}
				}
				ZhandouManager._instance.UpdateSkillClick();//让技能的背景闪烁
			}
			else
			{
				// An unusable skill still shows its description but leaves nowskill unchanged.
				if(gameObject.name == "skill1")
				{
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skill1.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skill1.needcp.ToString();
                }
				else if(gameObject.name == "skill2")
				{
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skill2.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skill2.needcp.ToString();
                }
				else if(gameObject.name == "skill3")
				{
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skill3.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skill3.needcp.ToString();
                }
				else if(gameObject.name == "skillsp")
				{
                    ZhandouManager._instance.skilldesc.text = zwm.zdwj.skillsp.desc;
                    ZhandouManager._instance.skilldescneedcp.text = zwm.zdwj.skillsp.needcp.ToString();
                }
			}
			
		}
		else
		{
                // Release shows whichever skill was last selected, not this button's skill, and it
                // relies on nowskill having been set.
                ZhandouManager._instance.skilldesc.text = ZhandouManager._instance.nowskill.desc;
                ZhandouManager._instance.skilldescneedcp.text = ZhandouManager._instance.nowskill.needcp.ToString();
		}
	}
	
	
	public void OnSelect1()
	{
		isSelect = true;
	}
	
	public void NoSelect1()
	{
		isSelect = false;
		// Setting alpha to 0 hides the highlight at once instead of letting it fade.
		sprite.alpha = 0;
	}
}
