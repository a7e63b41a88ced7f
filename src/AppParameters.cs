public static class AppParameters
{
    // A build setting: Beta shows the mission index for balancing.
    public static ReleaseType CurrentReleaseType = ReleaseType.Release;
}
