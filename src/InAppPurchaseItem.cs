/*
 * Holds one store product's id, description, display price and currency code for the purchase
 * screens.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class InAppPurchaseItem
{
    public string id;
    public string description;
    public string formattedPrice;
    public string currencyCode;
    public string price;
    
    public InAppPurchaseItem(string productId, string description, string formattedPrice,string price, string currencyCode)
    {
        this.id = productId;        
        this.description = description;
        this.formattedPrice = formattedPrice;
        // Keeps only digits, commas, "$" and ".", so "€1,99 EUR" becomes "1,99".
        this.price = Regex.Replace(price,"[^0-9,\\$\\.]","");
        this.currencyCode = currencyCode;
    }
    
    public String CurrencyAndPrice()
    {
        String fp = string.Empty;
        fp = this.formattedPrice;
        // For example, currency code "USD" with a formatted price of "$0.99" gives "USD $0.99".
        return string.Format("{0} {1}",this.currencyCode,fp);
    }
}
