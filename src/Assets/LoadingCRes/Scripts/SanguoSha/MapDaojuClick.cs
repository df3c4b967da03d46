/*
 * Binds a MapDaoju to a row. A click opens ZhandouMapManager's description box, records this item
 * as currentdaoju and shows its desc.
 */
using UnityEngine;

public class MapDaojuClick : MonoBehaviour {

	public UILabel daojuname;

	public MapDaoju daoju;

	void Start(){
		
	}
	
	void Update(){
		
	}

	public void UpdateShow(MapDaoju dj){
		daoju = dj;
		daojuname.text = dj.name;
	}

	public void OnClick(){
		//show daoju desc
		ZhandouMapManager._instance.daojudescg.SetActive(true);
		ZhandouMapManager._instance.currentdaoju = daoju;
		ZhandouMapManager._instance.daojudesc.text = daoju.desc;
	}

}
