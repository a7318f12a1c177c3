// Stand-in for the Unity engine: WWW and WWWForm. No network is used: file:// URLs read the file and
// every other request goes to the one handler the host registered; a request is done on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		/// <summary>Host side: the fields added, for the handler to read.</summary>
		public Dictionary<string, string> Fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { Fields[fieldName] = value; }
	}

	public class WWW
	{
		byte[] mBytes = new byte[0];
		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public Texture2D texture { get { return new Texture2D(); } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Host.Later(() => Resolve(form));
		}

		void Resolve(WWWForm form)
		{
			if (url.StartsWith("file://"))
			{
				string path = url.Substring("file://".Length);
				if (File.Exists(path)) mBytes = File.ReadAllBytes(path);
				else error = "Couldn't open file " + path;
			}
			else if (Application.internetReachability == NetworkReachability.NotReachable) error = "Could not resolve host";
			else if (Host.WebHandler == null) error = "Cannot connect to destination host";
			else
			{
				(string answer, string failure) = Host.WebHandler(url, form ?? new WWWForm());
				mBytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
				error = failure;
			}
			isDone = true;
		}

		/// <summary>Spaces become '+', as Unity's does.</summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
