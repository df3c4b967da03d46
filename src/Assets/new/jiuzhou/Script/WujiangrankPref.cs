using UnityEngine;

public class WujiangrankPref : MonoBehaviour {

    public Paihang ph;
    public UILabel pname;
    public UILabel point;
    public UILabel rank;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Keeps the entry in ph; point shows its power and rank shows its rank as given.
    /// </summary>
    public void UpdateShow(Paihang paihang)
    {
        ph = paihang;
        pname.text = ph.name;
        point.text = ph.power + string.Empty;
        rank.text = ph.rank + string.Empty;
    }
}
