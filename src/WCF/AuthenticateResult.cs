/*
 * Data classes that mirror JSON replies from a web service and are read and written with Unity's
 * JsonUtility. JsonUtility maps public fields and [SerializeField] private fields by name and
 * ignores properties. Each root-object class wraps a result under a field named after the key in
 * the reply. Dates arrive as text such as "/Date(ms+hhmm)/" and are turned into DateTime by
 * getters that parse once and cache the result, using year 1 (the default DateTime) to mean "not
 * parsed yet". Player derives position labels and star ratings from its numeric fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WCF
{
	/// <summary>
	/// [Serializable] is needed on every nested class so that JsonUtility fills LogonData,
	/// RememberMe and the rest of the object graph.
	/// </summary>
	[System.Serializable]
	public class AuthenticateResult
	{
		public bool Authenticated;
		public int AuthenticationStatus;
		public LogonData LogonData;
		public RememberMe RememberMe;
		public AuthenticateResult()
		{
		}
		/// <summary>
		/// Fields missing from the JSON keep their default values, such as false, 0 or null.
		/// </summary>
		public static AuthenticateResult CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<AuthenticateResult>(jsonString);
		}

		/// <summary>
		/// Only serialized fields are written, so cached DateTime values and computed properties
		/// are not in the output.
		/// </summary>
		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// The reply puts the result under the key "AuthenticateResult". The field name must match that
	/// key exactly, or the field stays null.
	/// </summary>
	[System.Serializable]
	public class AuthenticateResultRootObject
	{
		public AuthenticateResult AuthenticateResult;
		public AuthenticateResultRootObject()
		{
		}
		public static AuthenticateResultRootObject CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<AuthenticateResultRootObject>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class AuthenticateWithFacebookIdResultRootObject
	{
		/// <summary>
		/// The field name matches the key used by the Facebook ID login reply.
		/// </summary>
		public AuthenticateResult AuthenticateWithFacebookIdResult;
		public AuthenticateWithFacebookIdResultRootObject()
		{
		}
		public static AuthenticateWithFacebookIdResultRootObject CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<AuthenticateWithFacebookIdResultRootObject>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class AuthenticateWithTokenResultRootObject
	{
		/// <summary>
		/// The field name matches the key used by the token login reply.
		/// </summary>
		public AuthenticateResult AuthenticateWithTokenResult;
		public AuthenticateWithTokenResultRootObject()
		{
		}
		public static AuthenticateWithTokenResultRootObject CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<AuthenticateWithTokenResultRootObject>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class RememberMe
	{
		/// <summary>
		/// The raw date text is kept private with [SerializeField], so JsonUtility fills it from
		/// the "ExpiresOn" key while callers use the expiresOn DateTime property.
		/// </summary>
		[SerializeField]
		private string ExpiresOn;
		/// <summary>
		/// This field is private with no attribute, so it is not serialized. Its default year of 1
		/// marks it as not yet parsed.
		/// </summary>
		private System.DateTime _ExpiresOn;
		public string Token;
		public RememberMe()
		{
		}
		public DateTime expiresOn 
		{
			get 
			{
				if(_ExpiresOn.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_ExpiresOn = new DateTime(1970, 1, 1);
					// The pattern takes the first run of digits with an optional minus sign: from
					// "/Date(1512933147040+0130)/" it takes 1512933147040, added as milliseconds
					// to 1970-01-01. The +0130 part is not applied here. Null text makes
					// Regex.Match throw, and text with no digits gives "", on which long.Parse
					// throws FormatException.
					_ExpiresOn = _ExpiresOn
						.AddMilliseconds(long.Parse(Regex.Match(ExpiresOn, @"-?\d+").Value));
				}
				return _ExpiresOn;
			}
		}
	}

	[System.Serializable]
	public class JerseyVisuals
	{
		public JerseyVisuals()
		{
		}

		public string FrontUrl;

		public string Image1Url;

		public string Image2Url;

		public string Image3Url;

		public string Image4Url;

		/// <summary>
		/// The jersey's extra data is kept as a raw JSON string and is not parsed here.
		/// </summary>
		public string JsonData;

		public string ThumbnailUrl;

		public static JerseyVisuals CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<JerseyVisuals>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class OwnedJersey
	{
		public OwnedJersey()
		{
		}

		public bool IsDefault;

		public int JerseyType;

		public JerseyVisuals JerseyVisuals;

		public bool Purchased;

		public string Uid;

		public static OwnedJersey CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<OwnedJersey>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class StoreJersey
	{
		public StoreJersey()
		{
		}

		public JerseyVisuals JerseyVisuals;

		public int Price;

		public string Uid;

		public static StoreJersey CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<StoreJersey>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class GetJerseysResult
	{
		public GetJerseysResult()
		{
		}

		/// <summary>
		/// JsonUtility can fill a List of [Serializable] classes, so each array element in the
		/// reply becomes one OwnedJersey or StoreJersey.
		/// </summary>
		public System.Collections.Generic.List<OwnedJersey> OwnedJerseys;

		public System.Collections.Generic.List<StoreJersey> StoreJerseys;

		public int TeamId;

		public int UserId;

		public static GetJerseysResult CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<GetJerseysResult>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class GetJerseysRootObject
	{
		public GetJerseysRootObject()
		{
		}

		/// <summary>
		/// The field name must match the "GetJerseysResult" key that wraps the jersey data in the
		/// reply.
		/// </summary>
		public GetJerseysResult GetJerseysResult;

		public static GetJerseysRootObject CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<GetJerseysRootObject>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class LogonData
	{
		public int ArenaId;
		public string Email;
		public int FacebookEmail;        // Gönderilen JSON'da bu alanın değeri "false" olarak gönderiliyor ama JSON false/true değer içeren bir alan.
		public string FacebookId;
		public int GameBalance;			// Gönderilen JSON'da bu alanın değeri "1325776799" olarak gönderiliyor ama JSON int olarak gönderiyor
		public bool IsOnline;
		public bool IsPremiumUser;
		public int LanguageCode;
		/// <summary>
		/// The raw login date text is filled from JSON and read through the lastLoginDate property.
		/// </summary>
		[SerializeField]
		private string LastLoginDate;
		private System.DateTime _LastLoginDate;
		public int LogonStatusType;
		public Person Person;
		[SerializeField]
		private string RegistrationDate;
		private System.DateTime _RegistrationDate;
		public int RoleType;
		public Team Team;
		public int TokenBalance;
		public int UserId;
		public string UserUid;
		/// <summary>
		/// JsonUtility does not fill fields declared as object, so this stays null after
		/// CreateFromJSON.
		/// </summary>
		public object AccessedAccount;
		public GameNotifications GameNotifications;
		public List<bool> Permissions;
		public string pictureUrl;
		public Sprite managerImage;

		public DateTime lastLoginDate 
		{
			get 
			{
				if(_LastLoginDate.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_LastLoginDate = new DateTime(1970, 1, 1);
					// Parses and caches the date in the same way as RememberMe.expiresOn:
					// milliseconds since 1970, with no offset applied.
					_LastLoginDate = _LastLoginDate
						.AddMilliseconds(long.Parse(Regex.Match(LastLoginDate, @"-?\d+").Value));
				}
				return _LastLoginDate;
			}
		}

		public DateTime registrationDate 
		{
			get 
			{
				if(_RegistrationDate.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_RegistrationDate = new DateTime(1970, 1, 1);
					// Parses and caches the date in the same way, with any offset in the text
					// ignored.
					_RegistrationDate = _RegistrationDate
						.AddMilliseconds(long.Parse(Regex.Match(RegistrationDate, @"-?\d+").Value));
				}
				return _RegistrationDate;
			}
		}

		public LogonData()
		{
		}

		public static LogonData CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<LogonData>(jsonString);
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}

	[System.Serializable]
	public class Person
	{
		public Country Country;
		[SerializeField]
		private string CreatedDate;
		private System.DateTime _CreatedDate;
		public string FirstName;
		public int HeightUnitTypeId;
		public int LastDetectedUTCOffsetMinutes;
		public string LastName;
		public string Nickname;
		public string UserTimeZoneId;
		public int UserUTCOffsetMinutes;
		public string UserUid;
		public int WeightUnitTypeId;
		public Person()
		{
		}
		/// <summary>
		/// Unlike the other date getters, this one also applies the offset written after the
		/// milliseconds.
		/// </summary>
		public DateTime createdDate 
		{
			get 
			{
				if(_CreatedDate.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_CreatedDate = new DateTime(1970, 1, 1);
					_CreatedDate = _CreatedDate
						.AddMilliseconds(long.Parse(Regex.Match(CreatedDate, @"-?\d+").Value));
					int offset;
					// The lookbehind finds a sign and four digits right after a digit, so "+0130"
					// becomes 130. When there is no match the text is empty, TryParse fails and
					// offset stays 0, so no adjustment is made.
					int.TryParse(Regex.Match(CreatedDate, @"(?<=\d)[+-]\d{4}").Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset);
					// Splits hhmm into minutes. 130 gives 1*60 + 30 = 90. -130 gives -1*60 + -30 =
					// -90, because C# integer division and remainder keep the sign.
					_CreatedDate = _CreatedDate
						.AddMinutes(offset / 100 * 60 + offset % 100);
				}
				return _CreatedDate;
			}
		}
	}

	// Eski Play1er'dan
	[System.Serializable]
	public class PlayerSkills
	{
		public double Defense;
		public double Dribbling;
		public double Passing;
		public int PassingTalent;
		public object PlayerTrainingSkillup;
		public double PostMoves;
		public double Rebound;
		public int ReboundTalent;
		public double Shoot;
		public double Speed;
		public double Strength;
		public double Talent;
		public PlayerSkills()
		{
		}

	}

	[System.Serializable]
	public class Player
	{
		public int Age;
		public string CountryISO3Code;
		public float DefenseOverall;
		public object ExpectedRecoveryDate;
		public string FirstName;
		public int Height;
		public int InjuryChance;
		public bool IsBid;			// eski isTransfered
		public bool IsInjured;// eski but player type'da yok
		public bool IsOnTransferList;
		public object JerseyNumber;		// eski PlayerNumber
		public string LastName;
		public string MiddleName;
		public float OffenseOverall;
		public float Overall;
		public int PassingTalent;
		public uint PlayerId;			// eski PlayerID
		public string PlayerUid;		// eski PlayerName
		public int PlayerUniqueId;		// ekstra bir kimlik bilgisi
		/// <summary>
		/// Holds a number from 1 to 5; the Position property turns it into a label.
		/// </summary>
		public int PrimaryPosition; // eski int Position olarak geliyordu. şimdi birden çok [PrimaryPos, SecondaryPos] şeklinde geliyor
		public int ReboundTalent;
		public int SecondaryPosition;
		public float Talent;
		public int Weight;
		public int Experience;
		public double Fatigue;
		public int Form;
		public PlayerSkills PlayerSkills;
		public object RandomInjuryRoundNumber;
		public int Salary;
		public Team Team;
		public string PictureUrl;
		public Sprite PlayerImage;

		public Player()
		{
		}
		// artık position da enum olarak değerler geliyor
		public string Position
		{
			// Primary 1 to 5 maps to PG, SG, SF, PF, C, and the secondary position is appended
			// after a slash. For example, primary 2 and secondary 1 give "SG/PG". Secondary 0 adds
			// nothing, and a primary outside 1 to 5 leaves only the suffix, such as "/C".
			get
			{
				string temp = string.Empty;
				if (PrimaryPosition == 1)
					temp = "PG";
				if (PrimaryPosition == 2)
					temp = "SG";
				if (PrimaryPosition == 3)
					temp = "SF";
				if (PrimaryPosition == 4)
					temp = "PF";
				if (PrimaryPosition == 5)
				temp = "C";
				if (SecondaryPosition == 1)
					temp += "/PG";
				if (SecondaryPosition == 2)
					temp += "/SG";
				if (SecondaryPosition == 3)
					temp += "/SF";
				if (SecondaryPosition == 4)
					temp += "/PF";
				if (SecondaryPosition == 5)
					temp += "/C";
				return temp;
			}
		}
		public float DefensiveStars
		{
		    // Thresholds are checked from the top and the first match wins. DefenseOverall 30
		    // fails 39 and 33.5, meets 28.5, and gives 4.0. Anything below 3.5, including NaN,
		    // gives 0.
		    get
		    {
				if (DefenseOverall >= 39) { return 5.0f; }//5   37.55  37.29 37.01
				if (DefenseOverall >= 33.5f) { return 4.5f; }//4.5   33.01  33.37
				if (DefenseOverall >= 28.5f) { return 4.0f; }//4     28.41  28.78
				if (DefenseOverall >= 24.0f) { return 3.5f; }//3.5   24.02  23.71
				if (DefenseOverall >= 20.0f) { return 3.0f; }//3   19.75  20.13
				if (DefenseOverall >= 16.0f) { return 2.5f; }//2.5
				if (DefenseOverall >= 12.5f) { return 2.0f; }//2.0
				if (DefenseOverall >= 9.5f) { return 1.5f; }//1.5
				if (DefenseOverall >= 6.5f) { return 1.0f; }//1.0
				if (DefenseOverall >= 3.5f) { return 0.5f; }//0.5
				return 0.0f;
			}
		}

		public float OffensiveStars
		{
			// Uses the same thresholds as DefensiveStars. For example, OffenseOverall 20 gives 3.0
			// and 19.9 gives 2.5.
			get
			{
				if (OffenseOverall >= 39.0f) { return 5.0f; }//5	37.55  37.29 37.01
				if (OffenseOverall >= 33.5f) { return 4.5f; }//4.5	32.78	32.50	
				if (OffenseOverall >= 28.5f) { return 4.0f; }//4	28.06	32.78
				if (OffenseOverall >= 24.0f) { return 3.5f; }//3.5	23.71	23.44 24.2
				if (OffenseOverall >= 20.0f) { return 3.0f; }//3	19.63		19.94
				if (OffenseOverall >= 16.0f) { return 2.5f; }//2.5
				if (OffenseOverall >= 12.5f) { return 2.0f; }//2.0
				if (OffenseOverall >= 9.5f) { return 1.5f; }//1.5
				if (OffenseOverall >= 6.5f) { return 1.0f; }//1.0
				if (OffenseOverall >= 3.5f) { return 0.5f; }//0.5
				return 0.0f;
			}
		}

		public float OverallStars
		{
			// Uses its own scale: steps of 5 from 30 upward, and steps of 4 from 10 to 30. For
			// example, Overall 27 meets 26 and gives 2.5.
			get
			{
				if (Overall >= 50.0f) { return 5.0f; }
				if (Overall >= 45.0f) { return 4.5f; }
				if (Overall >= 40.0f) { return 4.0f; }
				if (Overall >= 35.0f) { return 3.5f; }
				if (Overall >= 30.0f) { return 3.0f; }
				if (Overall >= 26.0f) { return 2.5f; }
				if (Overall >= 22.0f) { return 2.0f; }
				if (Overall >= 18.0f) { return 1.5f; }
				if (Overall >= 14.0f) { return 1.0f; }
				if (Overall >= 10.0f) { return 0.5f; }
				return 0.0f;
			}
		}
	}
}
