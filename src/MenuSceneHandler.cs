/*
 * A scene handler with empty lifecycle methods; its only behavior is logging a message when start
 * is clicked.
 */
using UnityEngine;

public class MenuSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    #region - IHandlerBase impl -
    public void DoDataExchange()
    {
    }
    #endregion

    public void OnEnterScene(object param)
    {
    }

    public void OnLeaveScene()
    {
    }

    #region - Local Methods -
    public void OnClickStart()
    {
        Debug.Log("Start!!!");
    }
    #endregion
}
