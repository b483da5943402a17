/*
 * Checks that record types fill their members from the strings handed to them: comma-separated
 * club, manager and player records, /Date(ms+hhmm)/ JSON dates and the nested jerseys answer, plus
 * Player star ratings, positions and the SumClass helpers. Each fact builds its objects straight
 * from literal strings and compares members in order through object arrays. The manager type is
 * reached by reflection through Get. One fact swaps the current culture and restores it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using WCF;
using Xunit;

// Issue 7: the records the service and the old game code hand over, read from their strings.
public class RecordTests
{
    /// <summary>
    /// Fields are read by position; the 7, 9 and 5 just before the salary become the overall,
    /// attack and defense stars.
    /// </summary>
    const string PlayerRecord = "11,23,John Smith,USA,5,24,201,PG,95,10,40,50,60,70,80,30,20,10,3,7,9,5,1000$,Harbor Hawks,101,http://x/p.png";
    /// <summary>
    /// The second field is the average flag and the third the season; the asserts read games 30,
    /// points 12.5, free throws "80%" and index 14.5 from it.
    /// </summary>
    const string Stats = "11,True,2017,Hawks,League,30,900,12.5,80%,50%,30%,1.5,4.5,3.2,1.1,0.5,2.2,2.8,14.5";

    /// <summary>
    /// A property the object lacks makes GetProperty return null, so this throws and the fact
    /// fails.
    /// </summary>
    static object Get(object o, string property) => o.GetType().GetProperty(property).GetValue(o);

    [Fact]
    public void CommaSeparatedRecordsFillClubManagerPlayerAndStats()
    {
        var club = new Club("7,Harbor Hawks,hawk,1990,USA,us.png,First League,Boston,Dock Arena,1200,True,Champions,8000", "1|2", "a|b", "c|d");
        // Boxed values are compared with Equals, so 1200u and 8000u also pin FanClub and Capacity
        // to uint.
        Assert.Equal(new object[] { 7, "Harbor Hawks", "hawk", "Boston", "Dock Arena", 1200u, true, "Champions", 8000u },
            new object[] { club.ClubID, club.ClubName, club.ManagerNickname, club.City, club.ArenaName, club.FanClub, club.FriendlyAvaiable, club.History, club.Capacity });
        Assert.Empty(club.Players);

        // Mana1ger is found by name and built with Activator, so its members are only reachable
        // through Get.
        var managerType = typeof(Club).Assembly.GetType("Mana1ger");
        var manager = Activator.CreateInstance(managerType, "m1,Ana Bell,ana,ana@x.com,2015,today,online,USA,us.png,UTC,cm,kg,101,_en,true,http://x/a.png");
        Assert.Equal(new object[] { "m1", "Ana Bell", 101u, "_en", true, "http://x/a.png" },
            Array.ConvertAll(new[] { "ManagerID", "FullName", "TeamID", "ChooosenLanguage", "IsPro", "PictureUrl" }, p => Get(manager, p)));
        var person = new Person { FirstName = "", LastName = "", Nickname = "nick", UserUid = "u1", Country = new Country { Name = "Serbia" } };
        Assert.Equal("nick", Get(Activator.CreateInstance(managerType, person), "FullName"));

        // Two average records joined by '@' (2017, then 2018), and one record whose flag is False,
        // which becomes the single total.
        var player = new Play1er(PlayerRecord, Stats + "@" + Stats.Replace("2017", "2018"), Stats.Replace("True", "False"));
        // Each star value is expected to be half its field: 7, 9 and 5 give 3.5, 4.5 and 2.5.
        Assert.Equal(new object[] { 11u, 23u, "John Smith", "PG", 201u, "1000$", 101u, 3.5f, 4.5f, 2.5f },
            new object[] { player.PlayerID, player.PlayerNumber, player.PlayerName, player.Position, player.Height, player.Salary, player.ClubID,
                player.OverAllStars, player.AttackStars, player.DefenseStars });
        Assert.Equal(new[] { 2017u, 2018u }, Array.ConvertAll(player.AverageStats, st => st.season));
        var total = Assert.Single(player.TotalStats);
        Assert.False(total.average);
        Assert.True(player.AverageStats[0].average);
        Assert.Equal(new object[] { "Hawks", 30u, 12.5f, "80%", 14.5f }, new object[] { total.club, total.gamesPlayed, total.points, total.freeThrows, total.index });

        // Dot decimals on a device whose decimal separator is a comma.
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma for decimals; the dotted "7.5" and "12.5" must still read as 7.5 and
        // 12.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Only the overall field changes, from 7 to 7.5, so the overall stars become 3.75.
            string record = PlayerRecord.Replace(",7,9,5,", ",7.5,9,5,");
            var de = new Play1er(record, Stats, Stats);
            Assert.Equal(new[] { 3.75f, 3.75f, 12.5f }, new[] { new Play1er(record).OverAllStars, de.OverAllStars, de.TotalStats[0].points });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ServiceDatesAreReadWithAndWithoutTheirOffset()
    {
        // DateTime equality compares ticks only, so whatever Kind the parser sets does not matter
        // here.
        var epoch = new DateTime(1970, 1, 1);
        // 86400000 ms is one day, hence AddDays(1).
        var logon = LogonData.CreateFromJSON("{\"LastLoginDate\":\"/Date(1512933147040+0000)/\",\"RegistrationDate\":\"/Date(86400000+0000)/\"}");
        Assert.Equal(epoch.AddMilliseconds(1512933147040), logon.lastLoginDate);
        Assert.Equal(epoch.AddDays(1), logon.registrationDate);
        var person = JsonUtility.FromJson<Person>("{\"CreatedDate\":\"/Date(1512933147040+0200)/\"}");
        Assert.Equal(epoch.AddMilliseconds(1512933147040).AddHours(2), person.createdDate);

        // West of UTC, with minutes in the offset, with none, and a date not set yet.
        var at = epoch.AddMilliseconds(1512933147040);
        // Quotes one instant with a given offset, so every type below parses the same
        // milliseconds.
        Func<string, string> date = offset => "\"/Date(1512933147040" + offset + ")/\"";
        // For these types a -0500 offset is expected to leave the instant unchanged.
        Assert.Equal(at, JsonUtility.FromJson<Token>("{\"InsertDate\":" + date("-0500") + "}").insertDate);
        Assert.Equal(at, GetCalendarEventsResult.CreateFromJSON("{\"EventDate\":" + date("-0500") + "}").eventDate);
        var rookie = JsonUtility.FromJson<RookiePromotionNotification>("{\"NotificationDate\":" + date("-0500") + ",\"SeenDate\":null}");
        Assert.Equal(at, rookie.notificationDate);
        Assert.Equal(default(DateTime), rookie.seenDate);
        var claim = JsonUtility.FromJson<ClaimTokensNotification>("{\"NotificationDate\":" + date("-0130") + ",\"ClaimDate\":" + date("+0130") + "}");
        // This type applies the offset with its sign: -0130 is 90 minutes earlier, +0130 is 90
        // minutes later.
        Assert.Equal(new[] { at.AddMinutes(-90), at.AddMinutes(90) }, new[] { claim.notificationDate, claim.claimDate });
        Assert.Equal(at, JsonUtility.FromJson<GetGameNewsResult>("{\"GameNewsDate\":" + date("") + "}").gameNewsDate);
    }

    [Fact]
    public void TheJerseysAnswerFillsItsJerseysAndTheirVisuals()
    {
        // JsonData carries the text "{}" as a string and is expected back unchanged.
        var result = GetJerseysRootObject.CreateFromJSON("{\"GetJerseysResult\":{\"TeamId\":101,"
            + "\"OwnedJerseys\":[{\"Uid\":\"o1\",\"JerseyType\":1,\"IsDefault\":true,\"JerseyVisuals\":{\"FrontUrl\":\"http://x/f.png\",\"JsonData\":\"{}\"}}],"
            + "\"StoreJerseys\":[{\"Uid\":\"s1\",\"Price\":50,\"JerseyVisuals\":{\"ThumbnailUrl\":\"http://x/t.png\"}}]}}").GetJerseysResult;
        Assert.Equal(101, result.TeamId);
        var owned = Assert.Single(result.OwnedJerseys);
        Assert.Equal(new object[] { "o1", 1, true, "http://x/f.png", "{}" },
            new object[] { owned.Uid, owned.JerseyType, owned.IsDefault, owned.JerseyVisuals.FrontUrl, owned.JerseyVisuals.JsonData });
        var store = Assert.Single(result.StoreJerseys);
        Assert.Equal(new object[] { "s1", 50, "http://x/t.png" }, new object[] { store.Uid, store.Price, store.JerseyVisuals.ThumbnailUrl });
    }

    [Fact]
    public void PlayersStarRatingsAndPositionNames()
    {
        Func<float, float, float, float[]> stars = (d, o, all) =>
        {
            var p = new Player { DefenseOverall = d, OffenseOverall = o, Overall = all };
            return new[] { p.DefensiveStars, p.OffensiveStars, p.OverallStars };
        };
        // 39 and 38.9, and 3.5 and 3.4, straddle star steps: five stars against four and a half,
        // half a star against none.
        Assert.Equal(new[] { 5f, 5f, 5f }, stars(39, 39, 50));
        Assert.Equal(new[] { 4.5f, 3.5f, 2.5f }, stars(38.9f, 24, 26));
        Assert.Equal(new[] { 0.5f, 1f, 0.5f }, stars(3.5f, 6.5f, 10));
        Assert.Equal(new[] { 0f, 0f, 0f }, stars(3.4f, 0, 9.9f));
        Assert.Equal("PG/SF", new Player { PrimaryPosition = 1, SecondaryPosition = 3 }.Position);
        Assert.Equal("C", new Player { PrimaryPosition = 5 }.Position);
        Assert.Equal("", new Player().Position);
    }

    [Fact]
    public void SumClassAddsUpAndReplacesKeys()
    {
        Assert.Equal(0f, SumClass.Sum(new float[0]));
        Assert.Equal(3.5f, SumClass.Sum(new[] { 1.5f, 2f }));
        var d = new Dictionary<string, float> { { "a", 1 } };
        // SmartAdd overwrites an existing key (a becomes 2, not 3) and adds a missing one.
        d.SmartAdd("a", 2);
        d.SmartAdd("b", 3);
        Assert.Equal(new Dictionary<string, float> { { "a", 2 }, { "b", 3 } }, d);
    }
}
