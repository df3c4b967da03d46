using UnityEngine;

public class EnemyBufPref : MonoBehaviour
{
    public Buff buff;
    public UILabel huihe;
    public UISprite buficon;
    public UILabel desc;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateShow(Buff b)
    {
        buff = b;
        huihe.text=b.time+"";
        // A duration of 100 or more leaves the turn label blank.
        if (b.time >= 100)
        {
            huihe.text = string.Empty;
        }
        buficon.spriteName = b.icon;
        desc.text=b.GetDesc();
    }
}
