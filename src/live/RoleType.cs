namespace FenneNex.live
{
    /// <summary>
    /// The user's role in a class room: small class, large class, one-to-one or group.
    /// </summary>
    public enum RoleType
    {
        smallStudent,
        smallAssistant,
        smallTeacher,
        largeStudent,
        largeAssistant,
        largeTeacher,
        otoTeacher,
        groupTeacher
    }
}
