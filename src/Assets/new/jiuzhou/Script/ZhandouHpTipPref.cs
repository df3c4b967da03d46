/*
 * Animates a floating number. PlayAnim sets the text and a fully transparent colour, then sets
 * index to 1. Update fades the label in while growing its height for 20 frames, then switches
 * index to 2, where the label drifts upward, fades out and destroys its object. With index 0,
 * nothing moves.
 */
using UnityEngine;

public class ZhandouHpTipPref : MonoBehaviour {

    public UILabel label;
    public int index;
    public int ctimer = 0;

    private int heightTimer = 0;
    private int heightmax = 20;
    // Use this for initialization
    void Start() {
        // PlayAnim fetches the child label itself, so it does not rely on this cached reference.
        label = transform.GetChild(0).GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update() {

        if (index == 1) {
            if (label.color.a < 0.95f) {
                // Alpha rises 3 per second and stops once it reaches 0.95, so fading in takes
                // about a third of a second.
                label.color += new Color(0, 0, 0, 1f) * Time.deltaTime * 3;
            }

            ctimer += 1;
            // ctimer is reset after each step, so this branch runs every frame. The height grows
            // one unit per frame for heightmax frames.
            if (ctimer >= 1) {
                label.height++;
                heightTimer++;
                if (heightTimer >= heightmax) {
                    heightTimer = 0;
                    index = 2;
                }
                ctimer = 0;
            }
        }

        if (index == 2) {
            transform.position += Vector3.up * Time.deltaTime * 0.1f;
            // Alpha drops 1 per second, so fading out from near full takes about one second before
            // Destroy.
            label.color -= new Color(0, 0, 0, 1f) * Time.deltaTime;
            if (label.color.a <= 0) {
                Destroy(this.gameObject);
            }
        }
    }

    //播放伤害动画
    public void PlayAnim(string t, string type="w") {       
        if (type=="w") {
            transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 0f);
        }
        else if (type == "r") {
            transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 0f, 0f, 0f);
        }
        else if (type == "g") {
            transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.1f, 0.5f, 0f, 0f);
        }
        else if (type == "b") {
            transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.1f, 0.7f, 1f, 0f);
        }
        else if (type == "c") {
            transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 0.6f, 0f, 0f);
            // Only type "c" adds "!". Any type not listed keeps the label's current colour,
            // including its alpha.
            t += "!";
        }
        transform.GetChild(0).GetComponent<UILabel>().text = t;
        index = 1;
    }
}
