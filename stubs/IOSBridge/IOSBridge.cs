// Stand-in for the in-app billing bridge (the store's native purchase plug-in): a billing service
// that is not rebuilt. It completes the transactions it is told of and records them.
using System.Collections.Generic;

public static class IOSBridge
{
    public static readonly List<string> Completed = new List<string>();

    public static void CompleteTransactionByIdentifier(string transactionIdentifier) { Completed.Add(transactionIdentifier); }
}
