using System.Collections;
using UnityEngine;

//This is an abstract class, because we need to adapt
//it to the type of game we're making.
namespace Core
{
	//inheriting from only object (the default for C#)
	public abstract class Factory
	{
		//we use a hashtable to store objects by name
		//we can store anything there using a string identifer
		protected Hashtable hash = new Hashtable();
		protected Factory () { }

		//we can then access the objects in the casting factory
		public GameObject GetPrefab(string name) {
			// An unknown name gives null. A stored value that is not a GameObject makes the cast
			// throw.
			return (GameObject)hash[name];
		}
		
		public GameObject Create(GameObject obj) {
			return (GameObject)GameObject.Instantiate(obj);
		}
		
		public GameObject Create(GameObject obj, Vector3 pos) {
			return (GameObject)GameObject.Instantiate(obj, pos, Quaternion.identity);
		}
		
		public GameObject Create(GameObject obj, Vector3 pos, Quaternion rot) {
			return (GameObject)GameObject.Instantiate(obj, pos, rot);
		}
		
		/// <summary>
		/// The string overloads pass GetPrefab's result straight to Instantiate, so the name must
		/// be registered.
		/// </summary>
		public GameObject Create(string objName) {
			return (GameObject)GameObject.Instantiate(GetPrefab(objName));
		}
		
		public GameObject Create(string objName, Vector3 pos) {
			return (GameObject)GameObject.Instantiate(GetPrefab(objName), pos, Quaternion.identity);
		}
		
		public GameObject Create(string objName, Vector3 pos, Quaternion rot) {
			return (GameObject)GameObject.Instantiate(GetPrefab(objName), pos, rot);
		}
		

		//mostly used for testing
		public int size
		{
			get { return hash.Count; }
		}
	}
}
