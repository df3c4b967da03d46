/*
 * Copies the clicked label's text into SGShopItemWindow: numerals one to six set the slot choice,
 * and any other text sets the type choice.
 */
using UnityEngine;

public class Jianghuntypechoose : MonoBehaviour {

	public UILabel jhtype;

	void Start(){
		
	}
	
	void Update(){
		
	}

	public void OnClick(){
		string str = jhtype.text;
		if (str=="一"||str=="二"||str=="三"||str=="四"||str=="五"||str=="六"){
			SGShopItemWindow._instance.window2Weizhi.text = str;
			SGShopItemWindow._instance.morenweizhi = str;
		}else{
			SGShopItemWindow._instance.window2Zhonglei.text = str;
			SGShopItemWindow._instance.morenzhonglei = str;
		}
	}

}
