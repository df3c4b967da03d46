/*
 * Parses a '+'-separated mail record of id, name, description and integer status. Every field
 * after the fourth becomes one attached item string; a record with exactly four fields gets an
 * empty item list.
 */
using System.Collections.Generic;

public class MailInfo
{
    public string id;
    public string name;
    public string desc;
    public int status;
    public List<string> items;
    public MailInfo(string info)
    {
        items = new List<string>();
        string[] info2 = info.Split('+');
        id = info2[0];
        name = info2[1];
        desc = info2[2];
        status = int.Parse(info2[3]);
        if (info2.Length > 4)
        {
            for (int i = 4; i < info2.Length; i++)
            {
                items.Add(info2[i]);
            }
        }
    }

}
