/*
 * Holds skill data; the constructor sets nothing, so the fields are filled by whoever creates it.
 */
using UnityEngine;

public class SkillInfo   {
	
	public string name;
	public string type;
	public string smalltype;
	public string desc;
    public string needcp;

	public int dmg;
	
	
	public SkillInfo()
	{
		
	}

}
