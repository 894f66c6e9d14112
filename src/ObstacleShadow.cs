/*
 * Flags whether the drag preview currently overlaps a stone, a leaf or the base; DragObstacleLeaf
 * reads the flag when the drag ends.
 */
using UnityEngine;

public class ObstacleShadow : MonoBehaviour {

	public bool isTouchObstacle;

	void OnTriggerStay2D(Collider2D co){
		if(co.tag == TankConstDefine.StoneTag ||co.tag == TankConstDefine.LeafTag ||co.name == "Base(Clone)")
		isTouchObstacle = true;
	}
	void OnTriggerExit2D(Collider2D co){
		if(co.tag == TankConstDefine.StoneTag||co.tag == TankConstDefine.LeafTag ||co.name == "Base(Clone)")
		isTouchObstacle = false;
	}
}
