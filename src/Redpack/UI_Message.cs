using UnityEngine.UI;

namespace Redpack
{
    /// <summary>
    /// Toast shown by RedPackUiManager.ShowMessage. It shows the text and, like every
    /// AutoClosePanel, hides itself after two seconds, which frees it for the next message.
    /// </summary>
    public class UI_Message : AutoClosePanel
    {
        public Text msgText;

        public override void OnLoadData(params object[] args)
        {
            base.OnLoadData(args);
            msgText.text = args[0] as string;
        }
    }
}
