/*
 * Keeps the player's token balance and shows it on every label in tokenText. Start reads the
 * starting balance from DataFetcher's login result, or hides the token buttons in guest mode.
 * AddReward and TakeOfTokens set the real balance at once, then count the displayed number toward
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TokenManager : MonoBehaviour
{
    public static TokenManager instance;

    public GameObject[] tokenButtons;
    public TextMeshProUGUI[] tokenText;

    private int tokens;
    public int Tokens => tokens;

    /// <summary>
    /// The first instance wins; later copies destroy themselves.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Start()
    {
        if (DataFetcher.GuestMode)
        {
            ToggleTokenButtons(false);
        }
        else
        {
            ToggleTokenButtons(true);
            if (DataFetcher.fbLogin)
            {
                tokens = DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.TokenBalance;
            }
            else
            {
                tokens = DataFetcher.rez.AuthenticateResult.LogonData.TokenBalance;
            }
            SetTokenText(tokens);
        }
    }

    public void ToggleTokenButtons(bool t)
    {
        foreach (GameObject o in tokenButtons)
        {
            o.SetActive(t);
        }
    }

    public void SetTokenText(int tokenAmount)
    {
        string addition = " +";
        string tokenString = tokenAmount + " <sprite=0>" + addition;
        foreach (var textMeshPro in tokenText)
        {
            textMeshPro.SetText(tokenString);
        }
    }

    public void AddReward(int newTokens)
    {
        int oldTokens = tokens;
        tokens = newTokens;
        StartCoroutine(AddingTokenAnimation(oldTokens));
    }

    /// <summary>
    /// Steps the display by 10 every two frames and clamps at the target; for example, going from
    /// 95 to 120 shows 105, 115, 120.
    /// </summary>
    IEnumerator AddingTokenAnimation(int oldTokenAmount)
    {
        while (tokens > oldTokenAmount)
        {
            yield return null;
            oldTokenAmount += 10;
            if(oldTokenAmount > tokens)
            {
                oldTokenAmount = tokens;
            }
            SetTokenText(oldTokenAmount);
            yield return null;
        }
    }

    public void TakeOfTokens(int amount)
    {
        tokens -= amount;
        // The previous balance is the animation's start; for example, 50 minus 25 shows 40, 30,
        // 25.
        StartCoroutine(RemovingTokens(tokens + amount));   
    }

    IEnumerator RemovingTokens(int oldTokenAmount)
    {
        while (tokens < oldTokenAmount)
        {
            yield return null;
            oldTokenAmount -= 10;
            if (oldTokenAmount < tokens)
            {
                oldTokenAmount = tokens;
            }
            SetTokenText(oldTokenAmount);
            yield return null;
        }
    }

    public void WatchVideo()
    {
        ZenvirixCMS.Instance.StartCMSAction("Reward");
    }
}
