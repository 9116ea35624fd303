/*
 * Pairs a display item with a nested item container.
 */
namespace Baseball.DAO.Results
{
    public class ItemSubContainerResult : BaseResult
    {
        public ItemResult displayItem;
        public ItemContainerResult container;
    }
}
