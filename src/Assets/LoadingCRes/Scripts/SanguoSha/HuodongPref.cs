/*
 * Binds a Huodonginfo to a list row showing its name. A click passes it to UpdateHuodong for
 * chongzhi, calls HuodongBack then Zhaomu for kachi, and does nothing otherwise.
 */
using UnityEngine;

public class HuodongPref : MonoBehaviour {

	public Huodonginfo huodong;

	public UILabel hdname;

	void Start(){
		
	}

	void Update(){
		
	}

	public void UpdateShow(Huodonginfo hd){
		huodong = hd;
		hdname.text = huodong.name;
	}

	public void OnClick(){
		if (huodong.hdtype=="chongzhi"){
			SGGameManager._instance.UpdateHuodong(huodong);
		}else if(huodong.hdtype=="kachi"){
			SGGameManager._instance.HuodongBack();
			SGGameManager._instance.Zhaomu();
		}
	}

}
