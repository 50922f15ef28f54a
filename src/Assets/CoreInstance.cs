using UnityEngine;

//CoreInstance exists inside the Core namespace.
//It holds the references to the game's main objects,
//which set themselves here when they start.

namespace Core
{
	//the instance object lets any script reach the control,
	//the factory, the music data, the score and the camera
	//without searching the scene for them.
	public static class Instance
	{
		public static C_Control Control;
		public static Factory Factory;
		public static C_AnalyzeMusic MusicData;
		public static C_Score Score;
		public static Camera Cam;
		public static GameObject CamObj;
	}
}
