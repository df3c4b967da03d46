/*
 * Singleton queue of tip strings. Other code calls Add through _instance. While the queue is
 * non-empty, Update spawns one white FightTipPref child under bg every half second of accumulated
 * time, taking the oldest entry first.
 */
using UnityEngine;
using System.Collections.Generic;
public class AllSTipManager : MonoBehaviour
{
	public static AllSTipManager _instance;
	public GameObject pref;
	public GameObject bg;
	public List<string> lists = new List<string> ();
	public float waittimer;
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
		// The timer only advances while tips are waiting, so after the queue empties the next tip
		// shows 0.5 s after it is added.
		if (lists.Count > 0 && waittimer < 0.5f) {
			waittimer += Time.deltaTime;
			if (waittimer >= 0.5f) {
				waittimer = 0;
				GameObject gs = NGUITools.AddChild (bg, pref);
				gs.transform.position = Vector3.zero;
				gs.GetComponent<FightTipPref> ().PlayAnim (lists [0], "w");
				lists.Remove (lists [0]);
			}
		}
	}

	public void Add (string s)
	{
		lists.Add (s);
	}
}
