/*
 * Drives one lineup slot. UpdateShow fills the slot's level, awakening mark, rarity-coloured name
 * and star row from a Wujiang, then opens the attribute panel through ChuzhanzhunbeiManager.
 * OnClick reverses this: it hides that panel, clears the wujiang's selection, hides the list
 * entry's selection icon and deactivates the slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChuzhanShow : MonoBehaviour
{

    public UILabel lv, jx, wujiangname;
    public List<UISprite> star = new List<UISprite>();
    public Wujiang wj;
    public MyWujiangPref mwjpf;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateShow(Wujiang wujiang, MyWujiangPref mp = null)
    {
        // Only a non-null entry replaces the stored one, so a call without it keeps whatever entry
        // an earlier call left behind.
        if (mp != null)
        {
            Debug.Log("nonull");
            mwjpf = mp;
        }
        wj = wujiang;
        lv.text = wujiang.level.ToString();
        if (wujiang.isJuexing > 0)
        {
            jx.color = new Color(1, 1, 1, 1);
            jx.text = "觉";
        }
        else
        {
            // Alpha 0 hides the awakening mark without clearing its text.
            jx.color = new Color(1, 1, 1, 0);
        }
        wujiangname.text = wujiang.name;
        // A rarity outside SSR, SR, R and N leaves the label's previous colour unchanged.
        if (wujiang.ur == "SSR")
        {
            wujiangname.color = new Color(255f / 255f, 143f / 255f, 0);
        }
        else if (wujiang.ur == "SR")
        {
            wujiangname.color = new Color(204f / 255f, 0, 1);
        }
        else if (wujiang.ur == "R")
        {
            wujiangname.color = new Color(0, 97f / 255f, 1);
        }
        else if (wujiang.ur == "N")
        {
            wujiangname.color = new Color(153f / 255f, 153f / 255f, 153f / 255f);
        }
        // Slots below the wujiang's star count get the first sprite and the rest get the second. A
        // star count above star.Count lights every slot.
        for (int i = 0; i < star.Count; i++)
        {
            if (i < wujiang.star)
            {
                star[i].spriteName = "气黄改";
            }
            else
            {
                star[i].spriteName = "气灰改";
            }
        }

        ChuzhanzhunbeiManager._instance.ShowShuxing(wj);
    }

    public void OnClick()
    {
        ChuzhanzhunbeiManager._instance.shuxing.SetActive(false);
        wj.isSelect = false;
        if (mwjpf != null)
        {
            mwjpf.selecticon.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);

    }
}
