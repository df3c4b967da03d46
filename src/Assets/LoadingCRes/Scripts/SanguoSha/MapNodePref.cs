/*
 * Drives one map tile: its per-frame fades and slides, and what a click on it does. OnClick passes
 * its guards, moves the protagonist on SGManager.currentMap, sets isfight and asks
 * ZhandouMapManager to shift the view. The end of this tile's slide then sends clicknode with the
 * new position. CheckFight and CheckNode resolve either a battle dialogue or the tile's ambush,
 * dialogue and item. Xiaoshi, Chuxian and the To methods only set flags or a target that Update
 * acts on.
 */
using UnityEngine;

public class MapNodePref : MonoBehaviour {

	public Node node;
	public UILabel nodename;
	public bool isxiaoshi = false;
	public bool ismove = false;
	public Vector3 target;
	public bool isshow = false;

	//战斗标志位
	public bool isfight = false;

	void Start(){
		
	}

	void Update(){
		// Fades at 1.8 alpha per second, so a fully shown tile vanishes in about 0.55 s; it is
		// then dropped from nodelist and destroyed.
		if (isxiaoshi){
			if (GetComponent<UISprite>().alpha>0.02f){
				GetComponent<UISprite>().alpha -= Time.deltaTime*1.8f;
			}else{
				GetComponent<UISprite>().alpha = 0;
				ZhandouMapManager._instance.nodelist.Remove(this);
				Destroy(gameObject);
				Debug.Log("xiaoshi");
			}
		}
		if (ismove){
			// Moves one world unit per second and snaps to target within 0.02, so a 0.35
			// horizontal step takes about 0.35 s.
			if (Vector3.Distance(target,transform.position)>0.02f){
				Vector3 dir = (target-transform.position);
				dir = dir.normalized;
				transform.position = transform.position + dir*Time.deltaTime*1f;
			}else{
				transform.position = target;
				ismove = false;
				// isfight is set by OnClick and cleared before sending, so clicknode with the
				// protagonist's x,y goes out once per slide.
				if (isfight){
					isfight = false;
                	SGGameManager._instance.SetAction2000("clicknode",SGManager._instance.currentMap.zhujue.x+","+SGManager._instance.currentMap.zhujue.y);
				}
			}
		}
		if (isshow&&!isxiaoshi){
			if (GetComponent<UISprite>().alpha<0.98f){
				GetComponent<UISprite>().alpha += Time.deltaTime*1.8f;
			}else{
				GetComponent<UISprite>().alpha = 1f;
				isshow = false;
			}
		}
	}

	public void CheckFight(){
		if (SGManager._instance.currentMap.IsFight()){
			//先设置一下对白，在设置战斗
			Dijun dijun = SGManager._instance.currentMap.GetFightEnemy();
			ZhandouMapManager._instance.SetDialogue(dijun.dia);

			// The battle parameter is zhandoutypeinfo, "_", enemy id, "_", then the protagonist
			// and enemy strings. It waits in delaypa while the dialogue plays with diastatus
			// "fight".
			string pa = SGManager._instance.currentMap.ZhujuetoStr()+dijun.ToStr();
			pa = SGManager._instance.currentMap.zhandoutypeinfo+"_"+dijun.id+"_"+pa;
         	ZhandouMapManager._instance.delaypa = pa;
			ZhandouMapManager._instance.diastatus = "fight";
			ZhandouMapManager._instance.ParseDialogue();
		}else{
			CheckNode();
		}
	}

	public void CheckNode(){
		if (node.type=="伏兵"){
		   SGManager._instance.currentMap.BeiMaifu();
		   ZhandouMapManager._instance.AddMsg("中了伏兵的箭雨,死伤惨重","r",1,1);
		}
		if (node.dia!=string.Empty){
			ZhandouMapManager._instance.SetDialogue(node.dia);
			ZhandouMapManager._instance.ParseDialogue();
			node.dia = string.Empty;//只会触发一次，所以用完要清空
		}else if(node.item!=string.Empty){
			// Only these two item names are granted and cleared; any other item text stays on the
			// node.
			if (node.item=="破咒符"){
				AllSTipManager._instance.Add("获得破咒符");
				SGManager._instance.daojus.Add(new MapDaoju(node.item + "_0_" + node.item + "__0_0_0_1"));
				node.item = string.Empty;
			}else if(node.item=="七星刀图"){
				AllSTipManager._instance.Add("获得七星刀图");
				SGManager._instance.daojus.Add(new MapDaoju(node.item + "_0_" + node.item + "__0_0_0_1"));
				node.item = string.Empty;
			}
		}
	}

