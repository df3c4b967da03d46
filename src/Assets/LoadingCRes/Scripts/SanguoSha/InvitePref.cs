/*
 * Holds one Friend for a toggle row, labelled with its name and level.
 */
using UnityEngine;

public class InvitePref : MonoBehaviour {

	public Friend fd;

	public UILabel fname;

	public UIToggle toggle;

	void Start(){
		
	}
	
	void Update(){
		
	}

	public void UpdateShow(Friend f){
		fd = f;
		fname.text = f.friendName+ " Lv." + f.lv;
	}

}
