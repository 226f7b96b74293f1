/*
 * Test script: spawns five blocks in a row and destroys one per Left Arrow press, oldest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestCollectiona : MonoBehaviour {
	Queue<Block> queues = new Queue<Block>();
	void Start () {
		for(int i = 0; i < 5; i++) {
			GameObject g = Instantiate(GameDefine.instance.blockPrefap, new Vector3(i,0,0),Quaternion.identity);
			Block b = g.GetComponent<Block>();
			b.x = i;
			b.colorId = 1;
			queues.Enqueue(b);
		}
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.LeftArrow) && queues.Count > 0) {
			Block b = queues.Dequeue();
			Destroy(b.gameObject);
		}
	}
}
