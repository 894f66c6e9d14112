/*
 * Wires every stage button to LevelControl.goLevel during Awake and shows the player's progress on
 * them. Each lv entry holds ten button children. Buttons whose index is below
 * AppGlobal.UM.maoxianLevel are tinted full white. The LevelControl selection marker is moved onto
 * the button at index maoxianLevel - 1, or hidden when that index is past the last button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class MaoXianControl : MonoBehaviour {

    public Transform[] lv;

    private LevelControl LC;
    [HideInInspector]
    public List<Button> maoxians = new List<Button>();

    void Awake()
    {
        LC = GetComponent<LevelControl>();

        for (int i = 0; i < lv.Length; i++)
        {
            for (int k = 0; k < 10; k++)
            {
                // Stage number is group*10 + child + 1, e.g. i=1, k=3 gives 14; the loop-local
                // copy gives each closure its own value.
                int level = i*10 + k+1;
               
                // Assumes each lv transform has at least ten children carrying a Button.
                var but = lv[i].GetChild(k).GetComponent<Button>();
                but.onClick.AddListener(() =>
                {
                    LC.goLevel(level);
                });
                maoxians.Add(but);
            }
        }
        //判断关卡是否可以攻打
        for (int i = 0; i < maoxians.Count; i++)
        {
            if (AppGlobal.UM.maoxianLevel > i) //根据key设置为已经通过
            {
                maoxians[i].image.color = new Color(1f, 1f, 1f, 1f);
            }

            // The first group's "gm" child is shown once maoxianLevel exceeds 10, whatever the
            // loop index.
            if (AppGlobal.UM.maoxianLevel > 10)
            {
                lv[0].FindChild("gm").gameObject.SetActive(true);
            }
        }
        //设置关卡 上面的选中
        if (AppGlobal.UM.maoxianLevel - 1 < maoxians.Count)
        {
            LC.selectEffGm.SetParent(maoxians[AppGlobal.UM.maoxianLevel - 1].transform, false);
            // Re-parenting with worldPositionStays false and a zero anchored position centres the
            // marker on the button.
            LC.selectEffGm.anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            LC.selectEffGm.gameObject.SetActive(false);
        }

    }
}
