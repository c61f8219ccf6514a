// Stand-in for the Android billing plug-in: Connect finishes setup successfully, product details
// are the products in Inventory, and every purchase answers unpaid (a failed result). Only a
// subclass, which the tests alone hold, can answer otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
    public string SKU;
    public string LocalizedPrice;
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public int Response;
    public string Message;
    public GooglePurchaseTemplate Purchase;
    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        Response = response;
        Message = message;
        Purchase = purchase;
    }
    public bool IsSuccess => Response == 0;
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager
{
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    static AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager();

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public static AndroidInAppPurchaseManager Instance => instance;
    public static AndroidInAppPurchaseManager Client => instance;
    public AndroidInventory Inventory = new AndroidInventory();
    public readonly List<string> Consumed = new List<string>();

    /// <summary>Makes this manager the one the game talks to.</summary>
    protected void Install() => instance = this;

    public void Connect() => ActionBillingSetupFinished?.Invoke(new BillingResult(0, "Setup successful."));
    public void RetrieveProducDetails() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, "Products retrieved."));
    public void Purchase(string SKU) => ActionProductPurchased?.Invoke(Answer(SKU));
    public void Consume(string SKU) => Consumed.Add(SKU);

    /// <summary>The answer to a purchase: unpaid.</summary>
    protected virtual BillingResult Answer(string SKU) =>
        new BillingResult(BILLING_RESPONSE_RESULT_USER_CANCELED, "Purchase of " + SKU + " was not paid.");
}

public static class AndroidMessage
{
    public static void Create(string title, string message) => Debug.Log(title + ": " + message);
}
