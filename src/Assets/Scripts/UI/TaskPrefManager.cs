/*
 * Row view for either a task or an achievement: an Init overload stores the item, sets type to
 * match, and renders it at once. UpdateShow then fills the labels from whichever item type names,
 * and OnClickGet sends a claim request for that same item.
 */
using UnityEngine;

public class TaskPrefManager : MonoBehaviour {

	public Achieve achieve;
	public Task task;

	public UILabel taskName;
	public UILabel taskDesc;
	public UILabel taskBonus;
	public UILabel taskJindu;

	public string type="task";
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void Init(Achieve a){
		this.achieve = a;
		this.type = "achieve";
		UpdateShow();
	}

	public void Init(Task a){
		this.task = a;
		this.type="task";
		UpdateShow();
	}


	public void UpdateShow(){
		if (type == "task") {
			// Status "1" shows progress such as 3/10, while "2" and "3" show fixed labels; any
			// other status leaves the previous progress text in place.
			if (task.status == "1") {
				taskJindu.text = task.tasknum + "/" + task.tasknummax;
			} else if (task.status == "2") {
				taskJindu.text = "领取";
			} else if (task.status == "3") {
				taskJindu.text = "已领取";
			}
			taskName.text = task.name;
			taskDesc.text = task.desc;
			taskBonus.text = task.bonus;
		} else if (type == "achieve") {
			if (achieve.status == "1") {
				taskJindu.text = achieve.tasknum+"/"+achieve.tasknummax;
			} else if (achieve.status == "2") {
				taskJindu.text = "领取";
			} else if (achieve.status == "3") {
				taskJindu.text = "已领取";
			}
			taskName.text = achieve.name;
			taskDesc.text = achieve.desc;
			taskBonus.text = achieve.bonus;
		}
	}


	public void OnClickGet(){
		if (type == "task") {
			// A request is sent only for status "2"; the id is turned into a string to form the
			// action argument.
			if (task.status == "2") {
				SGGameManager._instance.SetAction2000 ("taskget", task.id + string.Empty);
			}
		} else if (type == "achieve") {
			if (achieve.status == "2") {
				SGGameManager._instance.SetAction2000 ("achieveget", achieve.id+string.Empty);
			}
		}
	}
}
