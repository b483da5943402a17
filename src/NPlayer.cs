/*
 * Parses players and their season statistics from delimited text. PlayerStats reads one
 * comma-separated record by position. Play1er reads a comma-separated player record, and its
 * three-argument constructor also reads two '@'-separated lists of stats records, building one
 * PlayerStats per piece. Numbers with decimals are parsed with the invariant culture, and the
 * three star values are halved on input.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// One row of season statistics. The average flag is read from the record itself and is not
/// compared with the list the row was placed in.
/// </summary>
public class PlayerStats
{
	public bool average;
	public uint playerID;
	public uint season;
	public string competition;
	public uint gamesPlayed;
	public uint minutes;
	public float points;
	public string freeThrows;
	public string twoPoints;
	public string threePoints;
	public float offensiveRebounds;
	public float defensiveRebounds;
	public float assists;
	public float stolenBalls;
	public float blockedBalls;
	public float lostBalls;
	public float personalFouls;
	public float index;
	public string club;

	/// <summary>
	/// Expects at least nineteen comma-separated pieces. In the text, club comes before
	/// competition, which differs from the order of the field declarations. Missing pieces throw
	/// IndexOutOfRangeException, and pieces that are not numeric throw FormatException.
	/// </summary>
	public PlayerStats(string statsString)
	{
		int i = 0;
		var split = statsString.Split(',');
		playerID = uint.Parse(split[i++]);
		// Only the exact text "True" gives true, so lowercase "true" is read as false.
		average = split[i++] == "True" ? true : false;
		season = uint.Parse(split[i++]);
		club = split[i++];
		competition = split[i++];
		gamesPlayed = uint.Parse(split[i++]);
		minutes = uint.Parse(split[i++]);
		// InvariantCulture makes "12.5" parse as 12.5 on devices whose locale uses a comma for
		// decimals. A comma could not appear inside a value anyway, because commas separate the
		// fields.
		points = float.Parse(split[i++], CultureInfo.InvariantCulture);
		// The shooting fields are kept as raw text, not parsed into numbers.
		freeThrows = split[i++];
		twoPoints = split[i++];
		threePoints = split[i++];
		offensiveRebounds = float.Parse(split[i++], CultureInfo.InvariantCulture);
		defensiveRebounds = float.Parse(split[i++], CultureInfo.InvariantCulture);
		assists = float.Parse(split[i++], CultureInfo.InvariantCulture);
		stolenBalls = float.Parse(split[i++], CultureInfo.InvariantCulture);
		blockedBalls = float.Parse(split[i++], CultureInfo.InvariantCulture);
		lostBalls = float.Parse(split[i++], CultureInfo.InvariantCulture);
		personalFouls = float.Parse(split[i++], CultureInfo.InvariantCulture);
		index = float.Parse(split[i++], CultureInfo.InvariantCulture);
	}
}

public class Play1er
{
	private uint playerID;
	private uint playerNumber;
	private string playerName;
	private string country;
	private uint form;
	private uint age;
	private uint height;
	private string position;
	private uint weigth;
	private uint fatigue;
	private uint defense;
	private uint shooting;
	private uint speed;
	private uint dribbling;
	private uint strength;
	private uint postMoves;
	private uint rebound;
	private uint assist;
	private uint experience;
	private string pictureUrl;
	private float defenseStars;
	private float attackStars;
	private float overAllStars;
	private string salary;
	private string clubName;
	private uint clubID;
	private Sprite playerImage;


	/// <summary>
	/// Both arrays stay null unless the three-argument constructor ran.
	/// </summary>
	PlayerStats[] totalStats;
	PlayerStats[] averageStats;

	/// <summary>
	/// Expects twenty-six comma-separated pieces: nineteen whole numbers and text fields, then the
	/// overall, attack and defense stars, then salary, club name, club ID and picture URL.
	/// </summary>
	public Play1er(string singlePlayer)
	{
		int i = 0;
		
		string[] play = singlePlayer.Split(',');
		
		playerID = uint.Parse(play[i++]);
		playerNumber = uint.Parse(play[i++]);
		playerName = play[i++];
		country = play[i++];
		form = uint.Parse(play[i++]);
		age = uint.Parse(play[i++]);
		height = uint.Parse(play[i++]);
		position = play[i++];
		weigth = uint.Parse(play[i++]);
		fatigue = uint.Parse(play[i++]);
		defense = uint.Parse(play[i++]);
		shooting = uint.Parse(play[i++]);
		speed = uint.Parse(play[i++]);
		dribbling = uint.Parse(play[i++]);
		strength = uint.Parse(play[i++]);
		postMoves = uint.Parse(play[i++]);
		rebound = uint.Parse(play[i++]);
		assist = uint.Parse(play[i++]);
		experience = uint.Parse(play[i++]);
		// The value is halved on input, so "7" becomes 3.5 stars. The three star pieces come in
		// the order overall, attack, defense.
		overAllStars = float.Parse(play[i++], CultureInfo.InvariantCulture)/2;
		attackStars = float.Parse(play[i++], CultureInfo.InvariantCulture)/2;
		defenseStars = float.Parse(play[i++], CultureInfo.InvariantCulture)/2;
		// Salary is kept as text exactly as received.
		salary = play[i++];
		clubName = play[i++];
		clubID = uint.Parse(play[i++]);
		pictureUrl = play[i++];
	}

	/// <summary>
	/// eski PlayerStore classından
	/// </summary>
	/// <param name="singlePlayer"></param>
	/// <param name="avrgStats"></param>
	/// <param name="ttlStats"></param>
	public Play1er(string singlePlayer, string avrgStats, string ttlStats)
	{
		// Parses the player record exactly as the one-argument constructor does. Any change to the
		// record layout has to be made in both places.
		int i = 0;

		string[] play = singlePlayer.Split(',');

		playerID = uint.Parse(play[i++]);
		playerNumber = uint.Parse(play[i++]);
		playerName = play[i++];
		country = play[i++];
		form = uint.Parse(play[i++]);
		age = uint.Parse(play[i++]);
		height = uint.Parse(play[i++]);
		position = play[i++];
		weigth = uint.Parse(play[i++]);
		fatigue = uint.Parse(play[i++]);
		defense = uint.Parse(play[i++]);
		shooting = uint.Parse(play[i++]);
		speed = uint.Parse(play[i++]);
		dribbling = uint.Parse(play[i++]);
		strength = uint.Parse(play[i++]);
		postMoves = uint.Parse(play[i++]);
		rebound = uint.Parse(play[i++]);
		assist = uint.Parse(play[i++]);
		experience = uint.Parse(play[i++]);
		overAllStars = float.Parse(play[i++], CultureInfo.InvariantCulture)/2;
		attackStars = float.Parse(play[i++], CultureInfo.InvariantCulture)/2;
		defenseStars = float.Parse(play[i++], CultureInfo.InvariantCulture)/2;
		salary = play[i++];
		clubName = play[i++];
		clubID = uint.Parse(play[i++]);
		pictureUrl = play[i++];

		// Each '@'-separated piece is one PlayerStats record. An empty string still splits into
		// one empty piece, and PlayerStats then throws FormatException on it, so each list needs
		// at least one record.
		string[] ats = avrgStats.Split('@');
		string[] tts = ttlStats.Split('@');
		// The arrays are sized to the number of pieces and filled in input order, so index 0 is
		// the first record in the text.
		averageStats = new PlayerStats[ats.Length];
		totalStats = new PlayerStats[tts.Length];

		for (int a = 0; a < averageStats.Length; a++)
		{
			averageStats[a] = new PlayerStats(ats[a]);
		}
        
		for (int a = 0; a < totalStats.Length; a++)
		{
			totalStats[a] = new PlayerStats(tts[a]);
		}

	}

	/// <summary>
	/// Returns the array itself rather than a copy, so callers can replace its elements.
	/// </summary>
	public PlayerStats [] TotalStats
	{
		get { return totalStats; }
	}

	public PlayerStats[] AverageStats
	{
		get { return averageStats; }
	}

	public string ClubName
	{
		get { return clubName; }
	}

	public uint ClubID
	{
		get { return clubID; }
        set { clubID = value; }
	}

	public string Salary
	{
		get { return salary; }
	}

	public uint PlayerNumber
	{
		get { return playerNumber; }
	}

	public uint PlayerID
	{
		get { return playerID; }
	}

	public string PlayerName
	{
		get { return playerName; }
	}

	public string Country
	{
		get { return country; }
	}

	public uint Form
	{
		get { return form; }
	}

	public uint Age
	{
		get { return age; }
	}

	public uint Height
	{
		get { return height; }
	}

	public string Position
	{
		get { return position; }
	}

	public uint Weigth
	{
		get { return weigth; }
	}

	public uint Fatigue
	{
		get { return fatigue; }
	}

	public uint Defense
	{
		get { return defense; }
	}

	public uint Shooting
	{
		get { return shooting; }
	}

	public uint Speed
	{
		get { return speed; }
	}

	public uint Dribbling
	{
		get { return dribbling; }
	}

	public uint Strength
	{
		get { return strength; }
	}

	public uint PostMoves
	{
		get { return postMoves; }
	}

	public uint Experience
	{
		get { return experience; }
	}

	public string PictureUrl
	{
		get { return pictureUrl; }
        set { pictureUrl = value; }
	}

	public Sprite PlayerImage
	{
		get { return playerImage; }
		set { playerImage = value; }
	}

	public float DefenseStars
	{
		get { return defenseStars; }
	}

	public float AttackStars
	{
		get { return attackStars; }
	}

	public float OverAllStars
	{
		get { return overAllStars; }
	}
}
