/*
 * Shows a spinner that turns clockwise at 200 degrees per second. The close button is hidden for
 * the first second after opening and then shown. Tapping it closes the panel through the UI
 * manager.
 */
#pragma warning disable 0618 
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Redpack;

public class SpinningPanel : PanelBase
{
    #region 数据

    public Transform spinner;
    public Button closeButton;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.AddListener(OnCloseClicked);
        closeButton.gameObject.SetActive(false);
        // Hides the close button briefly so it can't be tapped the moment the panel appears.
        StartCoroutine(ShowCloseButtonLater());
    }
    IEnumerator ShowCloseButtonLater()
    {
        yield return new WaitForSeconds(1);
        closeButton.gameObject.SetActive(true);
    }

    void OnCloseClicked()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }
    public override void OnRelease()
    {
        base.OnRelease();
    }

    private void Update()
    {
        // Scaling by deltaTime keeps the speed independent of frame rate: at 50 fps each frame
        // turns 4 degrees.
        spinner.Rotate(new Vector3(0, 0, Time.deltaTime * -200));
    }

    #endregion
}
