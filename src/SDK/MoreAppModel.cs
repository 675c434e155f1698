/*
 * A serializable record of one promoted app: its id, name, store links, image path and done flag.
 */
using System;
using System.Timers;
using SDK;

namespace SDK
{
	[Serializable]
	public class MoreAppModel
	{
		public string id;
		public string name;
		public string linkIOS;
		public string linkAndroid;
		public string imgPath;
		public int isDone;
	}
}
