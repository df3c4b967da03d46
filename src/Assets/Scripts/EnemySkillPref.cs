/*
 * Shows one skill's name and remaining cooldown in the enemy panel, and on click puts the skill's
 * description into the panel's desc label.
 */
using UnityEngine;

public class EnemySkillPref : MonoBehaviour
{
    public ZhandouSkill skill;
    public UILabel skillname;
    public UILabel skillcd;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateShow(ZhandouSkill s)
    {
        skill = s;
        skillname.text = skill.skillname;
        // A skill counts as ready once nowcd reaches needcd-1. Before that the name is black and
        // the label shows needcd-nowcd-1; for example, needcd 4 and nowcd 1 shows 2. A negative
        // nowcd hides the count but keeps the name black.
        if (skill.nowcd < skill.needcd-1)
        {
            if (skill.nowcd<0)
            {
                skillcd.gameObject.SetActive(false);
            }
            else
            {
                skillcd.gameObject.SetActive(true);
                skillcd.text = skill.needcd - skill.nowcd-1+"";
            }
          
            skillname.color=new Color(0,0,0);
        }
        else
        {
            skillcd.gameObject.SetActive(false);
            skillname.color = new Color(1, 1, 1);
        }
    }

    public void OnClick()
    {
        EnemyInfoDescManager._instance.desc.text = skill.desc;
    }
}
