/*
 * Each row shows one ServerInfo's name and status. Clicking it hides the server list, shows the
 * main panel and passes the row's server to SGStartManager.InitMain.
 */
using UnityEngine;
public class ServerListPref : MonoBehaviour
{
    public ServerInfo sinfo;
    public UILabel sname;
    public UILabel status;
    void Start()
    {

    }

    void Update()
    {

    }

    public void UpdateShow(ServerInfo si)
    {
        sinfo = si;
        sname.text = sinfo.name;
        status.text = sinfo.status;
    }

    public void OnClick()
    {
        SGStartManager._instance.serverInter.SetActive(false);
        SGStartManager._instance.main.SetActive(true);
        SGStartManager._instance.InitMain(sinfo);
    }
}
