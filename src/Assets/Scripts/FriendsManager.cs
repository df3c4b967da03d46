using UnityEngine;

// The social layer: friends' windows and the overlays the whole game shares (blocking overlay, tip, hint ring).
public class FriendsManager : MonoBehaviour
{
    public static FriendsManager _instance;
    public GameObject zhedangInter;
    public GameObject checkInter;
    public GameObject tipInter;
    public UILabel tiplabel;
    public GameObject requestInter;
    public UIInput requestcontent;
    public GameObject wujianginfoInter;
    public GameObject xiaoquanInter;
    public Friend clickFriend;
    public string liuyanType = string.Empty;
    public bool toAppleStore;

    void Awake()
    {
        _instance = this;
    }

    public bool IsFriendInterActive()
    {
        return requestInter.activeInHierarchy || wujianginfoInter.activeInHierarchy;
    }

    public void SetTip(string tip)
    {
        tipInter.SetActive(true);
        tiplabel.text = tip;
    }

    public void OpenXiaoquanInter(Transform t)
    {
        xiaoquanInter.SetActive(true);
        xiaoquanInter.transform.position = t.position;
    }

    public void OpenPlayerFrame(Friend fd)
    {
    }

    public void UpdateShowChatMsg(Friend fd, bool b)
    {
    }
}
