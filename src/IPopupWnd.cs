/// <summary>
/// A popup handler, entered through Scene.ShowPopup and left through Scene.ClosePopup.
/// </summary>
public interface IPopupWnd
{
    void OnEnterPopup(object param);
    void OnLeavePopup();
}
