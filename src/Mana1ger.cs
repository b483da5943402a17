/*
 * Holds a manager's profile, filled either from a comma-separated string read by position or from
 * a WCF.Person. The string constructor reads sixteen fields in a fixed order with a running index.
 * The Person constructor sets only country, full name, unit types, nickname and ID, and leaves the
 * other fields at their defaults. The properties read and write these fields directly, except
 * FullName, which falls back to the nickname when the stored full name is a single space.
 */
using UnityEngine;

// eski Manager classı
class Mana1ger
{
	string managerID;
	string fullName;
	string managerName;
	string email;
	string carrierStart;
	string lastActive;
	string onlineStatus;
	string country;
	string flag;
	string timeZone;
	string heightUnit;
	string weightUnit;
	uint teamID;
	string chooosenLanguage;
	bool isPro;
	string pictureUrl;
	Sprite managerImage;

	public Mana1ger(string data)
	{
		// The pieces must come in exactly the order read below. Fewer than sixteen pieces throws
		// IndexOutOfRangeException, and extra pieces are ignored. A comma inside any value shifts
		// every later field.
		string[] s = data.Split(',');
		int i = 0;
		managerID = s[i++];
		fullName = s[i++];
		managerName = s[i++];
		email = s[i++];
		carrierStart = s[i++];
		lastActive = s[i++];
		onlineStatus = s[i++];
		country = s[i++];
		flag = s[i++];
		timeZone = s[i++];
		heightUnit = s[i++];
		weightUnit = s[i++];
		// uint.Parse throws on an empty, negative or non-numeric piece, so a bad team ID stops the
		// whole constructor.
		teamID = uint.Parse(s[i++]);
		chooosenLanguage = s[i++];
		// Only the exact lowercase text "true" gives true; "True" or "1" give false.
		isPro = s[i++]=="true" ? true : false;
		pictureUrl = s[i++];
	}

	/// <summary>
	/// new Mananger class
	/// </summary>
	/// <param name="data"></param>
	public Mana1ger(WCF.Person data)
	{
		country = data.Country.Name.ToString();
		// If both names are empty or null, this produces exactly " ", which the FullName getter
		// treats as having no full name.
		fullName = data.FirstName + " " + data.LastName;
		heightUnit = data.HeightUnitTypeId.ToString();
		weightUnit = data.WeightUnitTypeId.ToString();
		managerName = data.Nickname.ToString();
		managerID = data.UserUid;
	}

	public string PictureUrl
	{
		get { return pictureUrl; }
		set { pictureUrl = value; }
	}

	public Sprite ManagerImage
	{
		get { return managerImage; }
		set { managerImage = value; }
	}

	public string ManagerID
	{
		get { return managerID; }
		set { managerID = value; }
	}

	public string FullName
	{
		get
		{
			// Example: FirstName "" and LastName "" give " " in the Person constructor, so
			// FullName returns ManagerName instead.
			if (fullName == " ")
				return managerName;
			else return fullName;
		}
		set { fullName = value; }
	}

	public string ManagerName
	{
		get { return managerName; }
		set { managerName = value; }
	}

	public string Email
	{
		get { return email; }
		set { email = value; }
	}

	public string CarrierStart
	{
		get { return carrierStart; }
		set { carrierStart = value; }
	}

	public string LastActive
	{
		get { return lastActive; }
		set { lastActive = value; }
	}

	public string OnlineStatus
	{
		get { return onlineStatus; }
		set { onlineStatus = value; }
	}

	public string Country
	{
		get { return country; }
		set { country = value; }
	}

	public string Flag
	{
		get { return flag; }
		set { flag = value; }
	}

	public string TimeZone
	{
		get { return timeZone; }
		set { timeZone = value; }
	}

	public string WeightUnit
	{
		get { return weightUnit; }
		set { weightUnit = value; }
	}

	public uint TeamID
	{
		get { return teamID; }
		set { teamID = value; }
	}

	public string ChooosenLanguage
	{
		get { return chooosenLanguage; }
		set { chooosenLanguage = value; }
	}

	public bool IsPro
	{
		get { return isPro; }
		set { isPro = value; }
	}
}
