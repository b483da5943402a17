using MelmeTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelmeTix
{
    /// <summary>
    /// Player line up click used to distinguish click on the player in line up mode
    /// </summary>
    public class PlayerLineUpClick : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
    {
        /// <summary>
        /// Click state
        /// </summary>
        private bool clickStart = false;
        /// <summary>
        /// Handles event when mouse button is pressed down over certain object
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            clickStart = true;
            Invoke("ClickDetected",0.5f);
        }
        /// <summary>
        /// Clicks the detected.
        /// </summary>
        private void ClickDetected()
        {
            if (clickStart)
            {
               
            }
        }
        /// <summary>
        /// Handles event when mouse pointer exits that object
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            
            clickStart = false;
        }
        /// <summary>
        /// Handles event when mouse button is released over certain object
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            
            clickStart = false;
            
        }
    }
}
