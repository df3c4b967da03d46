/*
 * Shows a friend's name with one dialogue line, then hides itself five seconds after the latest
 * ShowDia.
 */
using UnityEngine;

public class ZhandouDiaFrame : MonoBehaviour {

    public Friend fd;
    public UILabel fname;
    public UILabel dia;

    public bool isShowDia;
    public float showtimer;

    void Start() {

    }
    void Update() {
        if (isShowDia) {
            showtimer += Time.deltaTime;
            // ShowDia resets the timer, so a new line restarts the full five seconds.
            if(showtimer >= 5) {
                showtimer = 0;
                isShowDia = false;
                gameObject.SetActive(false);
            }
        }
    }
    public void Init(Friend f) {
        fd = f;
        fname.text = fd.friendName + " Lv" + fd.lv;
    }

    public void ShowDia(string l) {
        Debug.Log(l);
        this.gameObject.SetActive(true);
        isShowDia = true;
        showtimer = 0;
        dia.text = l;
    }

}
