using UnityEngine;

//CoreState exists inside the Core namespace.
//It can be referenced from anywhere in the code
//with the namespace identifier Core.

//This object is a static class that is not actually a MonoBehaviour.
//It has no direct access to Scene objects.

namespace Core
{
	//the state object represents currently shared data in the game.
	//it allows objects like the "Player" to have access to data
	//published by things like the scoreboard without references or
	//singletons.

	public static class State 
	{
		/// <summary>
		/// C_Score, C_Spawner and C_TestSpawner skip their Update while this is true. The menus set
		/// it and clear it.
		/// </summary>
		public static bool Paused = false;
	}
}
