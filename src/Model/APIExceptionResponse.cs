/*
 * Holds an error reply from the service: HTTP status, message, any payload and an application
 * error code.
 */
namespace BralaRa.Model
{
    public class APIExceptionResponse
    {
        public int httpStatusCode { get; set; }
        public string message { get; set; }
        public object data { get; set; }
        public int appErrorCode { get; set; }
    }
}
