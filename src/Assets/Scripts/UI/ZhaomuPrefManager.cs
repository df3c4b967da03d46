/*
 * Shows one recruited Wujiang as a card. Init stores it and derives issp from islocked, and it
 * must run before UpdateShow, which reads wj. UpdateShow fills the rank, name, colours, and either
 * stars or a fragment count, then starts a fade-in. Update runs the fade, which on finishing sets
 * isover and clears SGGameManager.isUping. Separately, it slides the card toward the object given
 * to Move.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZhaomuPrefManager : MonoBehaviour
{
	public UILabel ur;
	public UILabel wujiangname;
	public GameObject starG;
	public List<UISprite> star = new List<UISprite> ();
	public Wujiang wj;
	public UILabel sp;
	public UIWidget al;
	public bool isUp;
	public bool ismove;
	public GameObject target;
	public bool isover;
	public bool issp;
	void Start ()
	{
		al.alpha = 0;
	}
	void Update ()
	{
		if (isUp == true) {
			// Alpha rises 3 per second, reaching 1 in about a third of a second, and snaps to 1
			// once within 0.02.
			al.alpha += Time.deltaTime * 3;
			if (1 - al.alpha <= 0.02f) {
				al.alpha = 1;
				isUp = false;
				isover = true;
				SGGameManager._instance.isUping = false;
			}
		}
		if (ismove == true) {
			Vector3 dir = (target.transform.position - transform.position).normalized;
			// Moves at one unit per second along the normalized direction and snaps onto the
			// target once within 0.02.
			transform.position += dir * Time.deltaTime;
			if ((transform.position - target.transform.position).magnitude < 0.02f) {
				transform.position = target.transform.position;
				ismove = false;
			}
		}
	}
	public void Move (GameObject t)
	{
		target = t;
		ismove = true;
	}

	public void Init (Wujiang wujiang)
	{
		wj = wujiang;
		if (wj.islocked == 1) {
			issp = true;
		} else {
			issp = false;
		}
		Debug.Log (wj.name + "|" + issp);
	}
	public void UpdateShow ()
	{
		// These three names hide the rank label, and further down they also skip stars and
		// fragment text.
		if (wj.name == "金魂x50" || wj.name == "原魂x50" || wj.name == "残魂x5") {
			ur.gameObject.SetActive (false);
		} else {
			ur.gameObject.SetActive (true);
		}
		ur.text = wj.ur;
		wujiangname.text = wj.name;
		SGManager.ChangeColor (ur, wj.ur, true);
		if (wj.ur == "SSR") {
			GetComponent<UISprite> ().color = new Color (1, 0.56f, 0);
		} else if (wj.ur == "SP") {
			GetComponent<UISprite> ().color = new Color (1, 0, 0);
		} else if (wj.ur == "SR") {
			GetComponent<UISprite> ().color = new Color (0.8f, 0, 1);
		} else if (wj.ur == "R") {
			GetComponent<UISprite> ().color = new Color (0.01f, 0.38f, 1);
		} else if (wj.ur == "N") {
			GetComponent<UISprite> ().color = new Color (0.6f, 0.6f, 0.6f);
		}
		if (issp) {
			starG.SetActive (false);
			sp.gameObject.SetActive (true);
		} else {
			starG.SetActive (true);
			sp.gameObject.SetActive (false);
		}

		if (wj.name == "金魂x50" || wj.name == "原魂x50" || wj.name == "残魂x5") {
			starG.SetActive (false);
			sp.gameObject.SetActive (false);
			SGManager.ChangeColor (wujiangname, wj.ur, false);
		} else {
			if (wj.ur == "R") {
				// Fragment count grows with star. At star 3, R gives (3-2)*5+5=10, SR gives 30 and
				// SSR gives 75.
				sp.text = "碎片x" + ((wj.star - 2) * 5 + 5);
			} else if (wj.ur == "SR") {
				sp.text = "碎片x" + ((wj.star - 2) * 10 + 20);
			} else if (wj.ur == "SSR") {
				sp.text = "碎片x" + ((wj.star - 2) * 25 + 50);
			}
			SGManager.ChangeColor (sp, wj.ur, false);
			for (int i = 0; i < star.Count; i++) {
				// The first wj.star sprites get one sprite name and the remaining sprites the
				// other.
				if (i < wj.star) {
					star [i].spriteName = "气黄改";
				} else {
					star [i].spriteName = "气灰改";
				}
			}
		}
		isUp = true;
	} 
}
