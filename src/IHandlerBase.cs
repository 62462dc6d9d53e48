/// <summary>
/// Every scene, overlay and popup handler. Scene calls DoDataExchange after loading the handler's
/// object and before its OnEnter call.
/// </summary>
public interface IHandlerBase
{
    void DoDataExchange();
}
