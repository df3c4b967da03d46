using UnityEngine;

// A material slot of the training panel: shows the chosen hero; a click gives it back, as ChuzhanShow does for the lineup.
public class PeiyangWujiangPref : MonoBehaviour
{
    public UILabel lv, wujiangname;
    public Wujiang wj;
    public MyWujiangPref mwjpf;

    public void UpdateShow(Wujiang wujiang, MyWujiangPref mp)
    {
        wj = wujiang;
        mwjpf = mp;
        lv.text = wujiang.level.ToString();
        wujiangname.text = wujiang.name;
    }

    public void OnClick()
    {
        mwjpf.OnClick();
    }
}
