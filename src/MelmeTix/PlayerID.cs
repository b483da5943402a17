using UnityEngine;
namespace MelmeTix{
internal class PlayerID : MonoBehaviour {
        /// <summary>
        /// Gets or sets the player IDU int.
        /// </summary>
        /// <value>The player IDU int.</value>
        [HideInInspector]
        public int playerIDUint;

        /// <summary>
        /// Shows the player.
        /// </summary>
	public void ShowPlayer(){

		Debug.Log ("Click");
	}
}
}
