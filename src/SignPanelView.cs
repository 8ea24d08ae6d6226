/// <summary>
/// Panel closed by its single close button (closeButton -> Close); base of the banner-ad panel.
/// </summary>
public class SignPanelView : ClosablePanel
{
}
