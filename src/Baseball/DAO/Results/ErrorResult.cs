/*
 * Describes an error with a numeric code, a message and a type string.
 */
namespace Baseball.DAO.Results
{
    public class ErrorResult : BaseResult
    {
        public int code;
        public string message;

        public string type;
    }
}
