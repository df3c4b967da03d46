/*
 * Singleton that turns queued strings into white FightTipPref tips parented to this object, oldest
 * first. Update spawns one tip per frame, so a burst of Add calls shows up on consecutive frames
 * with no spacing.
 */
using UnityEngine;
using System.Collections.Generic;
public class FightTipManager : MonoBehaviour
{
	public static FightTipManager _instance;
	public GameObject pref;
	public List<string> lists = new List<string> ();
	void Awake ()
	{
		_instance = this;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (lists.Count > 0) {
			GameObject gs = NGUITools.AddChild (gameObject, pref);
			gs.transform.position = Vector3.zero;
			gs.GetComponent<FightTipPref> ().PlayAnim (lists [0], "w");
			lists.Remove (lists [0]);
		}
	}

	public void Add (string s)
	{
		lists.Add (s);
	}
}
