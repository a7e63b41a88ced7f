/// <summary>
/// Two build kinds, Release and Beta, and no other values.
/// </summary>
public enum ReleaseType
{
    Release,
    Beta
}
