/*
 * Animates one tip label. PlayAnim sets the text and a colour with zero alpha and starts phase 1.
 * Update then fades the label in over about one second while it drifts upward, fades it out at the
 * same rate, and destroys the object.
 */
using UnityEngine;

public class FightTipPref : MonoBehaviour
{
	public UILabel label;
	public int index;
 
	void Start ()
	{
		label = GetComponent<UILabel> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (index == 1) {
			transform.position+=Vector3.up*Time.deltaTime*0.1f;
			label.color += new Color (0, 0, 0, 1) * Time.deltaTime;
			if (label.color.a >= 1) {
				index = 2;
			}
		}
		if (index == 2) {
			transform.position+=Vector3.up*Time.deltaTime*0.1f;
			label.color -= new Color (0, 0, 0, 1) * Time.deltaTime;
			if (label.color.a <= 0) {
				GameObject.Destroy (gameObject);
			}
		}
	}
	public void PlayAnim (string t, string type = "w")
	{
		if (type == "w") {
			// Looks up UILabel directly because PlayAnim runs right after the object is created,
			// before Start has filled label.
			GetComponent<UILabel> ().color = new Color (1, 1, 1, 0);
		} else if (type == "r") {
			GetComponent<UILabel> ().color = new Color (1, 0, 0, 0);
		} else if (type == "g") {
			GetComponent<UILabel> ().color = new Color (0.1f, 0.5f, 0, 0);
		} else if (type == "b") {
			GetComponent<UILabel> ().color = new Color (0.1f, 0.7f, 1f, 0);
		}
		GetComponent<UILabel> ().text = t;
		index = 1;
	}
}
