/*
 * Pairs an integer status code with a message; the constructor sets both, and their public setters
 * let either be changed afterwards.
 */
namespace IXLAVO
{
    public class APIError
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public APIError(int statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }
    }
}
