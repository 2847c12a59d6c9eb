// Stand-in for the maker's CalroVex.PublicInterfaces assembly, which no registry serves:
// only the members that TA_XmlRpcLib uses (NotifyRecord.NotifcationLevelFromString).
namespace CalroVex.PublicInterfaces.Utils.Enums
{
    /// <summary>
    /// Levels that the detailed notification types collapse into, lowest first.
    /// </summary>
    public enum NotificationLevel
    {
        User,
        Debug,
        Information,
        Warning,
        Error
    }
}
