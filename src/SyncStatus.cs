/// <summary>
/// How far a player got in the online start chain (GameInit): spawned and registered, then with
/// its customization received.
/// </summary>
public enum SyncStatus
{
    NONE,
    INITIATED,
    CUSTOMIZED
}
