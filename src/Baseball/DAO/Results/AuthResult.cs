/*
 * Carries the uid string returned after authentication.
 */
namespace Baseball.DAO.Results
{
    public class AuthResult : BaseResult
    {   
        public string uid;
	}
}