	public void UpdateShow(Node n){
		node = n;
		nodename.text = node.name;
	}

	public void OnClick(){

		//如果还没移动到达，则不可以点击
		//点击到主角不响应

		if (FriendsManager._instance.IsFriendInterActive()){
			return;
		}
		// Clicks are dropped when a team exists and this player is not its leader, or while
		// ZhandouMapManager.status is non-empty.
		if (SGManager._instance.currenTeam != null && SGManager._instance.currenTeam.teamleaderUid!=SGManager._instance.id){
			return;
		}
		if (ZhandouMapManager._instance.status!=string.Empty){
			return;
		}
		if (node.x == SGManager._instance.currentMap.zhujue.x &&node.y == SGManager._instance.currentMap.zhujue.y){
			return;
		}

		// 恢复按钮
		if (SGManager._instance.currentMap.zhangjieId==0){
			// On chapter 0, standing on a 营寨 tile without full hp blocks the move and points to
			// the rest button.
			Node currentnode = SGManager._instance.currentMap.GetCurrentNode();
        	if (currentnode.type=="营寨"&&!SGManager._instance.currentMap.IsMaxHp()){
        		AllSTipManager._instance.Add("张飞：你需要点击休息来恢复士兵体力");
				FriendsManager._instance.OpenXiaoquanInter(ZhandouMapManager._instance.restbtn.transform);
        		return;
        	}
		}

		if (node.type=="山地"||node.type=="江河"){
			ZhandouMapManager._instance.AddMsg("这里无法行走","w",1,1);
			return;
		}
			// A tile still sliding, fading or appearing, or a pending send, ignores the click, so
			// a new move can't start mid-animation.
			if (!ismove&&!isxiaoshi&&!isshow&&!SGGameManager._instance.isSending){
				ZhandouMapManager._instance.currentmpnp = this;
				
				isfight = true;
				
				//点击某个地图节点
				SGManager._instance.currentMap.RoundUp(1);//回合数加1

				//主角进行移动
				int dx = (int)(node.x-SGManager._instance.currentMap.zhujue.x);
				// Direction comes from the offset; e.g. node (3,2) with protagonist at (2,2) gives
				// dx 1 and calls Right. dx is checked before dy, and only unit steps shift the
				// view.
				int dy = (int)(node.y-SGManager._instance.currentMap.zhujue.y);
				SGManager._instance.currentMap.zhujue = new Vector2(node.x,node.y);
				
				//设置经过节点为探索过
				SGManager._instance.currentMap.GetCurrentNode().istansuo = true;
				
				ZhandouMapManager._instance.AddMsg("你的军队进入了"+node.name,"w",1,1);
				ZhandouMapManager._instance.UpdateShow();
				
				if (dx==-1){
					ZhandouMapManager._instance.Left();
				}else if(dx==1){
					ZhandouMapManager._instance.Right();
				}else if(dy==1){
					ZhandouMapManager._instance.Down();
				}else if(dy==-1){
					ZhandouMapManager._instance.Up();
				}
			}
	}

	public void Xiaoshi(){
		isxiaoshi = true;
	}

	public void ToRight(){
		target = transform.position+Vector3.right*0.35f;
		ismove = true;
	}

	public void ToLeft(){
		target = transform.position+Vector3.left*0.35f;
		ismove = true;
	}

	public void ToUp(){
		target = transform.position+Vector3.up*0.15f;
		ismove = true;
	}

	public void ToDown(){
		target = transform.position+Vector3.down*0.15f;
		ismove = true;
	}

	public void Chuxian(){
		GetComponent<UISprite>().alpha = 0f;
		isshow = true;
	}



}
