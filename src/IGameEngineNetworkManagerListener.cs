/// <summary>
/// Marks a listener of the engine's network manager; the events themselves come through
/// INetworkManagerListener.
/// </summary>
public interface IGameEngineNetworkManagerListener
{
}
