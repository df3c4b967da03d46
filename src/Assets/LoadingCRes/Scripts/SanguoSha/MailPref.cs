/*
 * Binds a MailInfo to a row showing its name; a click passes it to OpenMail.
 */
using UnityEngine;

public class MailPref : MonoBehaviour {

	public UILabel mailname;

	public MailInfo mailinfo;
	

	void Start () {
	
	}
	
	void Update () {
	
	}


	public void UpdateShow(MailInfo mail){
		mailinfo = mail;
		mailname.text = mailinfo.name;
	}

	public void OnClick(){
		SGGameManager._instance.OpenMail(mailinfo);
	}


}
