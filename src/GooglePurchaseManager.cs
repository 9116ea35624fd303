/*
 * Runs in-app purchasing through the GoogleIAB binding and tracks each purchase as a
 * GoogleTransaction in transactionList. Init creates the single instance and subscribes handlers
 * to GoogleIABManager events; InitIAB then starts billing, and the supported or not-supported
 * callback sets initialized and canMakePayments. A transaction normally goes PurchasePending,
 * AwaitingConfirmation, ConfirmationComplete (set by outside code through ConfirmTransaction),
 * CompletionPending while the product is consumed, then CompletionSuccessful; otherwise it ends in
 * PurchaseFailed or PurchaseCanceled. Every change is pushed through OnTransactionUpdate, and
 * several are also reported to EventLogic. In the editor, product lists are synthesized and
 * console commands set static flags that decide how purchases resolve.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Prime31;

public class GooglePurchaseManager
{
    /// <summary>
    /// Either billing callback sets this to true, so it only means the support check has answered,
    /// not that billing works; canMakePayments carries that.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// True only after OnBillingSupported; it is false until then and after OnBillingNotSupported.
    /// </summary>
    private bool canMakePayments;

    // Access

    public List<GoogleTransaction> transactionList = new List<GoogleTransaction>();
    /// <summary>
    /// Invoked after every state change with the changed transaction. It starts as an empty lambda,
    /// so callers never need a null check. This class never calls ConfirmTransaction or
    /// CompleteTransaction itself, so code listening here is what moves a transaction past
    /// AwaitingConfirmation and ConfirmationComplete.
    /// </summary>
    public System.Action<GoogleTransaction> OnTransactionUpdate = t => {};

    /// <summary>
    /// Set once by Init and never reset here, so a second Init does nothing.
    /// </summary>
    public static GooglePurchaseManager instance
    {
        get;
        private set;
    }

    /// <summary>
    /// googlePurchase is filled once the platform reports the order and is null while the
    /// transaction is still PurchasePending. purchaseStatus holds the verification result passed to
    /// ConfirmTransaction.
    /// </summary>
    public class GoogleTransaction : Transaction 
    {
        public GooglePurchase googlePurchase;
        public GooglePurchaseStatus purchaseStatus;
    }
    
    // ---------------------------------------------------------
    // Initialization
    // ---------------------------------------------------------
    
    public static void Init() 
    {
        // The null check keeps InitAux from running twice. A second run would subscribe every
        // handler again, and each platform event would then be handled twice.
        if (instance == null) 
        {
            instance = new GooglePurchaseManager();
            instance.InitAux();
        }
    }
    
    /// <summary>
    /// Only subscribes handlers and starts no billing. Nothing here unsubscribes them, so they stay
    /// attached to the static events.
    /// </summary>
    public void InitAux()
    {
        // SET UP EDITOR-ONLY CALLBACKS
        CommandHook.OnCommand += OnCommandHook;        
        
        // SET UP DEVICE CALLBACKS
        GoogleIABManager.queryInventorySucceededEvent += OnProductListReceived;        
        GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPlatformProductPurchaseAwaitingConfirmation;
        GoogleIABManager.purchaseFailedEvent += OnPlatformPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += OnPlatformPurchaseSuccessful;
        GoogleIABManager.consumePurchaseFailedEvent += OnPlatformConsumeFailed;  
        GoogleIABManager.billingSupportedEvent += OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
    }
    
    /// <summary>
    /// Needs the instance from Init. The supported or not-supported answer arrives later through
    /// the handlers that InitAux attached, and only then does IsInitialized become true on a
    /// device.
    /// </summary>
    public void InitIAB()
    {       
        // For Android, Initialize Google Play's In App Billing via a key.
        GoogleIAB.init(EnvironmentConfig.instance.googleIABKey.key);
    }
    
    // ---------------------------------------------------------
    // REQUEST PRODUCT LIST
    // ---------------------------------------------------------
    
    public ProductListState productListState
    {
        // On a device the state moves from Initial to Pending, then to Success or Failed in the
        // callbacks; in the editor it jumps straight to Success.
        get;
        private set;
    }
    
    /// <summary>
    /// Null before the first successful query and after a failed one. LogPurchase looks up SKU
    /// prices here.
    /// </summary>
    public List<GoogleSkuInfo> productList
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Cleared to null on success and set to the platform message on failure.
    /// </summary>
    public string productListError
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Only the state goes back to Initial; productList and productListError keep their last
    /// values.
    /// </summary>
    public void ResetProductListAtLogout()
    {
        productListState = ProductListState.Initial;
    }
    
    /// <summary>
    /// In the editor this returns true without waiting for any billing callback.
    /// </summary>
    public bool IsInitialized()
    {
        // Note: initialized is being set in OnBillingSupported and OnBillingNotSupported
        return this.initialized || UnityEngine.Application.isEditor;
    }

    public bool CanMakePayments()
    {
        return this.canMakePayments;
    }
    
    public string NoCreditsString()
    {
        return StringTable.GetExpandedString( "NoCreditsiPhone" );
    }
    
    public enum ProductListState
    {
        Initial,
        Pending,
        Success,
        Failed,
    }    
    
    /// <summary>
    /// In the editor the answer comes back synchronously: OnProductListReceived is called with no
    /// purchases and fake SKUs, so the state never passes through Pending. On a device the query is
    /// sent first and the state is set to Pending afterwards; the result arrives later through the
    /// query events.
    /// </summary>
    public void RequestProductList(string[] productArray)
    {
        if( Application.isEditor )
        {
            OnProductListReceived( new List<GooglePurchase>(), CreateEditorProductList( productArray ) );
        }
        else
        {
            Log("QUERY IAB  " + productArray.Length);
            GoogleIAB.queryInventory( productArray );
            productListState = ProductListState.Pending;
        }
    }
    
    /// <summary>
    /// Stores the SKUs, rebuilds ApplicationSession's purchase item list from them, then matches
    /// each purchase the platform reports against transactionList.
    /// </summary>
    private void OnProductListReceived(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Log("RECEIVED PURCHASES " + purchases.Count + " SKUS " + skus.Count);
        
        this.productList = skus;
        this.productListState = ProductListState.Success;

        ApplicationSession.Instance.inAppPurchaseItems = CreateInAppPurchaseItemList(skus);
        
        foreach (GooglePurchase p in purchases)
        {
            // A purchase whose product already has a PurchasePending transaction is skipped. Only
            // purchases with no pending transaction for that product are handled below.
            GoogleTransaction t = FindPendingTransaction(p.productId, p.developerPayload);
            Log("GOOGLE TRANSACTION " + t + " + " + p.productId);
            if (t == null)
            {
                Log("t IS NULL ");
                // The order id matches only transactions whose googlePurchase was already set
                // earlier in this session.
                t = FindTransactionByTransactionId( p.orderId );
                if (t == null)
                {
                    // This transaction was created in a previous session and wasn't
                    // fully verified or completed.
                    t = new GoogleTransaction();
                    // Example: an order left unconsumed by an earlier run has no transaction in
                    // this session's list, so a new one is created straight into
                    // AwaitingConfirmation for the listener to confirm and consume.
                    t.productId = p.productId;
                    t.googlePurchase = p;
                    t.state = Transaction.State.AwaitingConfirmation;
                    transactionList.Add(t);                
                }
                // Runs for both found and new transactions. A found transaction keeps its current
                // state but is still logged and announced again.
                EventLogic.LogPurchaseAwaitingConfirmation(t);
                OnTransactionUpdate(t);
            }                     
        }

        productListError = null;
    }

    /// <summary>
    /// Dropping the previous list means that later LogPurchase calls log an error instead of
    /// reading old prices.
    /// </summary>
    private void OnProductListRequestFailed(string error)
    {
        Log("LIST FAILED " + error);
        productList = null;
        productListState = ProductListState.Failed;
        productListError = error;
    }

    private List<InAppPurchaseItem> CreateInAppPurchaseItemList(List<GoogleSkuInfo> productList)
    {
        List<InAppPurchaseItem> newItemList = new List<InAppPurchaseItem>();

        Log( "PRODUCT LIST " + productList.Count );
        foreach( GoogleSkuInfo p in productList )
        {
            newItemList.Add( CreateInAppPurchaseItem( p ) );
        }

        return newItemList;
    }

    /// <summary>
    /// price_amount_micros counts millionths of the currency unit, so 990000 becomes 0.99. Its
    /// ToString is passed as the numeric price, alongside the store's formatted price string and
    /// currency code.
    /// </summary>
    private InAppPurchaseItem CreateInAppPurchaseItem(GoogleSkuInfo product)
    {
        return new InAppPurchaseItem(product.productId, product.description, (product.priceAmountMicros / 1e6).ToString(), product.price, product.priceCurrencyCode);
    }

    // ---------------------------------------------------------
    // PURCHASING
    // ---------------------------------------------------------
    
    public GoogleTransaction PurchaseProduct(string productId, string developerPayload)
    {
        // The transaction is recorded and announced before the platform call, so listeners see
        // PurchasePending first. The failure callbacks later find it again by that state.
        GoogleTransaction t = new GoogleTransaction();
        t.productId = productId;
        t.state = Transaction.State.PurchasePending;
        transactionList.Add(t);
        
        LogTransactionEvent( EventLogic.EventName.PurchaseStarted, t );
            
        OnTransactionUpdate(t);

        // In the editor no platform call is made and the transaction stays PurchasePending;
        // UpdateEditorTransactionResult can set its outcome there.
        if( !Application.isEditor )
        {
            GoogleIAB.purchaseProduct(productId, developerPayload);
        }
        
        return t;
    }

    /// <summary>
    /// The failure event carries no product or order id, so the failure is pinned on the first
    /// PurchasePending transaction in list order.
    /// </summary>
    private void OnPlatformPurchaseFailed( string error, int error_num )
    {
        GoogleTransaction t = FindPendingTransaction();
        
        if( t != null )
        {
            t.state = Transaction.State.PurchaseFailed;
            t.error = error;

            LogErrorEvent( EventLogic.EventName.PurchaseFailed, error, t );
            OnTransactionUpdate(t);
        }
        else
        {
            LogErrorEvent( EventLogic.EventName.PurchaseFailed, error );

            // Purchasing error, but no corresponding transaction
        }
    }
    
    /// <summary>
    /// Matches the same way as OnPlatformPurchaseFailed but marks the transaction PurchaseCanceled.
    /// </summary>
    private void OnPlatformPurchaseCancelled( string error )
    {
        GoogleTransaction t = FindPendingTransaction();
        
        if( t != null )
        {
            t.state = Transaction.State.PurchaseCanceled;
            t.error = error;

            LogErrorEvent( EventLogic.EventName.PurchaseCanceled, error, t );
            OnTransactionUpdate(t);
        }
        else
        {
            LogErrorEvent( EventLogic.EventName.PurchaseCanceled, error );

            // Purchasing cancel, but no corresponding transaction
        }
    }
    
    
    // ---------------------------------------------------------
    // TRANSACTION PROCESSING (CONFIRMATION)
    // ---------------------------------------------------------
    
    // Convert from JSON and signature responses to Google Play purchase object
    private GooglePurchase GetGooglePurchase(string json, string signature)
    {
        // Parses the purchase JSON with the Prime31 extension and adds the raw JSON and signature
        // under originalJson and signature, so the GooglePurchase built from the dictionary
        // carries both.
        Dictionary<string, object> dict = json.dictionaryFromJson();
        dict["originalJson"] = json;
        dict["signature"] = signature;
        var purchase = new GooglePurchase( dict );
        return purchase;
    }

    /// <summary>
    /// Looks up the transaction by order id first, then by pending state and product id, and
    /// creates a new one if neither matches. In all three cases the transaction gets the purchase
    /// object and moves to AwaitingConfirmation.
    /// </summary>
    private void OnPlatformProductPurchaseAwaitingConfirmation( string product_json, string signature )
    {
        Log("AWAITING CONFIRMATION " + product_json + " + " + signature        );
        
        GooglePurchase purchase = GetGooglePurchase( product_json, signature );

        Log("GOOGLE TRANSACTION ORDER ID" + purchase.orderId );
        Log("GOOGLE TRANSACTION PRODUCT ID" + purchase.productId );
        Log("GOOGLE TRANSACTION ORIGNAL JSON" + purchase.originalJson );
        Log("GOOGLE TRANSACTION PURCHASE TIME" + purchase.purchaseTime );
        Log("GOOGLE TRANSACTION PURCHASE TOKEN" + purchase.purchaseToken );
        
        // The order id is checked first so that a purchase already attached to a transaction is
        // not matched to a different pending transaction for the same product.
        GoogleTransaction transaction = FindTransactionByTransactionId( purchase.orderId );
        Log("PLATFORM PURCHASE CONFIRMATION " + transaction );
        if (transaction == null)
        {
            transaction = FindPendingTransaction(purchase.productId, purchase.developerPayload);
            if (transaction == null)
            {
                // This mostly happens when loading a purchase from the
                // last run of the app.
                transaction = new GoogleTransaction();
                transaction.productId = purchase.productId;
                transactionList.Add(transaction);
            }
        }
        transaction.googlePurchase = purchase;
        transaction.state = Transaction.State.AwaitingConfirmation;    
        OnTransactionUpdate(transaction);
    }

    /// <summary>
    /// Called by outside code after verification. The status stored here later decides
    /// IsConfirmationFinal and IsPurchaseSuccessful.
    /// </summary>
    public void ConfirmTransaction( GoogleTransaction t, GooglePurchaseStatus status )
    {
        Log("CONFIRM TRANSACTION " + t.productId + " + " + status );
        t.state = Transaction.State.ConfirmationComplete;
        t.purchaseStatus = status;
        OnTransactionUpdate(t);
    }
    
    // ---------------------------------------------------------
    // COMPLETE
    // ---------------------------------------------------------
    
    public bool IsConfirmationFinal( GoogleTransaction t )
    {
        // See http://developer.android.com/google/play/billing/billing_testing.html
        switch ( t.purchaseStatus )
        {
        // Final statuses are Success, Cancelled, AlreadyConsumed, AlreadyAwarded, InvalidPayload
        // and OutdatedReceipt. InvalidProduct, UnexpectedError and any other value return false. A
        // status can be final without being successful; InvalidPayload is an example.
        case GooglePurchaseStatus.Success:
            return true;
        case GooglePurchaseStatus.Cancelled:
            return true;
        case GooglePurchaseStatus.AlreadyConsumed:
            return true;
        case GooglePurchaseStatus.AlreadyAwarded:
            return true;
        case GooglePurchaseStatus.InvalidProduct:
            return false;
        case GooglePurchaseStatus.InvalidPayload:
            return true;
        case GooglePurchaseStatus.OutdatedReceipt:
            return true;
        case GooglePurchaseStatus.UnexpectedError:
            return false;
        default:
            return false;
        }       
    }
    
    /// <summary>
    /// Only Success, AlreadyConsumed and AlreadyAwarded count as successful; every other status
    /// returns false.
    /// </summary>
    public bool IsPurchaseSuccessful( GoogleTransaction t )
    {
        // See http://developer.android.com/google/play/billing/billing_testing.html
        switch ( t.purchaseStatus )
        {
        case GooglePurchaseStatus.Success:
            return true;
        case GooglePurchaseStatus.AlreadyConsumed:
            return true;
        case GooglePurchaseStatus.AlreadyAwarded:
            return true;
        default:
            return false;
        }
    }
    
    /// <summary>
    /// Requires t.googlePurchase to be set, which is only true once the platform has reported the
    /// order. The state is announced before the consume call, and the outcome returns through
    /// OnPlatformPurchaseSuccessful or OnPlatformConsumeFailed.
    /// </summary>
    public void CompleteTransaction( GoogleTransaction t )
    {
        Log("COMPLETE TRANSACTION " + t.productId );
        t.state = Transaction.State.CompletionPending;    
        OnTransactionUpdate(t);
        GoogleIAB.consumeProduct(t.googlePurchase.productId);
        
    }

    /// <summary>
    /// Finds the transaction by order id. Its confirmed status decides between a success event with
    /// revenue tracking and a verify-failure event, but in either case the transaction ends
    /// CompletionSuccessful.
    /// </summary>
    private void OnPlatformPurchaseSuccessful( GooglePurchase transaction )
    {
        Log("GOOGLE PURCHASE DATA ---->>>>> " + transaction.ToString());

        GoogleTransaction t = FindTransactionByTransactionId(transaction.orderId);

        if (t != null)
        {
            Log("GOOGLE PURCHASE ---->>>>> Transaction NOT NULL " + t.state);

            if( IsPurchaseSuccessful( t ) )
            {
                Log("GOOGLE PURCHASE ---->>>>> Purchase Successful");
                LogPurchase( transaction );                                                     
            }
            else
            {
                // Google never verified/confirmed the transaction
                Log("GOOGLE PURCHASE ---->>>>> Purchase NOT successful");
                LogTransactionEvent( EventLogic.EventName.PurchaseVerifyFailure, transaction );
            }
                
            t.state = Transaction.State.CompletionSuccessful;
            OnTransactionUpdate( t );
        }
        else
        {
            // The consume succeeded for an order with no transaction in the list, so only an event
            // is logged.
            LogTransactionEvent( EventLogic.EventName.PurchaseSuccessUnknownTransaction, transaction );

            // Purchase consumed successfully, but not corresponding transaction
        }       
    }

    /// <summary>
    /// Any missing piece skips the revenue tracking and logs an error: no product list, no SKU for
    /// the id, or a price that does not parse. The success event has already been sent by then.
    /// </summary>
    private void LogPurchase( GooglePurchase transaction )
    {
        LogTransactionEvent( EventLogic.EventName.PurchaseSuccess, transaction );

        if ( productList == null )
        {
            Debug.LogError( "Attempted to log purchase without product list." );
            return;
        }

        GoogleSkuInfo skuInfo = productList.Find( p => p.productId == transaction.productId );
        if ( skuInfo == null )
        {
            Debug.LogError( "Could not find GoogleSkuInfo for id: " + transaction.productId );
            return;
        }

        double price = 0;
        // double.TryParse reads the price string with the current culture's number format.
        if ( !double.TryParse( skuInfo.price, out price ) )
        {
            Debug.LogError( "Could not parse product price as double: " + skuInfo.price );
            return;
        }

        AdjustLogic.TrackPurchase( skuInfo.productId, price, skuInfo.priceCurrencyCode );
    }

    private void OnBillingSupported()
    {
        Debug.Log("Billing is supported on this device.");
        canMakePayments = true;
        initialized = true;
    }
    
    /// <summary>
    /// Still sets initialized, so IsInitialized reports that the check is done while
    /// CanMakePayments stays false.
    /// </summary>
    private void OnBillingNotSupported (string error)
    {
        Debug.Log ("Billing not supported on this device: " + error);
        canMakePayments = false;
        initialized = true;
    }

    /// <summary>
    /// The consume failure carries no order id, so it is applied to the first CompletionPending
    /// transaction that has a purchase attached.
    /// </summary>
    private void OnPlatformConsumeFailed( string error )
    {
        GoogleTransaction t = FindTransactionByState( Transaction.State.CompletionPending );
        
        if ( t != null )
        {
            LogErrorEvent( EventLogic.EventName.ConsumeFailed, error, t );
           
            // Setting CompletionSuccessful even on failure makes the transaction inactive, so
            // RemoveInactiveTransactions drops it.
            t.state = Transaction.State.CompletionSuccessful;
            OnTransactionUpdate(t);
        }
        else
        {
            LogErrorEvent( EventLogic.EventName.ConsumeFailed, error );

            // Consume failed, but no corresponding transaction
        }
    }

    
    // ---------------------------------------------------------
    // SUPPORT
    // ---------------------------------------------------------
    
    private GoogleTransaction FindPendingTransaction()
    {
        // Returns the first PurchasePending transaction in list order, whatever its product.
        return transactionList.Find( t => t.state == Transaction.State.PurchasePending );
    }   
    
    /// <summary>
    /// Returns the first PurchasePending transaction in list order whose productId equals the given
    /// one.
    /// </summary>
    private GoogleTransaction FindPendingTransaction( string productId, string payload )
    {
        return transactionList.Find( t => t.state == Transaction.State.PurchasePending && t.productId == productId );
    }
    
    /// <summary>
    /// Transactions without a googlePurchase, such as those still PurchasePending, never match.
    /// </summary>
    private GoogleTransaction FindTransactionByTransactionId( string transactionId )
    {
        Log("FIND TRANSACTION BY ID " + transactionId);
        Log("TRANSACTION LIST " + transactionList.Count);
        return transactionList.Find( t => t.googlePurchase != null && t.googlePurchase.orderId == transactionId );
    }        
    
    /// <summary>
    /// This also skips transactions without a googlePurchase.
    /// </summary>
    private GoogleTransaction FindTransactionByState( Transaction.State state )
    {
        return transactionList.Find( t => t.googlePurchase != null && t.state == state );
    }
    
    public void RemoveTransaction( GoogleTransaction t )
    {
        transactionList.Remove( t );
    }
    
    /// <summary>
    /// Keeps only the states that IsTransactionActive calls active, so None, failed, cancelled and
    /// completed transactions are removed.
    /// </summary>
    public void RemoveInactiveTransactions()
    {      
        transactionList.RemoveAll(t => !IsTransactionActive(t));
    }
    
    // ---------------------------------------------------------
    // EDITOR SUPPORT
    // ---------------------------------------------------------
    
    public enum EditorPurchaseResponse
    {
        PURCHASE_CANCELLED,
        PURCHASE_FAILED,
        PURCHASE_SUCCEEDED
    }
    
    /// <summary>
    /// These are static, so one setting serves every instance. By default confirmation is on and
    /// editor purchases fail.
    /// </summary>
    static bool confirmPurchases = true;
    static EditorPurchaseResponse editorPurchaseResponse = EditorPurchaseResponse.PURCHASE_FAILED;
    
    static readonly string usage = "purchase [editor|resolve] ...";
    static readonly string editorUsage = "purchase editor [fail|cancel|succeed]";
    static readonly string resolveUsage = "purcahse confirm [on|off]";
    
    /// <summary>
    /// A success jumps straight to CompletionSuccessful and skips confirmation and consumption.
    /// Failure and cancel also set an error message.
    /// </summary>
    public void UpdateEditorTransactionResult(Transaction transaction)
    {
        switch (editorPurchaseResponse)
        {
        case EditorPurchaseResponse.PURCHASE_SUCCEEDED: transaction.state = Transaction.State.CompletionSuccessful; break;
        case EditorPurchaseResponse.PURCHASE_FAILED:    transaction.state = Transaction.State.PurchaseFailed;    transaction.error = "Purchases in the Unity Editor are set to fail";      break;
        case EditorPurchaseResponse.PURCHASE_CANCELLED: transaction.state = Transaction.State.PurchaseCanceled;  transaction.error = "Purchases in the Unity Editor are set to be cancelled"; break;
        }
    }
    
    /// <summary>
    /// Returns the flag set by the "purchase confirm on|off" command; it is true until changed.
    /// </summary>
    public bool ShouldConfirmTransactions()
    {
        return confirmPurchases;
    }
    
    /// <summary>
    /// A transaction is active from PurchasePending through CompletionPending, meaning started but
    /// not finished. Any state not listed returns false.
    /// </summary>
    private bool IsTransactionActive (Transaction t)
    {
        switch (t.state)
        {
        case Transaction.State.PurchasePending: return true;
        case Transaction.State.AwaitingConfirmation: return true;
        case Transaction.State.ConfirmationPending: return true;
        case Transaction.State.ConfirmationComplete: return true;
        case Transaction.State.CompletionPending: return true;
        case Transaction.State.None: return false;
        case Transaction.State.PurchaseFailed: return false;
        case Transaction.State.PurchaseCanceled: return false;
        case Transaction.State.CompletionSuccessful: return false;
        default: return false;
        }
    }
    
    // ---------------------------------------------------------
    // EVENT LOGGING
    // ---------------------------------------------------------
    
    private void LogTransactionEvent( EventLogic.EventName eventName, GoogleTransaction t )
    {
        // The order id, state, payload and purchase time are added only once the platform has
        // reported the order.
        Dictionary<string, string> additionalParams = new Dictionary<string, string>();
        
        additionalParams["product"] = t.productId;

        if ( t.googlePurchase != null )
        {
            additionalParams["id"] = t.googlePurchase.orderId;
            additionalParams["state"] = t.googlePurchase.purchaseState.ToString();
            additionalParams["payload"] = t.googlePurchase.developerPayload;
            additionalParams["purchase_time"] = t.googlePurchase.purchaseTime.ToString();
        }

        EventLogic.LogEvent( 
                    eventName, 
                    st1:"Credits",
                    st2:"InAppPurchases",
                    st3:"PurchaseProcessEvents",
                    value:null, data:additionalParams );
    }

    /// <summary>
    /// Builds the same keys as the overload above, but directly from a GooglePurchase, so every
    /// field is present.
    /// </summary>
    private void LogTransactionEvent( EventLogic.EventName eventName, GooglePurchase transaction )
    {
        Dictionary<string, string> additionalParams = new Dictionary<string, string>();
        additionalParams["product"] = transaction.productId;
        additionalParams["payload"] = transaction.developerPayload;
        additionalParams["id"] = transaction.orderId;
        additionalParams["state"] = transaction.purchaseState.ToString();
        additionalParams["purchase_time"] = transaction.purchaseTime.ToString();

        EventLogic.LogEvent( 
                    eventName,
                    st1:"Credits",
                    st2:"InAppPurchases",
                    st3:"PurchaseProcessEvents",
                    value:null, data:additionalParams);
    }

    /// <summary>
    /// t is optional; without it the event carries only the message.
    /// </summary>
    private void LogErrorEvent( EventLogic.EventName eventName, string message, GoogleTransaction t = null )
    {
        Dictionary<string, string> additionalParams = new Dictionary<string, string>();
        additionalParams["message"] = message;

        if ( t != null )
        {
            additionalParams["product"] = t.productId;

            if ( t.googlePurchase != null )
            {
                additionalParams["id"] = t.googlePurchase.orderId;
                additionalParams["state"] = t.googlePurchase.ToString();
                additionalParams["payload"] = t.googlePurchase.developerPayload;
                additionalParams["purchase_time"] = t.googlePurchase.purchaseTime.ToString();
            }
        }

        EventLogic.LogEvent( 
                    eventName, 
                    st1:"Credits",
                    st2:"InAppPurchases",
                    st3:"PurchaseProcessEvents",
                    value:null, data:additionalParams);
    }
    
    // ---------------------------------------------------------
    // PRODUCT INFORMATION FOR GOOGLE PLAY
    // ---------------------------------------------------------
    
    private List<GoogleSkuInfo> CreateEditorProductList(string[] productArray)
    {
        // Creates one fake SKU per requested id, in the same order.
        List<GoogleSkuInfo> list = new List<GoogleSkuInfo>();
        foreach (string prod in productArray)
        {
            list.Add(CreateEditorProduct(prod));
        }
        return list;
    }

    // This is in the editor so that we can pretend like we got real information
    // from Google Play.
    private GoogleSkuInfo CreateEditorProduct(string productId)
    {
        // Built as a dictionary for GoogleSkuInfo's dictionary constructor. With 1 micro,
        // CreateInAppPurchaseItem receives 1 / 1e6 = 0.000001 as the numeric price while the
        // formatted price stays "1.00".
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("title", "Title : " + productId);
        dict.Add("type", "Editor: " + productId);
        dict.Add("price", "1.00");
        dict.Add("productId", productId);
        dict.Add("description", "Description :" + productId);
        dict.Add("price_currency_code", "USD");
        dict.Add("price_amount_micros", (long) 1); // Doesn't take decimal values
        return new GoogleSkuInfo(dict);
    }
    
    // ---------------------------------------------------------
    // COMMAND HANDLING
    // ---------------------------------------------------------
    
    private static void OnCommandHook(string[] tokens)
    {
        // purchase [editor|confirm] ...

        if (tokens.Length == 0 || tokens[0].ToLower() != "purchase")
            return;
        
        // Only the first word is matched ignoring case. "purchase" on its own prints the usage.
        if (tokens.Length == 1)
        {
            Debug.Log(usage);
            return;
        }

        // The subcommand is compared case-sensitively, so "purchase Editor" prints the usage.
        if (tokens[1] == "editor")
        {
            HandleEditorCommands(tokens);
        }
        else if (tokens[1] == "confirm")
        {
            HandleResolveCommands(tokens);
        }
        else 
        {
            Debug.Log(usage);
        }
    }


    private static void HandleEditorCommands(string[] tokens)
    {
        // purchase editor [fail|cancel|succeed] ...
        if (tokens.Length != 3)
            Debug.Log(editorUsage);
        // A wrong token count prints the usage, but only fewer than three tokens stop here. Tokens
        // after the third are ignored and the setting is still applied.
        if (tokens.Length < 3)
            return;

        // Example: "purchase editor succeed" sets PURCHASE_SUCCEEDED, which
        // UpdateEditorTransactionResult turns into CompletionSuccessful.
        switch (tokens[2])
        {
        case "fail":
            editorPurchaseResponse = EditorPurchaseResponse.PURCHASE_FAILED;
            Debug.Log("Editor purchases will be treated as failures.");
            break;
        case "cancel":
            editorPurchaseResponse = EditorPurchaseResponse.PURCHASE_CANCELLED;
            Debug.Log("Editor purchases will be treated as cancelled.");
            break;
        case "succeed":
            editorPurchaseResponse = EditorPurchaseResponse.PURCHASE_SUCCEEDED;
            Debug.Log("Edit purchases will be treated as successes.");
            break;
        default:
            Debug.Log(editorUsage);
            break;
        }
    }
    
    private static void HandleResolveCommands(string[] tokens)
    {
        // purchase confirm [on/off]
        if (tokens.Length != 3)
            Debug.Log(resolveUsage);
        // Same count handling as HandleEditorCommands: extra tokens still apply the third one.
        if (tokens.Length < 3)
            return;

        // Example: "purchase confirm off" makes ShouldConfirmTransactions return false.
        switch (tokens[2])
        {
        case "on":
            confirmPurchases = true;
            Debug.Log("Item purchases will be verified automatically.");
            break;
        case "off":
            confirmPurchases = false;
            Debug.Log("Item purchases will not be verified automatically.");
            break;
        default:
            Debug.Log(resolveUsage);
            break;
        }
    }
       
    private void Log(string message)
    {
    }
}
