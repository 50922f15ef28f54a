/*
 * Keeps each preference as a one-line text file named after its key, in an R-Chain folder under
 * the user's documents; readData returns the first line, or an empty string when no file exists
 * yet.
 */
using UnityEngine;
using System.IO;

namespace Core {
	//Class to save any preferences
	public static class IO {
		public static string readData(string fileName) { //name of file saved is always fileName.txt
			string path = System.Environment.ExpandEnvironmentVariables("%USERPROFILE%/My Documents/"+"R-Chain");
			if(!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
			string fullPath = path+"/"+fileName+".txt";
			if(!File.Exists(fullPath))
				return string.Empty;
			
			StreamReader re = new StreamReader(fullPath);
			string data = re.ReadLine();
			re.Close();
			return data;
		}
		public static void writeData(string fileName, string data) {
			string path = System.Environment.ExpandEnvironmentVariables("%USERPROFILE%/My Documents/"+"R-Chain");
			if(!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
			// This StreamWriter constructor overwrites any existing file, so each key keeps only
			// its latest value.
			StreamWriter writer = new StreamWriter(path+"/"+fileName+".txt");
			writer.WriteLine(data);
			writer.Close();
		}
	}
}
