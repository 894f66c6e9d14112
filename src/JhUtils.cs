/*
 * Loads item, skill and monster sprites through AssetManager by building asset names from ids, and
 * checks nicknames against a word list resource.
 */
using UnityEngine;


//战斗使用的工具类
public class JhUtils
{
    //根据物品id返回物品icon，物品图片命名方式为：物品怪物ID+wupinicon.比如智慧药水是1wupinicon
    public static Sprite getWuPiIcon(string wpId)
    {
        // An unknown item id returns null. A known one maps to a monster id, and the asset name is
        // "wupinicon" followed by that id.
        if (!UserInfoJH.AllWuPinIconIds.ContainsKey(wpId))
        {
            return null;
        }
        string guaiId = UserInfoJH.AllWuPinIconIds[wpId];
        return AssetManager.instance.LoadAssetImg("wupinicon" + guaiId,guaiId);
    }
    //根据技能id获得技能icon
    public static Sprite getSkillIcon(string id)
    {
        return AssetManager.instance.LoadAssetImg("skillicon" + id, id);
    }

    //根据怪物id返回icon
    public static Sprite getMonseterIcon(string id)
    {
        return AssetManager.instance.LoadAssetImg("monsterhead" + id, id);
    }
    //根据怪物id返回模型
    public static Sprite getMonseterModel(string id)
    {
        return AssetManager.instance.LoadAssetImg("monstermodel"+id, id);
    }

   //昵称限制检测返回null表示通过检查
    public static string checkZString(string str)
    {
        TextAsset dirt = Resources.Load<TextAsset>("dirty_words");
        // The list is loaded again on every call and split on newlines, and blank lines are
        // skipped. Entries are matched untrimmed as plain substrings, and the first match is named
        // in the returned message.
        string[] arrStr = dirt.text.Split('\n');
        for (int i = 0; i < arrStr.Length; i++)
        {
            if (arrStr[i].Trim().Length < 1)
            {
                continue;
            }
            if (str.IndexOf(arrStr[i]) != -1)
            {
                return "操作失败,含有违禁字:" + arrStr[i];
            }
        }
        return null;
    }
}
