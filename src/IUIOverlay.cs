/// <summary>
/// An overlay handler, shown over a scene through Scene.ShowOverlay and removed through
/// Scene.CloseOverlay.
/// </summary>
public interface IUIOverlay
{
    void OnEnterUIOveray(object param);
    void OnLeaveUIOveray();
}
