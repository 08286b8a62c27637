namespace Common.Library.Models
{
    /// <summary>
    /// The wsnl_version option value is 605780000 plus the enum value.
    /// </summary>
    public enum eVersion
    {
        v1 = 1,
        v2 = 2
    }
}
