namespace LorlaLia.Dto.Response
{
    /// <summary>
    /// Result of a call to the web API: IsSuccess tells whether it worked, Message holds the
    /// server's text and Result the returned object.
    /// </summary>
    public class Response<T>
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public T Result { get; set; }
    }
}
