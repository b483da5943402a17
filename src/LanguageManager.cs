/*
 * Holds every user-facing UI text as a static string field with an English default, and overwrites
 * them from a per-language XML resource. Awake keeps one persistent manager, reads the saved
 * language suffix from PlayerPrefs and calls RefreshTexts. RefreshTexts walks the class's static
 * string fields by reflection and assigns them, in order, the values of the XML root's child
 * elements. For the "_ar" suffix a second pass runs each text through ArabicFixer.
 * ReturnFlagSprite maps a language suffix to one of the inspector-assigned flag sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;
using System.Xml.Linq;
using System.Linq;

class LanguageManager : MonoBehaviour
{

    /// <summary>
    /// Suffix of the active language, appended to the resource path in RefreshTexts and compared
    /// with "_ar" there; Awake replaces it with the value saved under "choosenLanguage" when that
    /// key exists. It is skipped by name when the fields are filled from XML.
    /// </summary>
    public static string chosenLanguage = "_en";

    /// <summary>
    /// Language suffixes run together in one string. Like chosenLanguage, it is excluded by name
    /// from the XML refresh, so it keeps this value for every language.
    /// </summary>
    public static string arialLanguages = "_srb_rus_zh_jp_gre_ar_pol_tur";

    public static string ageText = "Age";

    public static string heightText = "Height";

    public static string positionText = "Position";

    public static string defenseText = "Defense";

    public static string attackText = "Attack";

    public static string overallText = "Overall";

    public static string countryText = "Country";

    public static string weightText = "Weight";

    public static string salaryText = "Salary";

    public static string fatigueText = "Fatigue";

    public static string skillText = "Skill";

    public static string formText = "Form";

    public static string shootingText = "Shooting";

    public static string speedText = "Speed";

    public static string dribblingText = "Dribbling";

    public static string experienceText = "Experience";

    public static string postMovesText = "Post Moves";

    public static string strengthText = "Strength";

    public static string playerNameText = "Player Name";

    public static string playerAbvText = "Player Name";

    public static string expAbvText = "EXP";

    public static string postMovesAbvText = "PM";

    public static string strengthAbvText = "STR";

    public static string dribblingAbvText = "DRB";

    public static string speedAbvText = "SPD";

    public static string shootingAbvText = "SHO";

    public static string defenseAbvText = "DEF";

    public static string ageAbvText = "AGE";

    public static string formAbvText = "FRO";

    public static string heightAbvText = "HEI";

    public static string fatigueAbvText = "FAT";

    public static string weightAbvText = "WEI";

    public static string positionAbvText = "POS";

    public static string clubText = "CLUB";

    public static string customizePlayerText = "CUSTIOMIZE PLAYER";

    public static string sellPlayerText = "SELL PLAYER";

    public static string firePlayerText = "FIRE PLAYER";

    public static string playerStatsText = "PLAYER STATISTICS";

    public static string transferHistoryText = " TRANSFER HISTORY";

    public static string financesText = "FINANCES";

    public static string matchesText = "MATCHES";

    public static string transfersText = "TRANSFERS";

    public static string teamText = "TEAM";

    public static string homeText = "HOME";

    public static string playerText = "PLAYER";

    public static string settingsText = "SETTINGS";

    public static string arenaText = "ARENA";

    public static string leagueText = "LEAGUE";

    public static string sponsorsText = "SPONSORS";

    public static string overviewText = "OVERVIEW";

    public static string tVRightsText = "TV Rights";

    public static string friendliesText = "FRIENDLIES";

    public static string listText = "LIST";

    public static string currentBidsText = "CURRENT BIDS";

    public static string marketText = "MARKET";

    public static string tacticsText = "TACTICS";

    public static string trainingText = "TRAINING";

    public static string playersText = "PLAYERS";

    public static string infoText = "INFO";

    public static string historyText = "HISTORY";

    public static string statsText = "STATS";

    public static string mondayAbsText = "MON";

    public static string tuesdayAbsText = "TUE";

    public static string wednesdayAbsText = "WED";

    public static string thursdayAbsText = "THU";

    public static string fridayAbsText = "FRI";

    public static string saturdayAbsText = "SAT";

    public static string sundayAbsText = "SUN";

    public static string profileText = "PROFILE";

    public static string mainMenuText = "MAIN MENU";

    public static string previousText = "PREVIOUS";

    public static string viewStyleText = "View Style";

    public static string careerAverageText = "Career Average";

    public static string careerTotalText = "Career Totals";

    public static string seasonAbvText = "S";

    public static string competitionText = "COMPETITION";

    public static string gamesAbvText = "G";

    public static string minutesAbvText = "MIN";

    public static string pointsAbvText = "PTS";

    public static string freeThrowsAbvText = "FT%";

    public static string twoPointsAbvText = "2P%";

    public static string threePointsText = "3P%";

    public static string offensiveReboundsAbvText = "OR";

    public static string defensiveReboundsAbvText = "DR";

    public static string assistsAbvText = "AS";

    public static string stealsAbvText = "STL";

    public static string blockedShotsAbvText = "BS";

    public static string turnoversAbvText = "TO";

    public static string foulsAbvText = "FLS";

    public static string indexAbvText = "INX";

    public static string foundedText = "Founded";

    public static string cityText = "City";

    public static string fanClubText = "Fan Club";

    public static string calendarText = "Calendar";

    public static string allreadyScheduledText = "you have a friendly game incoming"; // when someone sends a friendly to the user that hes allready has match scheduled

    public static string notAvaiableFriendlyText = "User has a friendly game incoming"; //When user sends a fiendlt to someone and he allready has match scheduled

    public static string managersNameText = "Managers Name";

    public static string placeText = "Place";

    public static string dateText = "Season";

    public static string managerText = "Manager";

    public static string capacityText = "Capacity";

    public static string buildSeatsText = "Build Seats";

    public static string buildText = "Build";

    public static string destroySeatsText = "Destroy Seats";

    public static string destroyText = "Destroy";

    public static string recordVisitText = "Record Visit";

    public static string againstText = "Against";

    public static string typeText = "Type";

    public static string visitText = "Visit";

    /// <summary>
    /// Internal fields are still static strings, so the reflection in RefreshTexts fills them too,
    /// alongside the public ones; access level makes no difference to the mapping.
    /// </summary>
    internal static string typeOfTrainingText = "Type Of Training";

    internal static string groupAText = "Group A";

    internal static string groupBText = "Group B";

    internal static string step1Text = "Step 1";

    internal static string step2Text = "Step 2";

    internal static string step3Text = "Step 3";

    internal static string step4Text = "Step 4";

    internal static string nextText = "Next";

    internal static string restinTeamText = " team : #";

    internal static string softText = "Soft";

    internal static string normalText = "Normal";

    internal static string aggressiveText = "Aggresive";

    internal static string rearlyText = "Rearly";

    internal static string sometimesText = "Sometimes";

    internal static string frequentlyText = "Frequently";

    internal static string offtenText = "Often";

    internal static string passText = "Pass";

    internal static string shootText = "Shoot";

    internal static string insideText = "InSide";

    internal static string outsideText = "Outside";

    internal static string saveText = "Save";

    internal static string saveTacticsText = "Save Tectics";

    internal static string choseSaveText = "Choose a slot to save in";

    internal static string defaultText = " DefaultTactics";

    internal static string setAsDefaultText = "Set as Default";

    internal static string okText = "OK";

    internal static string cancelText = "Cancel";

    internal static string defaultFriendlyText = "Friendly Tactics";

    internal static string setAsDefaultFriendlyText = "Set As Friendly";

    public static string toText = "to";

    public static string priceText = "price";

    public static string searchPlayers = "Search Players";

    internal static string homeAbvText = "H";
    internal static string awayAbvText = "A";
    internal static string wonAbvText = "W";
    internal static string loseAbvText = "L";

    internal static string weekUpdate = "Week Update";
    internal static string seasonUpdate = "Season Update";

    internal static string errorTitle = "Something Went Wrong!";
    internal static string errorDataNotAvaiable = "Data Unavailable! Please try again in a few minutes. If the problem persists, please contact our Support team!";
    internal static string problemWithConnection = "There seems to be a problem with you network connection";

    internal static string loginFailedText = "Login Failed";
    internal static string notProText = "You need to be \"PRO\" user to log in.";






    #region sprites
    /// <summary>
    /// Flag sprites are instance fields, so the static-only reflection in Awake never touches them;
    /// ReturnFlagSprite picks among them.
    /// </summary>
    public Sprite rsSprite;
    public Sprite enSprite;
    public Sprite deSprite;
    public Sprite frSprite;
    public Sprite esSprite;
    public Sprite ruSprite;
    public Sprite laSprite;
    public Sprite slSprite;
    public Sprite itSprite;
    public Sprite greSprite;
    public Sprite polSprite;
    public Sprite zhSprite;
    #endregion

    /// <summary>
    /// Backing store for Instance, set either by the setter in Awake or lazily by the getter's
    /// scene search.
    /// </summary>
    private static LanguageManager instance = null;

    /// <summary>
    /// Static fields of this class, cached in Awake. If RefreshTexts runs before Awake, its
    /// failures are caught, so it only logs warnings and leaves the texts unchanged.
    /// </summary>
    private System.Reflection.FieldInfo[] fields;

    /// <summary>
    /// Returns the stored manager; when none is stored, it searches the scene with FindObjectOfType
    /// and caches whatever it finds, which can still be null.
    /// </summary>
    public static LanguageManager Instance
    {

        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LanguageManager>();
            }
            return instance;

        }
        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Because the getter searches the scene, Instance is rarely null here and usually resolves to
    /// this object or an earlier persistent one. A copy that is not the stored instance destroys
    /// its GameObject and returns before loading texts, so only one manager survives scene loads.
    /// </summary>
    void Awake()
    {

        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Public and non-public static fields, including chosenLanguage, arialLanguages and
        // instance; RefreshTexts filters them down to the text fields.
        fields = GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

        transform.name = "LanguageManager";

        DontDestroyOnLoad(gameObject);

        // A saved choice overrides the "_en" default before the first load; for example, a stored
        // "_de" makes RefreshTexts load "xmls/inGameText/Language_de".
        if (PlayerPrefs.HasKey("choosenLanguage"))
        {

            chosenLanguage = PlayerPrefs.GetString("choosenLanguage");

        }
        RefreshTexts();
    }
    /// <summary>
    /// Call again after changing chosenLanguage to reload every text field from the matching XML.
    /// </summary>
    public void RefreshTexts()
    {


        try
        {

            // A missing resource leaves tex null, so ToString throws and the catch logs a warning.
            // Every field then keeps its current text, which on the first load is the English
            // default.
            TextAsset tex = (TextAsset)Resources.Load("xmls/inGameText/Language" + chosenLanguage);
            XElement root = XElement.Parse(tex.ToString());
            IEnumerable<XElement> childs = root.Elements();

            // pom counts the XML children used so far; it advances only for fields that are
            // actually filled.
            int pom = 0;

            for (int i = 0; i < fields.Length; i++)
            {
                // The mapping is positional: the n-th qualifying string field gets the n-th child
                // element, whatever the element is named. Adding, removing or moving a string
                // field shifts every later text unless the XML files change to match.
                if (fields[i].FieldType == typeof(string) && fields[i].Name != "chosenLanguage" && fields[i].Name != "arialLanguages")
                {
                    // If the XML has fewer children than there are text fields, ElementAt throws
                    // partway, leaving earlier fields in the new language and later ones
                    // unchanged. Extra children are ignored. The target argument has no effect for
                    // static fields.
                    fields[i].SetValue(this, childs.ElementAt(pom++).Value);
                }

            }

        }
        catch (System.Exception e)
        {
            // Any failure in the load, including an XML parse error, ends up here; it is only
            // logged, and the method carries on to the Arabic pass.
            Debug.LogWarning("Doslo je do greske u parsiranju XML-a za jezike" + e.Message);
        }



        try
        {

            // Runs only for "_ar" and only after the load, rewriting each text field in place with
            // FixText's output; the same name filter leaves the two suffix strings untouched.
            if (chosenLanguage == "_ar")
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    if (fields[i].FieldType == typeof(string) && fields[i].Name != "chosenLanguage" && fields[i].Name != "arialLanguages")
                    {
                        fields[i].SetValue(this, FixText((string)fields[i].GetValue(this)));
                    }

                }
            }

        }
        catch
        {
            // A failure stops the pass, so fields after the failing one stay as they were loaded.
            Debug.LogWarning("Doslo je do greske pretvaranja tekstova u arapski");
        }
    }
    /// <summary>
    /// Thin wrapper around ArabicFixer.Fix with both optional flags passed as false.
    /// </summary>
    static string FixText(string text)
    {
        text = ArabicSupport.ArabicFixer.Fix(text, false, false);

        return text;
    }
    internal Sprite ReturnFlagSprite(string country)
    {
        switch (country)
        {
            case "_rs":
                return rsSprite;

            case "_en":
                return enSprite;

            case "_de":
                return deSprite;

            case "_fr":
                return frSprite;

            case "_es":
                return esSprite;

            case "_ru":
                return ruSprite;

            case "_la":
                return laSprite;

            case "_sl":
                return slSprite;

            case "_it":
                return itSprite;

            case "_gre":
                return greSprite;

            case "_pol":
                return polSprite;

            case "_zh":
                return zhSprite;
        }
        // Any suffix without a case, for example "_ar" or "_tur", gets the same sprite as "_rs".
        return rsSprite;
    }
}
