/*
 * Serializable data classes that Unity's JsonUtility fills from JSON by matching keys to field
 * names. Root-object wrappers hold lists that arrive under a named result key, and two classes
 * turn a text timestamp into a DateTime on first read. Each CreateFromJSON parses a string into a
 * new instance, and each SaveToString writes the public and SerializeField fields back out.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WCF
{
    [Serializable]
    public class Team
    {
        public int TeamId;
        public string TeamName;

        public Team()
        {

        }

        public static Team CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<Team>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class GetPlayersResultRootObject
    {
        /// <summary>
        /// Named after the JSON key, since JsonUtility matches keys to field names and cannot read
        /// a bare top-level array.
        /// </summary>
        public List<Player> GetPlayersResult;

        public GetPlayersResultRootObject()
        {

        }

        public static GetPlayersResultRootObject CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<GetPlayersResultRootObject>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class GetCalendarEventsResult
    {
        /// <summary>
        /// Raw text of the JSON EventDate key; SerializeField lets JsonUtility fill this private
        /// field, while _EventDate is not serialized and serves as a cache.
        /// </summary>
        [SerializeField]
        private string EventDate;
        private DateTime _EventDate;

        public DateTime eventDate
        {
            get
            {
                // Year 1 means _EventDate still holds the default DateTime, so the text is parsed
                // once and the result kept. The first signed digit run counts milliseconds after
                // 1970-01-01: "/Date(-86400000+0100)/" yields -86400000, one day earlier, and the
                // +0100 part is ignored. Text with no digits makes long.Parse throw.
                if (_EventDate.Year == 1)
                {
                    _EventDate = new DateTime(1970, 1, 1);
                    _EventDate = _EventDate.AddMilliseconds
                    (
                        long.Parse(Regex.Match(EventDate, @"-?\d+").Value)
                    );
                }
                return _EventDate;
            }
        }

        public CalendarEventType EventType;

        public Match Match;

        public GetCalendarEventsResult()
        {

        }

        public static GetCalendarEventsResult CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<GetCalendarEventsResult>(jsonString);
        }
    }

    [Serializable]
    public class GetCalendarEventsResultRootObject
    {
        /// <summary>
        /// List wrapper keyed by its field name, as with GetPlayersResult.
        /// </summary>
        public List<GetCalendarEventsResult> GetCalendarEventsResult;

        public GetCalendarEventsResultRootObject()
        {

        }

        public static GetCalendarEventsResultRootObject CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<GetCalendarEventsResultRootObject>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class GetGameNewsResultRootObject
    {
        public List<GetGameNewsResult> GetGameNewsResult;

        public GetGameNewsResultRootObject()
        {

        }

        public static GetGameNewsResultRootObject CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<GetGameNewsResultRootObject>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class GameNewsComment
    {
        public string Email;

        [SerializeField]
        private string InsertDate;
        private DateTime _InsertDate;

        public DateTime insertDate
        {
            get
            {
                // Parsed the same way as eventDate in GetCalendarEventsResult, and cached once
                // Year is no longer 1.
                if (_InsertDate.Year == 1)
                {
                    _InsertDate = new DateTime(1970, 1, 1);
                    _InsertDate = _InsertDate.AddMilliseconds
                    (
                        long.Parse(Regex.Match(InsertDate, @"-?\d+").Value)
                    );
                }
                return _InsertDate;
            }
        }

        public bool IsAdmin;
        public bool IsFromMobile;
        public string Nickname;
        public string SubmitterUid;
        public string Text;
    }

    [Serializable]
    public class GameNewsContent
    {
        public int Language;
        public string ShortDescription;
        public string Text;
        public string Title;
    }
}
