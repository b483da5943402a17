// Stand-in for the Zenvirix CMS and in-app purchase bindings, written for this project: each message is
// only logged; the in-app one never reports a purchase back.
using UnityEngine;

public class ZenvirixCMSBinding
{
    public static void sendMessage(string message)
    {
        Debug.Log("[ZenvirixCMSBinding] sendMessage(" + message + ")");
    }
}

public class ZenvirixInAppBinding
{
    public static void sendMessage(string message)
    {
        Debug.Log("[ZenvirixInAppBinding] sendMessage(" + message + ")");
    }
}
