/// <summary>
/// A scene handler, entered and left through Scene.ChangeTo.
/// </summary>
public interface IGameScene
{
    void OnEnterScene(object param);
    void OnLeaveScene();
}
