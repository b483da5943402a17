/*
 * Keeps a single DataManager alive across scene loads and destroys later copies. SetData stores
 * the logon data, then a coroutine waits one frame, builds a Mana1ger from its Person and sets
 * dataReady, which callers poll.
 */
using System.Collections;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager Instance;

    public bool dataReady;

    WCF.LogonData logonData;
    Mana1ger manager;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        transform.name = "DataManager";
    }

    public void SetData(WCF.LogonData data)
    {
        logonData = data;
        StartCoroutine(BuildManager());
    }

    IEnumerator BuildManager()
    {
        yield return null;

        manager = new Mana1ger(logonData.Person);
        dataReady = true;
    }
}
