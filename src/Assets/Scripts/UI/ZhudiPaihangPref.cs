/*
 * Fills one ranking row from a Paihang: name with level, power, rank and duanwei. The Paihang is
 * kept in ph.
 */
using UnityEngine;

public class ZhudiPaihangPref : MonoBehaviour
{
	public Paihang ph;
	public UILabel pname;
	public UILabel point;
	public UILabel rank;
	public UILabel duanwei;
	void Start ()
	{
	
	}
	void Update ()
	{
	
	}
	public void UpdateShow (Paihang paihang)
	{
		ph = paihang;
		pname.text = ph.name + " Lv."+ph.lv;
		point.text = ph.power + string.Empty;
		rank.text = ph.rank + string.Empty;
		duanwei.text = ph.duanwei;
	}
}
