/*
 * Keeps a running total as text ending in "|". Only the part before the first "|" is parsed, so
 * "12|" plus "3|" stores "15|".
 */
using UnityEngine;

//用来计算本次总共分数
public class ScoreManager {

	private string score = "0|";


	public string getScore()
	{
		return score.Split ("|"[0])[0];
	}
	public int addScore(string s)
	{
		int nowScore = int.Parse (score.Split ("|" [0]) [0]);
		int addScore = int.Parse (s.Split ("|" [0])[0]);
		int newScore = nowScore + addScore;
		score = newScore + "|";
		return newScore;
	}


}
