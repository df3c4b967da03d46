using UnityEngine;

public class TeamChuzhanShow : MonoBehaviour {

	public UILabel wjname;
	public UILabel userpos;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick(){
	}

	/// <summary>
	/// Fills the general name and user position labels.
	/// </summary>
	public void UpdateShow(string wjn,string up){
		wjname.text = wjn;
		userpos.text = up;
	}
}
