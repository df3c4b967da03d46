/*
 * A click stores this object's name, parsed as an integer, in SGManager.zhangjienow, then opens
 * and fills guanqiaDesc; clicks while that panel is already open do nothing.
 */
using UnityEngine;

public class ZhangjieClick : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void OnClick()
	{
		if(SGManager._instance.guanqiaDesc.activeInHierarchy)
		{
			return;
		}
		
		SGManager._instance.zhangjienow = int.Parse(name);
        SGManager._instance.guanqiaDesc.SetActive(true);
        GuanqiaDescManager._instance.UpdateShow(SGManager._instance.GetCurrentGuanqiaInfo());

        if(SGManager._instance.zhandoutype == "zhuxian")
        {
            // Only zhuxian copies the title from the second child's label.
            GuanqiaDescManager._instance.zhangjiename.text = transform.GetChild(1).GetComponent<UILabel>().text;
        }
	}
}
