namespace FenneNex.live
{
    /// <summary>
    /// Keeps the signed-in user's id and nickname for the class room.
    /// </summary>
    public static class RoomManagerService
    {
        public static string userId;
        public static string nickName;

        public static void setNickName(string userId, string nickName)
        {
            RoomManagerService.userId = userId;
            RoomManagerService.nickName = nickName;
        }
    }
}
