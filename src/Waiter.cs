/*
 * Drives a waiter sprite: setOrientation mirrors it by the sign of a direction, and ChangeState
 * selects one of four animator bools for ordering, order idle, serving dishes and serving idle.
 * The Animator is cached in Awake, so ChangeState depends on Awake having run.
 */
using UnityEngine;

public class Waiter : MonoBehaviour
{
    private Animator waiterAnimator;

    void Awake()
    {
        waiterAnimator = GetComponent<Animator>();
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
        // Any non-negative dir, including 0, turns right; dir -2 turns left.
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
        // A scale of -1 on x flips the sprite, so right-facing is the mirrored pose and
        // left-facing is the unscaled one.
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
    public void ChangeState(WaiterAnimState state)
    {
        // All four bools are reset before one is set, so the animator never sees two states true
        // at once; an unhandled state leaves all four false.
        waiterAnimator.SetBool(StringDecoder.biba("M3NPcmRlcg=="), false);
        waiterAnimator.SetBool(StringDecoder.biba("M3NPZGVySWRsZQ=="), false);
        waiterAnimator.SetBool(StringDecoder.biba("M3NTZXJ2ZURpc2hlcw=="), false);
        waiterAnimator.SetBool(StringDecoder.biba("M3NTZXJ2ZURpc2hlc0lkbGU="), false);
        // Each case sets the same parameter string that was cleared above for that state.
        switch (state)
        {
            case WaiterAnimState.Anim_Waiter_Order:
                waiterAnimator.SetBool(StringDecoder.biba("M3NPcmRlcg=="), true);
                break;
            case WaiterAnimState.Anim_Waiter_Order_Idle:
                waiterAnimator.SetBool(StringDecoder.biba("M3NPZGVySWRsZQ=="), true);
                break;
            case WaiterAnimState.Anim_Waiter_Serve_Dishes:
                waiterAnimator.SetBool(StringDecoder.biba("M3NTZXJ2ZURpc2hlcw=="), true);
                break;
            case WaiterAnimState.Anim_Waiter_Serve_Dishes_Idle:
                waiterAnimator.SetBool(StringDecoder.biba("M3NTZXJ2ZURpc2hlc0lkbGU="), true);
                break;
        }
    }
}
