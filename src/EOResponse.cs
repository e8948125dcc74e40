namespace FenneNex
{
    /// <summary>
    /// Plain carrier for one HTTP reply. Nothing here validates Status.
    /// </summary>
    public class EOResponse
    {
        /// <summary>
        /// http code as int
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// message body
        /// </summary>
        public string Content { get; set; }
    }
}
