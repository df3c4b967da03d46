/*
 * One of three teammate slots in the team screen, sharing its selection through
 * TeamManager.chooseIndex. OnClick toggles that selection through Choose and ChooseCancel; for the
 * leader, a selection activates jh on the other slots, and Jiaohuan on one of them sends a
 * position change. ShowDia shows a chat bubble that Update hides after five seconds.
 */
using UnityEngine;

public class TeamClick : MonoBehaviour {

	public UILabel uname;
	public UILabel zb;
	public UILabel lv;
	public GameObject jh;
	public GameObject diaframe;
	public UILabel dia;
	public bool isShowDia = false;
	public float showtimer = 0f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (isShowDia) {
			showtimer += Time.deltaTime;
			if (showtimer >= 5) {
				showtimer = 0f;
				isShowDia = false;
				diaframe.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Calling this again while a bubble is shown replaces the text and restarts the five-second
	/// timer.
	/// </summary>
	public void ShowDia(string l){
		diaframe.SetActive (true);
		this.isShowDia = true;
		this.showtimer = 0f;
		dia.text = l;
	}

	/// <summary>
	/// Raises the click event.
	/// 组队界面队友栏里的交替
	/// </summary>
	public void OnClick(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		// Empty slots, whose name label is blank, cannot be selected.
		if (uname.text == string.Empty) {
			return;
		}
		if (TeamManager._instance.chooseIndex >= 0) {
			// Clicking the selected slot deselects it; clicking another one first clears the old
			// highlight, so at most one slot stays selected.
			if (TeamManager._instance.teamclicks [TeamManager._instance.chooseIndex] == this) {
				ChooseCancel ();
			} else {
				TeamManager._instance.teamclicks [TeamManager._instance.chooseIndex].ChooseCancel ();
				Choose ();
			}
		} else {
			Choose ();
		}
	}

	public int GetCurrentPos(){
		for(int i = 0;i<3;i++){
			if (TeamManager._instance.teamclicks [i] == this) {
				return i;
			}
		}
		// Returns -1 when this component is not among the first three entries of teamclicks.
		return -1;
	}

	public void Jiaohuan(){
		if (FriendsManager._instance.IsFriendInterActive ()) {
			return;
		}
		for(int i = 0;i<3;i++){
			TeamManager._instance.teamclicks [i].GetComponent<UISprite>().color = new Color (0f,0f,0f);
			TeamManager._instance.teamclicks [i].jh.SetActive (false);
		}
		TeamManager._instance.swteamleader.SetActive (false);
		// Sends the selected index and this slot's index, e.g. "0,2" when slot 0 is selected and
		// slot 2 is clicked; chooseIndex is not reset here.
		SGGameManager._instance.SetAction2000 ("teamposchange",TeamManager._instance.chooseIndex+","+GetCurrentPos());
	}

	public void Choose(){
		GetComponent<UISprite>().color = new Color (0.01f,1f,1f);
		for(int i = 0;i<3;i++){
			if (TeamManager._instance.teamclicks [i] == this) {
				TeamManager._instance.chooseIndex = i;
				break;
			}
		}
		if (SGManager._instance.id == SGManager._instance.currenTeam.teamleaderUid) {
			for(int i = 0;i<3;i++){
				if (TeamManager._instance.teamclicks [i] != this) {
					TeamManager._instance.teamclicks [i].jh.SetActive (true);
				}
			}
		}
		Debug.Log (GetCurrentPos()+"|"+SGManager._instance.currenTeam.teammateUids[GetCurrentPos()]+"|"+SGManager._instance.id);
		// The leader-transfer button appears only when the local player leads and the chosen slot
		// holds someone else.
		if (SGManager._instance.currenTeam.teammateUids[GetCurrentPos()] != SGManager._instance.id && SGManager._instance.id == SGManager._instance.currenTeam.teamleaderUid) {
			TeamManager._instance.swteamleader.SetActive (true);
		}
	}

	public void ChooseCancel(){
		GetComponent<UISprite> ().color = new Color (0,0,0);
		TeamManager._instance.chooseIndex = -1;
		if (SGManager._instance.id == SGManager._instance.currenTeam.teamleaderUid) {
			TeamManager._instance.swteamleader.SetActive (false);
			for(int i = 0;i<3;i++){
				if (TeamManager._instance.teamclicks [i] != this) {
					TeamManager._instance.teamclicks [i].jh.SetActive (false);
				}
			}
		}
		TeamManager._instance.swteamleader.SetActive (false);
	}
}
