namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// A user as sent to and from the service: the password going out, the token coming back.
    /// </summary>
    public class UserExport
    {
        public string Token { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
