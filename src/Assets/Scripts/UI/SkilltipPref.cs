/*
 * Floating text tip: PlayAnim colours and fills the label on child 1 by a one-letter type code,
 * then each frame the object drifts upward at 0.06 units per second and destroys itself once 0.6
 * seconds have passed.
 */
using UnityEngine;

public class SkilltipPref : MonoBehaviour {

	public UILabel label;
	public int index;
	public float ctimer = 0;
	// Use this for initialization
	void Start () {
		// Start runs before the first Update, so when PlayAnim is called right after instantiation
		// this alpha of 1 replaces the zero alpha that PlayAnim set.
		label = transform.GetChild (1).GetComponent<UILabel> ();
		label.alpha = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		ctimer += Time.deltaTime;
		if (ctimer > 0.6f) {
			ctimer = 0;
			Destroy(this.gameObject);
		}
		transform.position += Vector3.up*Time.deltaTime*0.06f;
	}

	public void PlayAnim(string t,string type="w"){
		if (type == "w") {
			transform.GetChild (1).GetComponent<UILabel> ().color = new Color (1f, 1f, 1f, 0f);
		} else if (type == "r") {
			transform.GetChild (1).GetComponent<UILabel> ().color = new Color (1f, 0f, 0f, 0f);
		} else if (type == "g") {
			transform.GetChild (1).GetComponent<UILabel> ().color = new Color (0.1f, 0.5f, 0f, 0f);
		} else if (type == "b") {
			transform.GetChild (1).GetComponent<UILabel> ().color = new Color (0.1f, 0.7f, 1f, 0f);
		} else if (type == "c") {
			transform.GetChild (1).GetComponent<UILabel> ().color = new Color (1f, 0.6f, 0f, 0f);
			t+=" 暴击";
		}
		transform.GetChild (1).GetComponent<UILabel> ().text = t;
		this.index = 1;
	}
}
