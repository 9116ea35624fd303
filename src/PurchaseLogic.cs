using Baseball.DAO.Results;

/// <summary>
/// Encapsulates logic for checking platform status (on Android, Google Play Services) for IAP transactions
/// </summary>
public class PurchaseLogic
{
    /// <summary>
    /// Returns the matching IAP item for the id given
    /// </summary>
    public static InAppPurchaseItem GetItemForId(string id)
    {
        // Returns null when no item matches the id.
        return Session.inAppPurchaseItems.Find((it) => { return it.id == id; });
    }

    /// <summary>
    /// Determines whether we are signed in to Google Play Services
    /// </summary>
    public static bool IsSignedIn { get { return !UnityEngine.Application.isEditor && Prime31.PlayGameServices.isSignedIn(); } }

    /// <summary>
    /// Determines whether or not we have unfinished transactions left over from a previously crashed
    /// session that need to be validated by the server.
    /// </summary>
    public static bool HasUnfinishedTransactions { get { return GoogleConfirmPurchasesCommand.hasUnfinishedTransactions; } }

    /// <summary>
    /// Determines if GooglePurchaseManager has a valid product list.
    /// </summary>
    public static bool IsProductListPresent
    {
        get
        {
            // Anything other than Success, including a load in progress, counts as absent and is
            // logged.
            if (GooglePurchaseManager.instance.productListState != GooglePurchaseManager.ProductListState.Success)
            {
                UnityEngine.Debug.Log("GooglePurchaseManager product list not present");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Determines if we need to call GooglePurchaseManager to populate the product list.
    /// </summary>
    public static bool DoWeNeedToGetPlatformProductList
    {
        // The list is fetched only when signed in, because the platform call needs a signed-in
        // user.
        get { return IsSignedIn && !IsProductListPresent; }
    }

    /// <summary>
    /// This is called at logout and removes the platform product list if present.
    /// </summary>
    public static void ResetProductListAtLogout()
    {
        GooglePurchaseManager.instance.ResetProductListAtLogout();
    }

    /// <summary>
    /// Return a formatted "not signed in" text.
    /// </summary>
    public static string NotSignedInText()
    {
        // The platform name is put into the not-signed-in template from the same string table.
        return string.Format(StringTable.GetExpandedString("platform.notSignedIn"), StringTable.GetExpandedString("platform.google"));
    }

    #region Internal Implementation

    private static ApplicationSession Session { get { return ApplicationSession.Instance; } }

    #endregion
}
