/*
 * Holds one club's profile fields and its players keyed by int. A club is built by splitting
 * comma-separated text into thirteen fields in a fixed order, or by copying another club; the
 * four-text constructor also prepares the player dictionary. Club ID, capacity, the friendly flag
 * and the players can be set later, while the other fields are read-only after construction.
 */
using System;
using WCF;
using System.Collections.Generic;
using UnityEngine;

public class Club {

	private int clubID;
	private string clubName;
	private string managerNickname;
	private string founded;
	private string country;
	private string flag;
	private string league;
	private string city;
	private string arenaName;
	private uint fanClub;
	private bool friendlyAvaiable;
	private string history;
	private uint capacity;
	private Dictionary<int, Player> players;

    /// <summary>
    /// Copies every field, but players is the same dictionary reference, so adding or removing
    /// players on either club shows in both.
    /// </summary>
    public Club(Club c) {
        arenaName = c.arenaName;
        fanClub = c.fanClub;
        city = c.city;
        flag = c.flag;
        founded = c.founded;
        managerNickname = c.managerNickname;
        clubName = c.clubName;
        clubID = c.clubID;
        league = c.league;
        country = c.country;
        friendlyAvaiable = c.friendlyAvaiable;
        history = c.history;
        capacity = c.capacity;
        players = c.players;
    }

	/// <summary>
	/// Expects id, name, manager, founded, country, flag, league, city, arena, fan club, friendly
	/// flag, history, capacity, in that order. Fewer than 13 fields throws
	/// IndexOutOfRangeException, a field that holds a comma shifts every later one, extra fields
	/// are ignored, and bad numbers or non true/false text throw FormatException. Players stays
	/// null here.
	/// </summary>
	public Club(String clubText) {

		string[] data = clubText.Split(',');
		int i = 0;

		clubID = int.Parse(data[i++]);
		clubName = data[i++];
		managerNickname = data[i++];
		founded = data[i++];
		country = data[i++];
		flag = data[i++];
		league = data[i++];
		city = data[i++];
		arenaName = data[i++];
		fanClub = uint.Parse(data[i++]);
		FriendlyAvaiable = bool.Parse(data[i++]);
		history = data[i++];
		capacity = uint.Parse(data[i++]);
	}
    
    public Club (string clubText, string playerDataText, string avstats, string totStats) {
		string[] data = clubText.Split(',');
		int i = 0;

		clubID = int.Parse(data[i++]);
		clubName = data[i++];
		managerNickname = data[i++];
		founded = data[i++];
		country = data[i++];
		flag = data[i++];
		league = data[i++];
		city = data[i++];
		arenaName = data[i++];
		fanClub = uint.Parse(data[i++]);
		FriendlyAvaiable = bool.Parse(data[i++]);
		history = data[i++];
		capacity = uint.Parse(data[i++]);

		string[] splitPlayers = playerDataText.Split ('|');
		string[] splitPlayersStats = avstats.Split ('|');
		string[] splitPlayersTotStats = totStats.Split ('|');

		// Split always returns at least one element, so after this constructor Players is an empty
		// dictionary, not null.
		for (int k=0; k<splitPlayers.Length; k++) {
			if (players == null) {
				players = new Dictionary<int, Player> ();
			}
		}
	}

    public  Dictionary<int, Player> Players {
		get {
			return players;
		}
	    set {
		    players = value;
	    }
	}

	public int ClubID {
		get {
			return clubID;
		}
	    set {
		    clubID = value;
	    }
	}

    public uint Capacity {
        get { return capacity; }
        set { capacity = value; }
    }

    public bool FriendlyAvaiable {
        get { return friendlyAvaiable; }
        set { friendlyAvaiable = value; }
    }

    public string ClubName {
		get{ return clubName; }
	}
	public string ManagerNickname {
		get { return managerNickname; }
	}
  
	public string History {
		get { return history; }
	}
	public string Founded {
		get { return founded; }
	}
	public string Country {
		get { return country; }
	}
	public string Flag {
		get { return flag; }
	}
	public string League {
		get { return league; }
	}
	public string City {
		get { return city; }
	}
	public string ArenaName {
		get { return arenaName; }
	}
	public uint FanClub { 
		get { return fanClub; }
	}
}
