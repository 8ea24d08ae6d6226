/*
 * Drives a singer sprite: setOrientation mirrors it by the sign of a direction, and ChangeState
 * turns one of two animator bools on. Awake caches the Animator, so ChangeState must not be called
 * before Awake.
 */
using UnityEngine;

public class Singer : MonoBehaviour
{
    private Animator singerAnimator;

    void Awake()
    {
        // 动画组件
        singerAnimator = GetComponent<Animator>();

    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    // 设置当前东西
    public void setOrientation(float dir)
    {
        // Zero counts as right: dir -0.5 calls turnLeft (x scale 1), while dir 0 calls turnRight
        // (x scale -1).
        if(dir < 0)
        {
            turnLeft();
        }
        else
        {
            turnRight();
        }
    }
    // 右朝向
    public void turnRight()
    {
        // A negative x scale mirrors the sprite horizontally, so right-facing is the mirrored
        // pose.
        transform.localScale = new Vector2(-1f, 1f);
    }
    // 左朝向
    public void turnLeft()
    {
        transform.localScale = new Vector2(1f, 1f);
    }
    // 显示食物
    public void showFood()
    {
      
    }
    // 隐藏食物
    public void hideFood()
    {
        
    }

    // 设置动画
    public void ChangeState(SingerAnimState state)
    {
        // Both bools are cleared first so that at most one is true; a state not handled by the
        // switch leaves both false.
        singerAnimator.SetBool(StringDecoder.biaw("LnNJZGxl"), false);
        singerAnimator.SetBool(StringDecoder.biaw("LnNQbGF5"), false);
        switch (state)
        {
            case SingerAnimState.Anim_Singer_Idle:
                singerAnimator.SetBool(StringDecoder.biaw("LnNJZGxl"), true);
                break;
            case SingerAnimState.Anim_Singer_Play:
                singerAnimator.SetBool(StringDecoder.biaw("LnNQbGF5"), true);
                break;
        }
    }
}
