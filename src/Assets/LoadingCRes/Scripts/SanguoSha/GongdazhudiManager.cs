using UnityEngine;

public class GongdazhudiManager : MonoBehaviour {
	
	public static GongdazhudiManager _instance;
	
	// Use this for initialization
	void Awake () {
		_instance = this;
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Refreshes the list only when zhudimain is active in the hierarchy. Otherwise enabling this
	/// does nothing.
	/// </summary>
	void OnEnable(){
		if (SGGameManager._instance.zhudimain.activeInHierarchy){
			SGGameManager._instance.UpdateShowGongdaZhudi();
		}
	}
}
