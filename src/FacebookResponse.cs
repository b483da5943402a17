/*
 * Holds the name and id fields of a JSON reply, read and written with Unity's JsonUtility by
 * matching JSON keys to field names.
 */
using UnityEngine;
[System.Serializable]
public class FacebookResponse
{
    public string name;
    public string id;

    public FacebookResponse()
    {

    }

    public static FacebookResponse CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<FacebookResponse>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
