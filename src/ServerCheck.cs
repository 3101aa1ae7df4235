/// <summary>
/// What the game's version server answered: whether the check is done (UPDATED), whether an update
/// is required (NEEDUPDATE), the newest build and the minimum version (SERVERBUILDVER, MANVER) and
/// the server's Unix time (TS). That server is not reachable here, so nothing fills them and they
/// keep their defaults: not updated.
/// </summary>
public static class ServerCheck
{
    public static bool UPDATED;
    public static bool NEEDUPDATE;
    public static float SERVERBUILDVER;
    public static float MANVER;
    public static double TS;
}
