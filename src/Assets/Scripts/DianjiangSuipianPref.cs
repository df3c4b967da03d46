/*
 * Shows a fragment name coloured by rarity and the fragment count it grants, read from a
 * "name,rarity[,UP]" string.
 */
using UnityEngine;

public class DianjiangSuipianPref : MonoBehaviour
{
    public UILabel spname;
    public UILabel spnum;

	// Use this for initialization
	void Start ()
    {
    
	}
	
	// Update is called once per frame
	void Update ()
    {
    
	}

    public void Updateshow(string info)
    {
        string[] ss=info.Split(',');
        spname.text = ss[0];

        // The count comes from rarity: SSR 1, SR 2, R 3, N 4, and any other rarity keeps 1.
        int num=1;
        if (ss[1] == "SSR")
            num = 1;
        else if (ss[1] == "SR")
        {
            num = 2;
        }
        else if (ss[1] == "R")
        {
            num = 3;
        }
        else if (ss[1] == "N")
        {
            num = 4;
        }

        // A third field of "UP" triples the count, so "x,SR,UP" shows 6.
        if (ss.Length > 2 && ss[2] == "UP")
            num *= 3;
        spnum.text = "碎片x"+num;

        SGManager.ChangeColor(spname, ss[1], false);
    }
}
