/*
 * Holds the tag strings compared against GameObject tags, such as the player tag that Prop checks
 * on trigger. Each must match a tag defined in the project.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class TankConstDefine
{

	public static string StoneTag = "ObstacleStone";
	public static string LeafTag = "ObstacleLeaf";
	public static string ferrumTag = "Ferrum";
	public static string rectTag = "Rect";
	public static string playerTag = "Player";
	public static string enemyTag = "Enemy";
	public static string baseTag = "Base";

}
