using MelmeTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheLoginSceneStartsAndAGuestReachesTheMainPhase()
    {
        using (var s = new Session())
        {
            Assert.Equal("login", SceneManager.GetActiveScene().name);
            foreach (var name in new[] { "LanguageManager", "DataFetcher", "DataManager" })
            {
                Assert.NotNull(GameObject.Find(name));
            }
            Assert.NotNull(EncryptedPlayerPrefs.instance);

            s.Cmd("Login ContinueAsGuest");
            s.Until(() => SceneManager.GetActiveScene().name == "designer", "the designer scene");
            Assert.True(DataFetcher.GuestMode);
            s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
            s.NoErrors();
        }
    }

    [Fact]
    public void TheRememberedEmailIsInItsFieldAtTheNextStart()
    {
        using (var s = new Session())
        {
            PlayerPrefs.SetString("email", "alice@example.com");
            s.Restart();
            Assert.Equal("alice@example.com", Session.Get<InputField>("Email").text);
        }
    }
}
