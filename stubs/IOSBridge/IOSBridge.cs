// Stand-in for the in-app billing bridge (the store's native purchase plug-in): a billing service
// that is not rebuilt. It completes the transactions it is told of and records them. A purchase
// asked for (BuyProduct) is answered as the plug-in answers, through the receiver's own callbacks
// by message (UnitySendMessage): getIAPStatus("正在交易"), then failCB("交易失败") - the purchase
// is not paid. Only a test's own call sets Paid; then the answer is successCB(receipt) instead.
using System.Collections.Generic;
using UnityEngine;

public static class IOSBridge
{
    public static readonly List<string> Completed = new List<string>();

    /// <summary>The products asked for, in order.</summary>
    public static readonly List<string> Requested = new List<string>();

    /// <summary>Whether a purchase is paid: false unless a test sets it.</summary>
    public static bool Paid;

    public static void CompleteTransactionByIdentifier(string transactionIdentifier) { Completed.Add(transactionIdentifier); }

    /// <summary>Asks the store for the product; the answer goes to the receiver's callbacks.</summary>
    public static void BuyProduct(string productId, GameObject receiver)
    {
        Requested.Add(productId);
        receiver.SendMessage("getIAPStatus", "正在交易");
        if (Paid)
            receiver.SendMessage("successCB", "receipt-" + productId + "-" + Requested.Count);
        else
            receiver.SendMessage("failCB", "交易失败");
    }
}
