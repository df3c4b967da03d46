using UnityEngine;

public class ZhudiDaoju
{
    public string id;
    public string name;
    public int rate;
    public int time;
    public int star;

    public ZhudiDaoju(string info)
    {
        string[] ses=info.Split(',');
        id = ses[0];
        name = ses[1];
        rate =int.Parse(ses[2]);
        time = int.Parse(ses[3]);
        star = int.Parse(ses[4]);
    }
}
