using System.Collections.Generic;
using Redpack;
using UnityEngine;

/// <summary>
/// The stack of BasePanels. Each UIPanelType has one view, "UIPrefab/" + the type's name, created
/// under the scene's Canvas on its first push and kept for later pushes.
/// </summary>
public class UIManager : BaseManager
{
    private Transform canvasTransform;
    private Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();
    private Stack<BasePanel> panelStack = new Stack<BasePanel>();

    public UIManager(MainManager mgr) : base(mgr)
    {
    }

    public override void OnInit()
    {
        canvasTransform = gameRoot.transform.Find("Canvas");
    }

    public override void OnDestroy()
    {
        panelStack.Clear();
        panelDict.Clear();
    }

    /// <summary>
    /// Pauses the current top, pushes the panel and enters it with args. The panel is returned
    /// after OnEnter, so callers can go on to set it up.
    /// </summary>
    public BasePanel PushPanel(UIPanelType panelType, params object[] args)
    {
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnPause();
        }
        BasePanel panel = GetPanel(panelType);
        panel.transform.SetAsLastSibling();
        panelStack.Push(panel);
        panel.OnEnter(args);
        return panel;
    }

    /// <summary>
    /// Exits the top panel and resumes the one below it. An empty stack is left as it is.
    /// </summary>
    public void PopPanel()
    {
        if (panelStack.Count <= 0)
        {
            return;
        }
        BasePanel top = panelStack.Pop();
        top.OnExit();
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnResume();
        }
    }

    /// <summary>
    /// A short message that is not stacked; it is shown by the red packet layer's toast.
    /// </summary>
    public void PushToast(UIPanelType panelType, string msg)
    {
        RedPackUiManager.GetInstance().ShowMessage(msg);
    }

    private BasePanel GetPanel(UIPanelType panelType)
    {
        BasePanel panel;
        if (!panelDict.TryGetValue(panelType, out panel))
        {
            GameObject prefab = Resources.Load<GameObject>("UIPrefab/" + panelType.ToString());
            GameObject go = GameObject.Instantiate(prefab, canvasTransform);
            go.name = panelType.ToString();
            panel = go.GetComponent<BasePanel>();
            panelDict.Add(panelType, panel);
        }
        return panel;
    }
}
