using UnityEngine;

public class TG_EnemyBorn : MonoBehaviour {

	/// <summary>
	/// Serializable so that the spawn rounds can be edited in the Inspector.
	/// </summary>
	[System.Serializable]
	public class RoundInfo{
		[System.Serializable]
		public class SpawnInfo{
			//敌人的预制体
			public GameObject enemy;
			//每波 出生之后的间隔时间
			public  float oneWellendelayTime;
		}

		//至少存在一个敌人 才能出生
		public SpawnInfo Spawns;
		//每一轮出生
		public float eachWellenDelyTime;
		//每一轮的最大敌人的数量
		public int MaxEnemyNum;
	}
	//出生敌人的数组
	public RoundInfo[] SpawnRounds;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
