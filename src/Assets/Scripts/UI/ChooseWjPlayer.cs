/*
 * Fills one teammate's panel from a Friend record and a status code, and shows a speech bubble
 * that ShowDia opens and Update closes once five seconds of frame time have passed since the
 * latest ShowDia.
 */
using UnityEngine;

// A teammate's panel on the team's choose-heroes screen, as TeamClick is on the team screen.
public class ChooseWjPlayer : MonoBehaviour
{
    public UILabel uname;
    public UILabel lv;
    public UILabel zb;
    public GameObject diaframe;
    public UILabel dia;
    public bool isShowDia = false;
    public float showtimer = 0f;

    void Update()
    {
        if (isShowDia)
        {
            showtimer += Time.deltaTime;
            if (showtimer >= 5)
            {
                showtimer = 0f;
                isShowDia = false;
                diaframe.SetActive(false);
            }
        }
    }

    public void ShowDia(string content)
    {
        diaframe.SetActive(true);
        isShowDia = true;
        showtimer = 0f;
        dia.text = content;
    }

    public void UpdateShow(Friend fd, int st)
    {
        uname.text = fd.friendName;
        // A level of 0 leaves the label empty rather than showing "Lv.0", and only status 1 shows
        // the ready mark.
        lv.text = fd.lv == 0 ? string.Empty : "Lv." + fd.lv;
        zb.text = st == 1 ? "准备" : string.Empty;
    }
}
