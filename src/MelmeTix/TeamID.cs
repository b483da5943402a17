/*
 * Holds a team's id and Team object for a UI element, plus a one-shot choice of which view to
 * open.
 */
using UnityEngine;
using System.Security;
using WCF;

namespace MelmeTix
{
    public class TeamID : MonoBehaviour
    {

		[HideInInspector]
        public uint teamID;
        [HideInInspector]
        internal Team team;
        string whatToOpen = "Info";
        /// <summary>
        /// Reading returns the stored value and resets it to "Info", so a value that is set is seen
        /// only by the next reader.
        /// </summary>
        public string WhatToOpen
        {
            get
            {
                string r = whatToOpen;
                whatToOpen = "Info";
                return r;
            }

            set
            {
                whatToOpen = value;
            }
        }
        

        public void ShowClub()
        {

        }

    }
}
