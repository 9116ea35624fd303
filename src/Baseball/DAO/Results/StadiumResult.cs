/*
 * Describes a stadium by id, name, location, description and field definition URL.
 */
namespace Baseball.DAO.Results
{
    public class StadiumResult : BaseResult
    {
        public string id;
        public string description;
        public string location;
        public string name;
        public string fieldDefUrl;
    }
}
