/// <summary>
/// Base of the managers MainManager creates: OnInit once at start-up, Update every frame,
/// OnDestroy when the game object goes away.
/// </summary>
public abstract class BaseManager
{
    protected MainManager gameRoot;

    public BaseManager(MainManager mgr)
    {
        gameRoot = mgr;
    }

    public virtual void OnInit()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnDestroy()
    {
    }
}
