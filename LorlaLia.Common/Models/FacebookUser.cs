namespace LorlaLia.Common.Models
{
    /// <summary>
    /// The JSON of Facebook's Graph "me" call with the fields the login asks for.
    /// </summary>
    public class FacebookUser
    {
        public string Id { get; set; }

        public string First_Name { get; set; }

        public string Last_Name { get; set; }

        public string Email { get; set; }

        public FacebookPicture Picture { get; set; }
    }

    public class FacebookPicture
    {
        public FacebookPictureData Data { get; set; }
    }

    public class FacebookPictureData
    {
        public string Url { get; set; }
    }
}
