/*
 * Switches the adventure screen between the overview of all maps and a single level panel. A level
 * opens only when the unlocked progress in AppGlobal.UM.maoxianLevel allows it, with one map
 * unlocked per ten stages. openLevel hides the previous level panel and the overview, and openMaps
 * reverses that.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 探险界面
/// </summary>
public class Adventure : MonoBehaviour {

    public GameObject maps;
    /// <summary>
    /// 当前打开的 地图
    /// </summary>
    [HideInInspector]
    public GameObject currentLevel;
    /// <summary>
    /// 地图列表
    /// </summary>
    public List<GameObject> levelList;


    private string[] MAPS = new string[] { "诺森德", "白杨谷", "达拉然", "边缘之地", "黑色城堡", "寒域", "沉海遗迹" };

    /// <summary>
    /// 打开相应等级的地图
    /// </summary>
    /// <param name="level"></param>
    public void openLevel(int level)
    {
        // Callers pass a 1-based level, which becomes a 0-based index into levelList.
        level--;
        // Integer division gives one map per ten stages, e.g. maoxianLevel 25 gives index 2, so
        // levels 1 to 3 open.
        int unlockedMapIndex = AppGlobal.UM.maoxianLevel / 10;
        if (unlockedMapIndex < level)
        {

            AppGlobal.UM.messageRect.showMessage("通关" + MAPS[level - 1] + "后开启");
            return;
        }

        if (currentLevel != null)
        {
            currentLevel.SetActive(false);
        }
        this.gameObject.SetActive(true);
        currentLevel = levelList[level];
        AppGlobal.UM.setActiveForAnim(currentLevel, true, 0, true);
        AppGlobal.UM.setActiveForAnim(maps, false, 0, true);
    }

    /// <summary>
    /// 打开 所有诺德森平原 界面
    /// </summary>
    public void openMaps()
    {
        maps.SetActive(true);
        if (currentLevel != null)
        {
            AppGlobal.UM.setActiveForAnim(currentLevel, false, 0, true);
        }
    }
}
