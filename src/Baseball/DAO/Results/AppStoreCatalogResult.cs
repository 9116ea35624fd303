/*
 * Wraps the list of store items making up the app store catalog.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class AppStoreCatalogResult : BaseResult
    {
        public List<StoreItemResult> items;
	}
}
