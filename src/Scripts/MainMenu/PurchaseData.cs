/*
 * Unpacks a store receipt in JSON. The Payload is kept whole as the iOS receipt, and on Android it
 * is parsed a second time to get the purchase json and the signature.
 */
using System;
using UnityEngine;

//Store receipt of a purchased product: {"Store","TransactionID","Payload"}; on Android the Payload holds "json" and "signature"
public class PurchaseData
{
    public string inAppPurchaseAndroidData;
    public string inAppDataAndroidSignature;
    public string receiptIos;

    public PurchaseData(string receipt)
    {
        StoreReceipt storeReceipt = JsonUtility.FromJson<StoreReceipt>(receipt);
        receiptIos = storeReceipt.Payload;

        // On any other platform the two Android fields stay null, while receiptIos holds the
        // payload on every platform.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidPayload payload = JsonUtility.FromJson<AndroidPayload>(storeReceipt.Payload);
            inAppPurchaseAndroidData = payload.json;
            inAppDataAndroidSignature = payload.signature;
        }
    }

    [Serializable]
    private class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    [Serializable]
    private class AndroidPayload
    {
        public string json;
        public string signature;
    }
}
