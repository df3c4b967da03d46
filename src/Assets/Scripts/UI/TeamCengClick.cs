/*
 * Handles a click on one level entry: the object's name is parsed into SGManager's zhangjienow,
 * its child label is shown after currentlei on the map label, and the build and match buttons
 * appear.
 */
using UnityEngine;

public class TeamCengClick : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		SGManager._instance.zhangjienow = int.Parse (name);
		TeamManager._instance.currentceng = transform.GetChild (0).GetComponent<UILabel> ().text;
		TeamManager._instance.currentmapL.text = TeamManager._instance.currentlei+string.Empty + TeamManager._instance.currentceng;
		TeamManager._instance.buildBtn.SetActive (true);
		TeamManager._instance.matchBtn.SetActive (true);
	}
}
