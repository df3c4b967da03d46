/*
 * Drives the recruitment screen. The main panel shows up to two time-limited pools from
 * SGManager.kachiinfo. The buttons switch to jiangyinInter and record the chosen pool in
 * currenkachi, and also in currentkachiinfo for listed pools. UpdateShow fills whichever panel is
 * active. Buyjiangyinzhaohuan sends the choice to SGGameManager as a single or ten-count action,
 * and zhaohuannum selects which form both the buy panel and the request use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ZhaomuManager : MonoBehaviour
{
	public static ZhaomuManager _instance;
	public GameObject main;
	public List<UILabel> mainxianshikachinames = new List<UILabel>();
	public List<GameObject> kachiGs = new List<GameObject>();
	public GameObject bingfuInter;
	public GameObject jiangyinInter;
	public UILabel jiangyinName;
	public UILabel jiangyinTip1;
	public UILabel jiangyinTip2;
	public UILabel jiangyinTip3;
	public UILabel jiangyinTip4;
	public KachiInfo currentkachiinfo;

	public string currenkachi = string.Empty;
	public GameObject buyjiangyinInter;
	public UILabel buyjiangyinTip;
	public int zhaohuannum = 1;

	void Awake ()
	{
		_instance = this;
	}
	void Start ()
	{
	
	}
	void Update ()
	{
	
	}
	void OnEnable ()
	{
		UpdateShow ();
	}
	public void OpenBuyJiangyinInter ()
	{
		buyjiangyinInter.SetActive (true);
        
		// For a ten-count, with userziyuan.jiangyin 3 the tip shows 880-3*88=616. At 10 or more,
		// Math.Min caps the value and 0 is shown.
		if (zhaohuannum == 10) {
			buyjiangyinTip.text = string.Empty + (880-Math.Min(SGManager._instance.userziyuan.jiangyin,10)*88);
		} else {
			buyjiangyinTip.text = "88";
		}
	}
	public void CloseBuyjiangyinInter ()
	{
		buyjiangyinInter.SetActive (false);
	}
	public void Buyjiangyinzhaohuan ()
	{
		// Only a zhaohuannum of exactly 10 picks the ten-count action; any other value sends the
		// single action.
		if (zhaohuannum == 10) {
			SGGameManager._instance.SetAction2000 ("usejiangyin10", currenkachi);
		} else {
			SGGameManager._instance.SetAction2000 ("usejiangyin", currenkachi);
		} 
	}
	public void OnClickBingfuzhaomu ()
	{
		main.SetActive (false);
		bingfuInter.SetActive (true);
	}
	public void OnClickJiangyinZhaomu ()
	{
		main.SetActive (false);
		// Panels must be toggled before UpdateShow, because it picks its branch from
		// activeInHierarchy. Called earlier, it would refill main instead.
		jiangyinInter.SetActive (true);
		currenkachi = "normal";
		UpdateShow ();
	}

	public void Btn1kachiClick ()
	{
		main.SetActive (false);
		jiangyinInter.SetActive (true);
		currenkachi = SGManager._instance.kachiinfo [0].name;
		// UpdateShow's pool branch reads currentkachiinfo's name, tip and dates, so it is set
		// here. The normal and fanhun buttons leave it as it was. This button needs at least one
		// pool, and Btn2 needs two.
		currentkachiinfo = SGManager._instance.kachiinfo [0];
		UpdateShow ();
	}
	public void Btn2kachiClick ()
	{
		main.SetActive (false);
		jiangyinInter.SetActive (true);
		currenkachi = SGManager._instance.kachiinfo [1].name;
		currentkachiinfo = SGManager._instance.kachiinfo [1];
		UpdateShow ();
	}

	public void OnClickJiangyinFanhun ()
	{
		main.SetActive (false);
		jiangyinInter.SetActive (true);
		currenkachi = "fanhun";
		UpdateShow ();
	}

	public void UpdateShow ()
	{
		List<KachiInfo> kachiinfo = SGManager._instance.kachiinfo;

		if (main.activeInHierarchy == true) {
			// First pass: with no pools both slots hide, which needs at least two kachiGs. With
			// one pool, slot 1 hides. Otherwise each slot shows its pool's name only while
			// IsInTime is true.
			for (int i = 0; i < kachiGs.Count; i++) {
				if (kachiinfo.Count == 0) {
					kachiGs [0].SetActive (false);
					kachiGs [1].SetActive (false);
					break;
				} else if (kachiinfo.Count == 1 && i == 1) {
					kachiGs [i].SetActive (false);
					break;
				} else {
					if (kachiinfo [i].IsInTime () == true) {
						kachiGs [i].SetActive (true);
						mainxianshikachinames [i].text = kachiinfo [i].name;
					} else {
						kachiGs [i].SetActive (false);
					}
				}
			}

			// Second pass walks the pools themselves, so kachiGs and mainxianshikachinames need at
			// least kachiinfo.Count entries.
			for (int i = 0; i < kachiinfo.Count; i++) {
				if (kachiinfo [i].IsInTime () == true) {
					kachiGs [i].SetActive (true);
					mainxianshikachinames [i].text = kachiinfo [i].name;
				} else {
					kachiGs [i].SetActive (false);
				}
			}
		} else if (jiangyinInter.activeInHierarchy == true) {
			if (currenkachi == "normal") {
				jiangyinName.text = "将印招募";
				jiangyinTip1.text = "第一次十连必出SSR武将";
				jiangyinTip2.text = string.Empty;
				jiangyinTip3.text = string.Empty;
				jiangyinTip4.text = "SSR卡出现概率为2%\nSR卡出现概率为10%\nR卡出现概率为88%\n十连至少出一张SR卡，每五十抽为一个周期，必有一张SSR。";
			} else if (currenkachi == "fanhun") {				
				jiangyinName.text = "将印返魂";
				jiangyinTip1.text = "使用将印的力量获取将魂";
				jiangyinTip2.text = string.Empty;
				jiangyinTip3.text = string.Empty;
				jiangyinTip4.text = "原魂x50出现几率为1%\n金魂x50出现几率为5%\n残魂x5出现几率为94%";
			} else {
				// Any other currenkachi is a listed pool's name. The text comes from
				// currentkachiinfo, with the start and end dates written as year, month and day.
				DateTime st = currentkachiinfo.starttime;
				DateTime en = currentkachiinfo.endtime;
				jiangyinName.text = currentkachiinfo.name;
				jiangyinTip1.text = currentkachiinfo.tip;
				jiangyinTip2.text = "卡池开启日期:" + st.Year + "年" + st.Month + "月" + st.Day + "日" + "-" + en.Year + "年" + en.Month + "月" + en.Day + "日";
				jiangyinTip3.text = string.Empty;
				jiangyinTip4.text = "SSR卡出现概率为2%\nSR卡出现概率为10%\nR卡出现概率为88%\n十连至少出一张SR卡，每五十抽为一个周期，必有一张SSR。";
			}
		}		
	}
}
