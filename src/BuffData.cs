/*
 * Counts down a buff and keeps a tween sequence paused while a bingdong buff lasts.
 */
using UnityEngine;
using DG.Tweening;

public class BuffData : MonoBehaviour
{
    public string buffName = "无";
    public int bfCcount=0;
    public Sequence sq;
    public int pkPostion = -1;
    void Start()
    {
      
    }
    public void init()
    {
        if (buffName == "bingdong")
        {
            sq.Pause();
  
        }
    }
    /// <summary>
    /// Each call spends one; starting from 2, the second call resumes the sequence, destroys the
    /// buff and returns true.
    /// </summary>
    public bool checkBuff()
    {
        bfCcount--;
        if (bfCcount<1)
        {
            if (sq!=null&&!sq.IsPlaying())
            {
                sq.Play();
            }
            Destroy(gameObject);
            return true;
        }
        return false;
    }
}
