namespace FenneNex.live
{
    /// <summary>
    /// The class room's live service: keeps the room teacher's user id.
    /// </summary>
    public class LiveService
    {
        public string teacherUserId;

        public void setTeacherUserId(string teacherUserId)
        {
            this.teacherUserId = teacherUserId;
        }
    }
}
